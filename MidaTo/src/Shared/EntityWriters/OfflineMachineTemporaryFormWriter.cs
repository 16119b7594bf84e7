/*
 * Writes a stored offline form as one JSON-style object, made of header fields written here plus
 * the form data written by an OfflineFormDataWriter built on the same Form. That helper is created
 * first and given this instance's writer through OverrideWriter. Its Write is called after the
 * header, so whatever it appends comes before EndObject, and it is disposed once the object is
 * closed. Unlike FormWriter, this writer changes nothing on the form: FilledOutDate and the module
 * instance ids are written as stored, and empty strings become null.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Shared.EntityWriters
{
    public class OfflineMachineTemporaryFormWriter : EntityWriterBase
    {
        private Form item;

        public OfflineMachineTemporaryFormWriter(ref Form form)
        {
            item = form;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {

            // Created before any output so that its writer can be overridden first; it is used in
            // the Write call below and disposed only at the end.
            var tempWriter = new OfflineFormDataWriter(ref item);

            // Called before StartObject, so whatever OverrideWriter sets up is already in place
            // when the helper writes.
            tempWriter.OverrideWriter(ref writer);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "FormId");
            writer.WriteValue(ref sb, item.Id);


            writer.WritePropertyName(ref sb, "FilledOutDate");

            // The stored date is used as it is; FormWriter instead replaces it with the current
            // time for online forms.
            var date = item.FilledOutDate;
            writer.WriteValue(ref sb, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day,
               date.Hour, date.Minute, date.Second));


            writer.WritePropertyName(ref sb, "FollowUpLater");
            writer.WriteValue(ref sb, item.FollowUpLater);


            writer.WritePropertyName(ref sb, "FilledOutBy");

            // Both empty and null strings are written as null; the same applies to Subject,
            // DefFormName, GpsUserId, SignatureName and SignatureEmail.
            if (!String.IsNullOrEmpty(item.FilledOutBy))
            {
                writer.WriteValue(ref sb, item.FilledOutBy);
            }
            else
            {
                writer.WriteNull(ref sb);
            }
 
            writer.WritePropertyName(ref sb, "Subject");
            
            if (!String.IsNullOrEmpty(item.Subject))
            {
                writer.WriteValue(ref sb, item.Subject);
            }
            else
            {
                writer.WriteNull(ref sb);

            }


            writer.WritePropertyName(ref sb, "TemporarilySaved");
            writer.WriteValue(ref sb, item.TemporarilySaved);

            writer.WritePropertyName(ref sb, "ModuleId");
            // Written as the enum's integer value.
            writer.WriteValue(ref sb, ((int)item.ModuleId));

            writer.WritePropertyName(ref sb, "ModuleInstanceId");
            // Instance ids come straight from the form, with no lookup through Machine or Project
            // objects.
            writer.WriteValue(ref sb, item.ModuleInstanceId);

            writer.WritePropertyName(ref sb, "ModuleSubInstanceId");
            if (item.ModuleSubInstanceId.HasValue)
            {
                writer.WriteValue(ref sb, item.ModuleSubInstanceId.Value);
            }
            else
            {
                writer.WriteNull(ref sb);
            }
            

          
            writer.WritePropertyName(ref sb, "DefFormName");
            if (!String.IsNullOrEmpty(item.Name))
            {
                writer.WriteValue(ref sb, item.Name);
            }
            else
            {
                writer.WriteNull(ref sb);
            }

            writer.WritePropertyName(ref sb, "DefFormId");
            writer.WriteValue(ref sb, item.DefFormId);


            writer.WritePropertyName(ref sb, "GpsUserId");
            if (String.IsNullOrEmpty(item.GpsUserId))
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.GpsUserId);
            }

            writer.WritePropertyName(ref sb, "GpsFrom");
            if (item.GpsFrom.HasValue)
            {
                writer.WriteValue(ref sb, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.GpsFrom.Value.Year, item.GpsFrom.Value.Month, item.GpsFrom.Value.Day,
               item.GpsFrom.Value.Hour, item.GpsFrom.Value.Minute, item.GpsFrom.Value.Second));
            }
            else
            {
                writer.WriteNull(ref sb);
            }

            writer.WritePropertyName(ref sb, "GpsTo");
            if (item.GpsTo.HasValue)
            {
                writer.WriteValue(ref sb, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", item.GpsTo.Value.Year, item.GpsTo.Value.Month, item.GpsTo.Value.Day,
               item.GpsTo.Value.Hour, item.GpsTo.Value.Minute, item.GpsTo.Value.Second));
            }
            else
            {
                writer.WriteNull(ref sb);
            }
          
            writer.WritePropertyName(ref sb, "SignatureName");
            if (String.IsNullOrEmpty(item.SignatureName))
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.SignatureName);
            }

            writer.WritePropertyName(ref sb, "SignatureEmail");
            if (String.IsNullOrEmpty(item.SignatureEmail))
            {
                writer.WriteNull(ref sb);
            }
            else
            {
                writer.WriteValue(ref sb, item.SignatureEmail);
            }

            writer.WritePropertyName(ref sb, "FormDefinitionCategoryId");
            writer.WriteValue(ref sb, item.FormDefinitionCategoryId);

            // Both copy flags are always written here, whatever the application state.
            writer.WritePropertyName(ref sb, "CopyToProjectManager");
            writer.WriteValue(ref sb, item.CopyToProjectManager);


            writer.WritePropertyName(ref sb, "CopyToEmployer");
            writer.WriteValue(ref sb, item.CopyToEmployer);

            // The helper runs between the header and EndObject, so anything it appends belongs to
            // this object; the string it returns is not used.
            tempWriter.Write(ref sb);
            


            writer.EndObject(ref sb);

            // Disposed after EndObject, once the helper's output has been written.
            tempWriter.Dispose();
            
            return sb.ToString();
        }
    }
}
