/*
 * Writes an absence series as one JSON object: the period limits, the weekend flag and hours per
 * day, then a nested WorkHour object produced by an AbsenceWriter that shares this writer and
 * builder.
 */
using MidaTo.Shared.Models.WorkHours;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class AbsenceSeriesWriter : EntityWriterBase
    {
        WorkhourItem item;

        public AbsenceSeriesWriter(ref WorkhourItem item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            var absenceWriter = new AbsenceWriter(ref item);
            // Sharing the writer keeps one token state. The nested StartObject clears the
            // pending-value flag left by WritePropertyName("WorkHour"); a separate writer could
            // not clear it, and the closing EndObject would then throw.
            absenceWriter.OverrideWriter(ref writer);


            writer.StartObject(ref sb);


            writer.WritePropertyName(ref sb, "DateFrom");
            writer.WriteValue(ref sb, $"{item.Date.Year:0000}-{item.Date.Month:00}-{item.Date.Day:00}T{item.Date.Hour:00}:{item.Date.Minute:00}:{item.Date.Second:00}");

            writer.WritePropertyName(ref sb, "DateTo");
            // SeriesEndDate and DailyWorkingHours must have values here, since reading Value of an
            // empty nullable throws.
            writer.WriteValue(ref sb, $"{item.SeriesEndDate.Value.Year:0000}-{item.SeriesEndDate.Value.Month:00}-{item.SeriesEndDate.Value.Day:00}T{item.SeriesEndDate.Value.Hour:00}:{item.SeriesEndDate.Value.Minute:00}:{item.SeriesEndDate.Value.Second:00}");

            writer.WritePropertyName(ref sb, "IncludeWeekend");
            writer.WriteValue(ref sb, item.IncludeWeekend);

            writer.WritePropertyName(ref sb, "HoursPrDay");
            writer.WriteValue(ref sb, item.DailyWorkingHours.Value.ToString("c"));

            writer.WritePropertyName(ref sb, "WorkHour");
            // Passing the non-null sb makes AbsenceWriter append into this same builder, and its
            // returned string is not used.
            absenceWriter.Write(ref sb);

            writer.EndObject(ref sb);

            return sb.ToString();
        }


    }
}
