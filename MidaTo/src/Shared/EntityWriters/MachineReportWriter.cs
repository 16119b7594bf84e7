/*
 * Writes a MachineReport as one JSON-style object whose keys depend on the report's Mode.
 * Kilometers and Hours are always present and are null when unset. Logs mode adds a subject, a
 * description and the done-work ids; Fuel mode adds the fuel amounts, the fuel date and comments;
 * any other mode writes nothing more.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.EntityWriters
{
    public class MachineReportWriter : EntityWriterBase
    {
        private readonly MachineReport report;

        public MachineReportWriter(ref MachineReport report)
        {
            this.report = report;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "Kilometers");

            if (report.Kilometers.HasValue)
            {
                writer.WriteValue(ref sb, report.Kilometers.Value);
            }
            else
            {
                writer.WriteNull(ref sb);
            }

            writer.WritePropertyName(ref sb, "Hours");

            if (report.Hours.HasValue)
            {
                writer.WriteValue(ref sb, report.Hours.Value);
            }
            else
            {
                writer.WriteNull(ref sb);
            }

            // The report's Comments feeds Description in Logs mode but Comments in Fuel mode.
            if (report.Mode == MachineReportMode.Logs)
            {
            
                writer.WritePropertyName(ref sb, "Subject");
                writer.WriteValue(ref sb, report.Topic);


                writer.WritePropertyName(ref sb, "Description");
                writer.WriteValue(ref sb, report.Comments);


                writer.WritePropertyName(ref sb, "WorkDoneIds");
                writer.StartArray(ref sb);

                // WorkDoneCollection is read without a null check, so it must exist in Logs mode;
                // only each entry's Id is written.
                for (int i = 0; i < report.WorkDoneCollection.Count; i++)
                {
                    writer.WriteValue(ref sb, report.WorkDoneCollection[i].Id);
                }

                writer.EndArray(ref sb);
            }
            else if (report.Mode == MachineReportMode.Fuel)
            {
                writer.WritePropertyName(ref sb, "Liters");
                writer.WriteValue(ref sb, report.Liters);

                writer.WritePropertyName(ref sb, "AdBlue");
                writer.WriteValue(ref sb, report.AdBlue);

                writer.WritePropertyName(ref sb, "DateFueled");

                // Same zero-padded local timestamp pattern as the other writers, with no fraction
                // and no offset.
                var dateStr = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", report.DateFueled.Year, report.DateFueled.Month, report.DateFueled.Day,
                    report.DateFueled.Hour, report.DateFueled.Minute, report.DateFueled.Second);

                writer.WriteValue(ref sb, dateStr);

                writer.WritePropertyName(ref sb, "Comments");
                writer.WriteValue(ref sb, report.Comments);
            }

            writer.EndObject(ref sb);

            return sb.ToString();
        }
    }
}
