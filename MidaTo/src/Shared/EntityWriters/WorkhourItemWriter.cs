/*
 * Turns one WorkhourItem into a single object appended to sb through writer, and returns sb's
 * whole text. Most related entities are written as their Id, or as null when absent. TimeSpans use
 * the constant "c" format, and dates become second-precision strings with no zone marker. Three
 * nested arrays hold wage additions, unit additions and machines. WorkerId and RegistratedBy come
 * from Settings.Instance and RegistrationDateTime from the UTC clock, not from the item, so two
 * calls for the same item can give different output.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.EntityWriters
{
    public class WorkhourItemWriter : EntityWriterBase
    {
        /// <summary>
        /// Set once by the constructor; Write only reads it.
        /// </summary>
        private WorkhourItem item;

        public WorkhourItemWriter(ref WorkhourItem item)
        {
            this.item = item;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            // Rejects a missing item before anything is appended, leaving sb unchanged.
            if (item == null)
                throw new NullReferenceException();

            writer.StartObject(ref sb);
            writer.WritePropertyName(ref sb, "Id");
            writer.WriteValue(ref sb, item.Id);
            writer.WritePropertyName(ref sb, "Date");
            // Each component is zero-padded by its own format, e.g. month 3 becomes "03" and year
            // 5 becomes "0005". Fractions of a second and any time zone are dropped.
            writer.WriteValue(ref sb, string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", 
                                                     item.Date.Year, 
                                                     item.Date.Month, 
                                                     item.Date.Day, 
                                                     item.Date.Hour, 
                                                     item.Date.Minute, 
                                                     item.Date.Second ));
            writer.WritePropertyName(ref sb, "WorkerId");
            // The worker is the current user from Settings, whatever user the item came from.
            writer.WriteValue(ref sb, Settings.Instance.UserId);
            writer.WritePropertyName(ref sb, "ProjectId");
            if (item.Project == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Project.Id);
            writer.WritePropertyName(ref sb, "WorkDescriptionId");
            if (item.WorkDescription == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.WorkDescription.Id);
            writer.WritePropertyName(ref sb, "WorkDescriptionCategoryId");
            if (item.WorkDescriptionCategory != null)
                writer.WriteValue(ref sb, item.WorkDescriptionCategory.Id);
            else
                writer.WriteNull(ref sb);
            writer.WritePropertyName(ref sb, "ElementId");
            if (item.Element != null)
                writer.WriteValue(ref sb, item.Element.Id);
            else
                writer.WriteNull(ref sb);
            writer.WritePropertyName(ref sb, "TimeFrom");
            // The "c" format gives [-][d.]hh:mm:ss[.fffffff]. For example, 1 h 30 min becomes
            // "01:30:00" and 1 day 2 h becomes "1.02:00:00".
            writer.WriteValue(ref sb, item.TimeFrom.ToString("c"));
            writer.WritePropertyName(ref sb, "TimeTo");
            writer.WriteValue(ref sb, item.TimeTo.ToString("c"));
            writer.WritePropertyName(ref sb, "Break");
            writer.WriteValue(ref sb, item.BreakLength.ToString("c"));
            writer.WritePropertyName(ref sb, "Comment");
            // Only null becomes JSON null here; an empty Comment is written as an empty string.
            if (item.Comment == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Comment);
            writer.WritePropertyName(ref sb, "WageId");
            // The wage Id is left out (null) both when there is no wage and when ShowWageToUser is
            // false.
            if (item.Wage == null||!item.ShowWageToUser)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Wage.Id);
        writer.WritePropertyName(ref sb, "WageComment");
            if (item.WageComment == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.WageComment);
            writer.WritePropertyName(ref sb, "DaytimeId");
            if (item.DayTime == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.DayTime.Id);
            writer.WritePropertyName(ref sb, "WageAdditions");
            writer.StartArray(ref sb);
            // WageAdditions, UnitAdditions and Machines are read through Count without null
            // checks, so all three lists must exist, though they may be empty.
            for (int i = 0; i < item.WageAdditions.Count; i++)
            {
                Addition addition = item.WageAdditions[i];
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, addition.Id);
                writer.WritePropertyName(ref sb, "Comment");
                // Unlike the item-level comments, an empty addition comment is written as null,
                // the same as a missing one.
                if (string.IsNullOrEmpty(addition.Comment))
                    writer.WriteNull(ref sb);
                else
                    writer.WriteValue(ref sb, addition.Comment);
                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);
            writer.WritePropertyName(ref sb, "UnitAdditions");
            writer.StartArray(ref sb);
            // Same shape as the wage additions, plus an Amount on each entry.
            for (int i = 0; i < item.UnitAdditions.Count; i++)
            {
                UnitAddition addition = item.UnitAdditions[i];
                writer.StartObject(ref sb);
                writer.WritePropertyName(ref sb, "Id");
                writer.WriteValue(ref sb, addition.Id);
                writer.WritePropertyName(ref sb, "Comment");
                if (string.IsNullOrEmpty(addition.Comment))
                    writer.WriteNull(ref sb);
                else
                    writer.WriteValue(ref sb, addition.Comment);
                writer.WritePropertyName(ref sb, "Amount");
                writer.WriteValue(ref sb, addition.Amount);
                writer.EndObject(ref sb);
            }
            writer.EndArray(ref sb);
            writer.WritePropertyName(ref sb, "Machines");
            writer.StartArray(ref sb);
            for (int i = 0; i < item.Machines.Count; i++)
            {
                Machine machine = item.Machines[i];
                // Machines whose Id equals int.MinValue are skipped entirely, so the array can
                // hold fewer entries than Machines.Count.
                if (machine.Id != int.MinValue)
                {
                    writer.StartObject(ref sb);
                    writer.WritePropertyName(ref sb, "Id");
                    writer.WriteValue(ref sb, machine.Id);
                    writer.WritePropertyName(ref sb, "DrivingTime");
                    writer.WriteValue(ref sb, machine.DrivingTime.ToString("c"));
                    writer.EndObject(ref sb);
                }
            }
            writer.EndArray(ref sb);
            writer.WritePropertyName(ref sb, "Type");
            // A missing Type is sent as 0, not null.
            int type = 0;
            if (item.Type != null)
                type = item.Type.Id;
            writer.WriteValue(ref sb, type);
            writer.WritePropertyName(ref sb, "IsDeviationHour");
            writer.WriteValue(ref sb, item.IsDeviationHour);
            writer.WritePropertyName(ref sb, "IsChangeHour");
            writer.WriteValue(ref sb, item.IsChangeHour);
            writer.WritePropertyName(ref sb, "IsCalculationHour");
            writer.WriteValue(ref sb, item.IsCalculationHour);
            writer.WritePropertyName(ref sb, "DccNumber");
            writer.WriteValue(ref sb, item.DccNumber);
            writer.WritePropertyName(ref sb, "IsAbsence");
            writer.WriteValue(ref sb, item.IsAbsence);
            writer.WritePropertyName(ref sb, "DailyWorkingHours");
            // When DailyWorkingHours has no value, the conditional access yields null and the
            // property is written as null. A present value always formats to a non-empty string.
            string dailyWorkingHoursEntry = item.DailyWorkingHours?.ToString("c");
            if (!string.IsNullOrEmpty(dailyWorkingHoursEntry))
                writer.WriteValue(ref sb, dailyWorkingHoursEntry);
            else
                writer.WriteNull(ref sb);
            writer.WritePropertyName(ref sb, "AllowanceId");
            if (item.Allowance == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Allowance.Id);
            writer.WritePropertyName(ref sb, "AllowanceComment");
            if (item.AllowanceComment == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.AllowanceComment);
            writer.WritePropertyName(ref sb, "RegistrationDateTime");

            // This is the moment of serialization in UTC, formatted the same way as Date. Date
            // itself is formatted from its stored components without conversion.
            DateTime dateTimeNow = DateTime.UtcNow;
            var registrationDateTime = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}",
                                               dateTimeNow.Year,
                                               dateTimeNow.Month,
                                               dateTimeNow.Day,
                                               dateTimeNow.Hour,
                                               dateTimeNow.Minute,
                                               dateTimeNow.Second);
            writer.WriteValue(ref sb, registrationDateTime);
            writer.WritePropertyName(ref sb, "SubProjectId");
            if (item.SubProject == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.SubProject.Id);
            writer.WritePropertyName(ref sb, "AreaId");
            if (item.Area == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Area.Id);
            writer.WritePropertyName(ref sb, "HoursToTimeBank");
            // The HoursToTimeBank property is filled from HoursToHourBank, using the same "c"
            // format.
            writer.WriteValue(ref sb, item.HoursToHourBank.ToString("c"));
            writer.WritePropertyName(ref sb, "DepartmentId");
            if (item.Department == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.Department.Id);
            writer.WritePropertyName(ref sb, "RegistratedBy");
            // RegistratedBy uses OriginalUserId, while WorkerId uses UserId, so the two can
            // differ.
            writer.WriteValue(ref sb, Settings.Instance.OriginalUserId);
            writer.WritePropertyName(ref sb, "AdministrativeComment");
            if (item.AdministrativeComment == null)
                writer.WriteNull(ref sb);
            else
                writer.WriteValue(ref sb, item.AdministrativeComment);

            writer.EndObject(ref sb);
            // Returns everything in sb, not just the object appended by this call.
            return sb.ToString();
        }
    }
}
