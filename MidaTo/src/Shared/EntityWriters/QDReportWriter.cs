/*
 * Serializes a report as a QD entry through the inherited writer: header fields, then a Values
 * array of typed groups, then optional position properties. Each group is an object pairing a
 * numeric Type from RUHValueType with its own Values array of bare ids, in the fixed order cause,
 * relates-to, concerning. The result is the string form of sb after the closing brace.
 */
using System;
using System.Text;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.EntityWriters
{
    public class QDReportWriter : EntityWriterBase
    {
        private RUHReport item;


        public QDReportWriter(ref RUHReport item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // There is no null check on item, and Project is read without one, so both must be
            // set.
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "DefinitionId");
            // Sends the QD definition id, where RUHReportWriter sends RUEDefinitionId from the
            // same report type.
            writer.WriteValue(ref sb, item.QDDefinitionId);

			writer.WritePropertyName(ref sb, "DiscoveredDateTime");
			DateTime t = item.EventTime;
			// EventTime is written under DiscoveredDateTime in the zero-padded pattern, without
			// zone or fractional seconds.
			writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second));

			writer.WritePropertyName(ref sb, "ProjectId");
            writer.WriteValue(ref sb, item.Project.Id);

            writer.WritePropertyName(ref sb, "SubProjectId");
            if (item.SubProject == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.SubProject.Id);

            writer.WritePropertyName(ref sb, "Severity");
            writer.WriteValue(ref sb, item.Severity);

            writer.WritePropertyName(ref sb, "Title");
            writer.WriteValue(ref sb, item.Title);

            writer.WritePropertyName(ref sb, "Description");
            writer.WriteValue(ref sb, item.Description);

            writer.WritePropertyName(ref sb, "ImmediateMeasuresDescription");
            writer.WriteValue(ref sb, item.ImmediateMeasuresDescription);

            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.QDCause);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            // A null Causes list leaves this group's Values empty, but the group itself is still
            // written; RelatesTo follows the same rule.
            if (item.Causes != null)
            {
                for (int i = 0; i < item.Causes.Count; i++)
                {
                    writer.WriteValue(ref sb, item.Causes[i].Id);
                }
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.QDRelatesTo);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            if (item.RelatesTo != null)
            {
                for (int i = 0; i < item.RelatesTo.Count; i++)
                {
                    writer.WriteValue(ref sb, item.RelatesTo[i].Id);
                }
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.QDConcerning);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            // Concerning is a single reference, so this group holds zero or one id.
            if (item.Concerning != null)
            {
                writer.WriteValue(ref sb, item.Concerning.Id);
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.EndArray(ref sb);

            // Without a position, Lat, Lon and Accuracy are left out altogether rather than
            // written as null.
            if (item.Position != null)
            {
                writer.WritePropertyName(ref sb, "Lat");
                writer.WriteValue(ref sb, item.Position.Lat);

                writer.WritePropertyName(ref sb, "Lon");
                writer.WriteValue(ref sb, item.Position.Lon);

                writer.WritePropertyName(ref sb, "Accuracy");
                // An accuracy of zero or less is sent as 1, so 0 or -3 become 1 while 12 stays 12.
                writer.WriteValue(ref sb, (item.Position.Accuracy > 0 ? item.Position.Accuracy : 1));
            }

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
