/*
 * Serializes a report as an RUE entry through the inherited writer: header fields, a Values array
 * of four typed groups, and optional position properties. Each group pairs a numeric Type from
 * RUHValueType with a Values array, in the order event type, involved, cause, work operation.
 * Unlike QDReportWriter, each entry in these arrays is wrapped in an object with a single Id
 * property rather than written as a bare id. The result is the string form of sb after the closing
 * brace.
 */
using System;
using System.Text;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.EntityWriters
{
    public class RUHReportWriter : EntityWriterBase
    {
        private RUHReport item;


        public RUHReportWriter(ref RUHReport item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // item and item.Project are dereferenced without checks, so both must be non-null.
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);

            writer.WritePropertyName(ref sb, "RUEDefinitionId");
            writer.WriteValue(ref sb, item.RUEDefinitionId);

			writer.WritePropertyName(ref sb, "EventTime");
			DateTime t = item.EventTime;
			// The event time uses the zero-padded pattern without zone or fractional seconds; hour
			// 9, minute 30 and second 5 give T09:30:05.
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
            // Every group object is written even when its source is null, so this array always
            // holds exactly four groups.
            writer.StartArray(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.RUEEventType);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            // A single event type gives at most one element, for example one object holding Id 3.
            if (item.EventType != null)
            {
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, item.EventType.Id);
                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.RUEEventInvolved);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            if (item.EventInvolved != null)
            {
                // Each involved item becomes its own object, so ids 2 and 5 give two objects with
                // Id 2 and Id 5; a null list leaves Values empty, and causes below follow the same
                // rule.
                for (int i = 0; i < item.EventInvolved.Count; i++)
                {
                    writer.StartObject(ref sb);
                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, item.EventInvolved[i].Id);
                    writer.EndObject(ref sb);
                }
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.RUECauseOfEvent);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            if (item.EventCauses != null)
            {
                for (int i = 0; i < item.EventCauses.Count; i++)
                {
                    writer.StartObject(ref sb);
                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, item.EventCauses[i].Id);
                    writer.EndObject(ref sb);
                }
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            writer.WriteValue(ref sb, (int)RUHValueType.RUEWorkOperation);
            writer.WritePropertyName(ref sb, "Values");
            writer.StartArray(ref sb);
            // The work operation, like the event type, contributes zero or one element.
            if (item.WorkOperation != null)
            {
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, item.WorkOperation.Id);
                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);
            writer.EndObject(ref sb);

            writer.EndArray(ref sb);

            // With no position, the Lat, Lon and Accuracy properties are omitted rather than
            // written as null.
            if (item.Position != null)
            {
                writer.WritePropertyName(ref sb, "Lat");
                writer.WriteValue(ref sb, item.Position.Lat);

                writer.WritePropertyName(ref sb, "Lon");
                writer.WriteValue(ref sb, item.Position.Lon);

                writer.WritePropertyName(ref sb, "Accuracy");
                // An accuracy of zero or below is replaced by 1, so 0 becomes 1 and 15 stays 15.
                writer.WriteValue(ref sb, (item.Position.Accuracy > 0 ? item.Position.Accuracy : 1));
            }

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
