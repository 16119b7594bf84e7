/*
 * Serializes a Form into one JSON-style object through the writer and sb members from
 * EntityWriterBase, and returns the builder's text. Write emits the header fields first, then the
 * module instance ids, the GPS window, the form content, and finally the offline and email-copy
 * flags. The content comes either from Elements, passed one by one to
 * FormWriterHelper.WriteControl with the same builder and writer, or, when Elements is null, from
 * the eight typed lists FormData2 to FormData9. Writing changes the form: for an online form,
 * FilledOutDate is reset to the current time.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Services;
using MidaTo.Shared.ViewModels;
namespace MidaTo.Shared.EntityWriters
{
    /// <summary>
    /// Holds one Form and writes it on demand; an online form gets a new FilledOutDate on every
    /// write.
    /// </summary>
    public class FormWriter : EntityWriterBase
    {
        /// <summary>
        /// Reference to the form being written; Write reads it and also assigns its FilledOutDate.
        /// </summary>
        private Form item;

        /// <summary>
        /// Only stores the reference; nothing is checked here, so a null form fails later when
        /// Write reads item.Id.
        /// </summary>
        public FormWriter(ref Form item)
        {
            this.item = item;
            
        }
       
        /// <summary>
        /// Appends one complete object: the StartObject here and the EndObject at the end must stay
        /// paired, and every WritePropertyName between them must be followed by exactly one value,
        /// null or array, or the name/value pairs fall out of step.
        /// </summary>
        public override string Write(ref StringBuilder stringBuilder)
        {

            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "FormId");

            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "DefFormName");
            writer.WriteValue(ref sb, item.Name);

            writer.WritePropertyName(ref sb, "ModuleId");
            // The enum is written as its underlying integer, so renumbering FormsMode members
            // changes the output.
            writer.WriteValue(ref sb, (int)item.ModuleId);

            // An online form is stamped with the current local time at write time, which
            // overwrites whatever date the item held; an offline form keeps its recorded date.
            if (!item.Offline)
            {
                item.FilledOutDate = DateTime.Now;
            }

            // Builds a local timestamp with zero-padded parts, so 9 hours 4 minutes 2 seconds
            // becomes T09:04:02; there is no fractional second and no time-zone offset. The GPS
            // dates below use the same pattern.
            var filledOutDateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.FilledOutDate.Year, item.FilledOutDate.Month, item.FilledOutDate.Day,
             item.FilledOutDate.Hour, item.FilledOutDate.Minute, item.FilledOutDate.Second);

            writer.WritePropertyName(ref sb, "FilledOutDate");
            writer.WriteValue(ref sb, filledOutDateStr);

            writer.WritePropertyName(ref sb, "FollowUpLater");
            writer.WriteValue(ref sb, item.FollowUpLater);

            writer.WritePropertyName(ref sb, "Subject");
            writer.WriteValue(ref sb, item.Subject);


            writer.WritePropertyName(ref sb, "TemporarilySaved");
            writer.WriteValue(ref sb, item.TemporarilySaved);

            // Offline forms already carry their instance ids; online forms derive them from the
            // attached Machine, Project and SubProject objects.
            if (item.Offline)
            {
                writer.WritePropertyName(ref sb, "ModuleInstanceId");
                writer.WriteValue(ref sb, item.ModuleInstanceId);

                writer.WritePropertyName(ref sb, "ModuleSubInstanceId");
                // A missing sub-instance is written as null rather than omitted, so the key is
                // always present.
                if (!item.ModuleSubInstanceId.HasValue)
                {
                    writer.WriteNull(ref sb);
                }
                else
                {
                    writer.WriteValue(ref sb, item.ModuleSubInstanceId.Value);
                }                  
            }
            else
            {
                
                // The property name is written once before the branch, so each branch below must
                // write exactly one value for it before it writes ModuleSubInstanceId.
                writer.WritePropertyName(ref sb, "ModuleInstanceId");

                // Machine forms never have a sub-instance, so ModuleSubInstanceId is null whether
                // or not Machine is set.
                if (item.ModuleId == FormsMode.Machine)
                {

                    if (item.Machine == null)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.Machine.Id);
                    }

                    writer.WritePropertyName(ref sb, "ModuleSubInstanceId");

                    writer.WriteNull(ref sb);
                }
                else if (item.Project == null)
                {
                    // A non-machine form without a project gets null for both ids.
                    writer.WriteNull(ref sb);

                    writer.WritePropertyName(ref sb, "ModuleSubInstanceId");

                    writer.WriteNull(ref sb);
                }
                else
                {

                    writer.WriteValue(ref sb, item.Project.Id);

                    writer.WritePropertyName(ref sb, "ModuleSubInstanceId");

                    // A project without a sub-project gets -1 here instead of the null used in the
                    // other branches, so a project with Id 12 and no SubProject yields 12 and -1.
                    if (item.SubProject != null)
                    {
                        writer.WriteValue(ref sb, item.SubProject.Id);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, -1);
                    }
                       
                }
   
            }


            writer.WritePropertyName(ref sb, "DefFormId");
            writer.WriteValue(ref sb, item.DefFormId);

            writer.WritePropertyName(ref sb, "GpsFrom");
            // GpsFrom and GpsTo are handled independently, so either can be null while the other
            // is written as a timestamp.
            if (item.GpsFrom.HasValue)
            {
                var gpsFromDateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.GpsFrom.Value.Year, item.GpsFrom.Value.Month, item.GpsFrom.Value.Day,
              item.GpsFrom.Value.Hour, item.GpsFrom.Value.Minute, item.GpsFrom.Value.Second);

                writer.WriteValue(ref sb, gpsFromDateStr);
            }
            else
            {
                writer.WriteNull(ref sb);
            }                  
                 
            writer.WritePropertyName(ref sb, "GpsTo");
            if (item.GpsTo.HasValue)
            {
                var gpsToDateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.GpsTo.Value.Year, item.GpsTo.Value.Month, item.GpsTo.Value.Day,
             item.GpsTo.Value.Hour, item.GpsTo.Value.Minute, item.GpsTo.Value.Second);

                writer.WriteValue(ref sb, gpsToDateStr);
            }
            else
            {
                writer.WriteNull(ref sb);
            }
                    
            // Elements takes precedence: when it is set, none of the FormData lists are written.
            // When it is null, all eight lists must be non-null, because their Count is read
            // directly.
            if (item.Elements != null)
            {
                writer.WritePropertyName(ref sb, "Elements");
                writer.StartArray(ref sb);

                for (int i = 0; i < item.Elements.Count; i++)
                {
                    // The helper receives the writer by reference and writes each control into the
                    // same open array.
                    FormWriterHelper.WriteControl(item.Elements[i],ref sb, ref writer);
                }

                writer.EndArray(ref sb);
            }
            else
            {
                var i = 0;
                // In this branch all eight arrays are written in a fixed order, FormData2 through
                // FormData9, and an empty list still produces an empty array.
                writer.WritePropertyName(ref sb, "FormData2");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData2.Count; i++)
                {
                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "Text");
                    // Empty text is written as null rather than as an empty string; the same rule
                    // applies to every optional text below.
                    if (string.IsNullOrEmpty(item.FormData2[i].Text))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData2[i].Text);
                    }

                    writer.WritePropertyName(ref sb, "DataId");
                    // A DataId of 0 is written as null; every FormData list below applies the same
                    // rule.
                    if (item.FormData2[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData2[i].DataId);
                    }

                    writer.WritePropertyName(ref sb, "DefinitionId");
                    // DefinitionId is always written as it is, even when it is 0.
                    writer.WriteValue(ref sb, item.FormData2[i].DefinitionId);






                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);
                writer.WritePropertyName(ref sb, "FormData3");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData3.Count; i++)
                {
                    writer.StartObject(ref sb);

                    // The three checkbox values are written unconditionally, with no null
                    // substitution.
                    writer.WritePropertyName(ref sb, "CheckBox1Value");
                    writer.WriteValue(ref sb, item.FormData3[i].CheckBox1Value);

                    writer.WritePropertyName(ref sb, "CheckBox2Value");
                    writer.WriteValue(ref sb, item.FormData3[i].CheckBox2Value);

                    writer.WritePropertyName(ref sb, "CheckBox3Value");
                    writer.WriteValue(ref sb, item.FormData3[i].CheckBox3Value);


                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData3[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData3[i].DataId);
                    }

                    writer.WritePropertyName(ref sb, "Comment");
                    if (String.IsNullOrEmpty(item.FormData3[i].Comment))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData3[i].Comment);
                    }


                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData3[i].DefinitionId);



                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData4");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData4.Count; i++)
                {
                    writer.StartObject(ref sb);


                    writer.WritePropertyName(ref sb, "SelectedOption");
                    // SelectedOptionId is nullable, so a missing choice is written as null; the
                    // key name drops the Id suffix.
                    if (item.FormData4[i].SelectedOptionId.HasValue)
                    {
                        writer.WriteValue(ref sb, item.FormData4[i].SelectedOptionId.Value);
                    }
                    else
                    {
                        writer.WriteNull(ref sb);
                    }

                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData4[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData4[i].DataId);
                    }

                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData4[i].DefinitionId);



                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData5");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData5.Count; i++)
                {
                    // FillRowsData is called before Rows is read, so the rows written are the ones
                    // it leaves on the entry at write time.
                    item.FormData5[i].FillRowsData();

                    var j = 0;
                    // Rows from all entries go straight into the single FormData5 array with no
                    // wrapper per entry, so two entries with 3 and 2 rows produce 5 objects and
                    // the boundaries between entries are lost.
                    for (j = 0; j < item.FormData5[i].Rows.Count; j++)
                    {
                        writer.StartObject(ref sb);

                        writer.WritePropertyName(ref sb, "DefinitionId");
                        writer.WriteValue(ref sb, item.FormData5[i].Rows[j].DefinitionId);

                        writer.WritePropertyName(ref sb, "DataId");
                        if (item.FormData5[i].Rows[j].DataId == 0)
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].DataId);
                        }


                        writer.WritePropertyName(ref sb, "Text1");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text1))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text1);
                        }





                        writer.WritePropertyName(ref sb, "Text2");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text2))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text2);
                        }
                        writer.WritePropertyName(ref sb, "Text3");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text3))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text3);
                        }
                        writer.WritePropertyName(ref sb, "Text4");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text4))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text4);
                        }
                        writer.WritePropertyName(ref sb, "Text5");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text5))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text5);
                        }

                        writer.WritePropertyName(ref sb, "Text6");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text6))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text6);
                        }

                        writer.WritePropertyName(ref sb, "Text7");
                        if (String.IsNullOrEmpty(item.FormData5[i].Rows[j].Text7))
                        {
                            writer.WriteNull(ref sb);
                        }
                        else
                        {
                            writer.WriteValue(ref sb, item.FormData5[i].Rows[j].Text7);
                        }

                        writer.EndObject(ref sb);
                    }
                }

                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData6");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData6.Count; i++)
                {
                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "CheckBoxValue");
                    // The checkbox value is written as it is; only the text and DataId get null
                    // substitution.
                    writer.WriteValue(ref sb, item.FormData6[i].CheckBoxValue);

                    writer.WritePropertyName(ref sb, "Text");
                    if (String.IsNullOrEmpty(item.FormData6[i].Text))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData6[i].Text);
                    }


                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData6[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData6[i].DataId);
                    }


                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData6[i].DefinitionId);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData7");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData7.Count; i++)
                {
                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "CheckBoxValue");
                    writer.WriteValue(ref sb, item.FormData7[i].CheckBoxValue);


                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData7[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData7[i].DataId);
                    }


                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData7[i].DefinitionId);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData8");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData8.Count; i++)
                {
                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "Text");
                    if (string.IsNullOrEmpty(item.FormData8[i].Text))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData8[i].Text);
                    }


                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData8[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData8[i].DataId);
                    }


                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData8[i].DefinitionId);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

                writer.WritePropertyName(ref sb, "FormData9");
                writer.StartArray(ref sb);
                for (i = 0; i < item.FormData9.Count; i++)
                {
                    writer.StartObject(ref sb);

                    writer.WritePropertyName(ref sb, "Hours");
                    // Hours and Km are strings, so they are written as text rather than numbers,
                    // and an empty value becomes null.
                    if (string.IsNullOrEmpty(item.FormData9[i].Hours))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData9[i].Hours);
                    }


                    writer.WritePropertyName(ref sb, "Km");
                    if (string.IsNullOrEmpty(item.FormData9[i].Km))
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData9[i].Km);
                    }

                    writer.WritePropertyName(ref sb, "DataId");
                    if (item.FormData9[i].DataId == 0)
                    {
                        writer.WriteNull(ref sb);
                    }
                    else
                    {
                        writer.WriteValue(ref sb, item.FormData9[i].DataId);
                    }


                    writer.WritePropertyName(ref sb, "DefinitionId");
                    writer.WriteValue(ref sb, item.FormData9[i].DefinitionId);

                    writer.EndObject(ref sb);
                }
                writer.EndArray(ref sb);

            }


            // Offline is always written; the block below depends on the application-wide state
            // rather than on this item's flag.
            writer.WritePropertyName(ref sb, "Offline");
            writer.WriteValue(ref sb, item.Offline);

            // ViewModelBase.AppState is global, so the same form produces different keys depending
            // on the app's state when Write runs.
            if (ViewModelBase.AppState == Models.ApplicationState.Offline)
            {
                // Each copy flag is written under two names, so four keys come from two values:
                // CopyToEmployer feeds both SendEmailToEmployer and CopyToEmployer.
                writer.WritePropertyName(ref sb, "SendEmailToEmployer");
                writer.WriteValue(ref sb, item.CopyToEmployer);


                writer.WritePropertyName(ref sb, "SendEmailToProjectManager");
                writer.WriteValue(ref sb, item.CopyToProjectManager);


                writer.WritePropertyName(ref sb, "CopyToEmployer");
                writer.WriteValue(ref sb, item.CopyToEmployer);

                writer.WritePropertyName(ref sb, "CopyToProjectManager");
                writer.WriteValue(ref sb, item.CopyToProjectManager);

            }

            writer.EndObject(ref sb);

            // ToString returns the builder's entire contents, including anything it held before
            // this call.
            return sb.ToString();
        }
    }
}
