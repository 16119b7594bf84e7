/*
 * Serializes one work-hour item as a flat JSON object of fixed property names. Each unset optional
 * reference or comment is written as JSON null, and a set one as its Id or text. WorkerId and
 * RegistratedBy come from Settings.Instance.UserId rather than the item, and the registration time
 * is taken from the clock at write time. The writer runs standalone on the inherited builder, or
 * nests inside another writer's object through OverrideWriter plus a passed builder, as
 * AbsenceSeriesWriter does.
 */
using MidaTo.Shared.Models.WorkHours;
using System;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
    public class AbsenceWriter : EntityWriterBase
    {

        WorkhourItem item;

        public AbsenceWriter(ref WorkhourItem item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // A non-null argument wins, which lets a caller nest this object in its own output;
            // with null the inherited builder is used.
            var sbb = stringBuilder != null ? stringBuilder : sb;

            writer.StartObject(ref sbb);

            writer.WritePropertyName(ref sbb, "Id");
            writer.WriteValue(ref sbb, item.Id);

            writer.WritePropertyName(ref sbb, "Date");
            // The date is formatted by hand as a four-digit year and two-digit month, day, hour,
            // minute and second around a T separator. This gives one fixed pattern whatever the
            // culture.
            writer.WriteValue(ref sbb, $"{item.Date.Year:0000}-{item.Date.Month:00}-{item.Date.Day:00}T{item.Date.Hour:00}:{item.Date.Minute:00}:{item.Date.Second:00}");

            writer.WritePropertyName(ref sbb, "WorkerId");
            writer.WriteValue(ref sbb, Settings.Instance.UserId);

            writer.WritePropertyName(ref sbb, "ProjectId");
            if (item.Project == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Project.Id);

            writer.WritePropertyName(ref sbb, "WorkDescriptionCategoryId");
            if (item.WorkDescriptionCategory != null)
                writer.WriteValue(ref sbb, item.WorkDescriptionCategory.Id);
            else
                writer.WriteNull(ref sbb);

            writer.WritePropertyName(ref sbb, "WorkDescriptionId");
            if (item.WorkDescription == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.WorkDescription.Id);

            writer.WritePropertyName(ref sbb, "TimeFrom");
            // The "c" format gives [-][d.]hh:mm:ss, for example 7 h 30 min becomes "07:30:00".
            // Break, DailyWorkingHours and HoursToTimeBank use the same form.
            writer.WriteValue(ref sbb, item.TimeFrom.ToString("c"));

            writer.WritePropertyName(ref sbb, "TimeTo");
            writer.WriteValue(ref sbb, item.TimeTo.ToString("c"));

            writer.WritePropertyName(ref sbb, "Break");
            writer.WriteValue(ref sbb, item.BreakLength.ToString("c"));

            writer.WritePropertyName(ref sbb, "Comment");
            if (item.Comment == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Comment);

            writer.WritePropertyName(ref sbb, "WageId");
            if (item.Wage == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Wage.Id);

            writer.WritePropertyName(ref sbb, "WageComment");
            if (item.WageComment == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.WageComment);

            // These three arrays are always written empty, since StartArray followed at once by
            // EndArray yields "[]".
            writer.WritePropertyName(ref sbb, "WageAdditions");
            writer.StartArray(ref sbb);
            writer.EndArray(ref sbb);

            writer.WritePropertyName(ref sbb, "UnitAdditions");
            writer.StartArray(ref sbb);
            writer.EndArray(ref sbb);

            writer.WritePropertyName(ref sbb, "Machines");
            writer.StartArray(ref sbb);
            writer.EndArray(ref sbb);

            writer.WritePropertyName(ref sbb, "Type");
            // Type falls back to 0 when the item has no Type.
            int type = 0;
            if (item.Type != null)
                type = item.Type.Id;

            writer.WriteValue(ref sbb, type);

            // These three flags and DccNumber are written as constant false for every item.
            writer.WritePropertyName(ref sbb, "IsDeviationHour");
            writer.WriteValue(ref sbb, false);

            writer.WritePropertyName(ref sbb, "IsChangeHour");
            writer.WriteValue(ref sbb, false);

            writer.WritePropertyName(ref sbb, "IsCalculationHour");
            writer.WriteValue(ref sbb, false);

            writer.WritePropertyName(ref sbb, "DccNumber");
            writer.WriteValue(ref sbb, false);

            writer.WritePropertyName(ref sbb, "IsAbsence");
            writer.WriteValue(ref sbb, item.IsAbsence);

            writer.WritePropertyName(ref sbb, "DailyWorkingHours");
            // An empty DailyWorkingHours becomes JSON null rather than an empty string.
            string dailyWorkingHours = item.DailyWorkingHours.HasValue ? item.DailyWorkingHours.Value.ToString("c") : null;
            if (!string.IsNullOrEmpty(dailyWorkingHours))
                writer.WriteValue(ref sbb, dailyWorkingHours);
            else
                writer.WriteNull(ref sbb);


            writer.WritePropertyName(ref sbb, "AllowanceId");
            if (item.Allowance == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Allowance.Id);

            writer.WritePropertyName(ref sbb, "AllowanceComment");
            if (item.AllowanceComment == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.AllowanceComment);

            writer.WritePropertyName(ref sbb, "RegistrationDateTime");
            // The time is UTC at the moment of writing, so two writes of the same item give
            // different RegistrationDateTime values.
            DateTime currentTime = DateTime.UtcNow;
            string registrationTime = $"{currentTime.Year:0000}-{currentTime.Month:00}-{currentTime.Day:00}T{currentTime.Hour:00}:{currentTime.Minute:00}:{currentTime.Second:00}";
            writer.WriteValue(ref sbb, registrationTime);

            writer.WritePropertyName(ref sbb, "SubProjectId");
            if (item.SubProject == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.SubProject.Id);

            writer.WritePropertyName(ref sbb, "AreaId");
            if (item.Area == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Area.Id);

            writer.WritePropertyName(ref sbb, "HoursToTimeBank");
            writer.WriteValue(ref sbb, item.HoursToHourBank.ToString("c"));

            writer.WritePropertyName(ref sbb, "DepartmentId");
            if (item.Department == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.Department.Id);

            writer.WritePropertyName(ref sbb, "RegistratedBy");
            writer.WriteValue(ref sbb, Settings.Instance.UserId);

            writer.WritePropertyName(ref sbb, "AdministrativeComment");
            if (item.AdministrativeComment == null)
                writer.WriteNull(ref sbb);
            else
                writer.WriteValue(ref sbb, item.AdministrativeComment);

            writer.EndObject(ref sbb);

            // The whole builder is returned, so when a shared builder is passed, the string also
            // holds whatever the caller wrote before.
            return sbb.ToString();
        }

        /// <summary>
        /// Replaces the inherited writer, so this object's tokens continue the caller's comma,
        /// depth and pending-name state.
        /// </summary>
        internal void OverrideWriter(ref CustomJsonWriter writer)
        {
            base.writer = writer;
        }
    }
}
