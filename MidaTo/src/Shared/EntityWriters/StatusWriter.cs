/*
 * Builds the JSON for a user status change: status Id, project Id, day count, a computed
 * ValidUntil timestamp and an optional comment. ValidUntil depends on the clock when Write runs,
 * so writing the same status later gives a later date.
 */
using System;
using System.Text;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.EntityWriters
{
    public class StatusWriter : EntityWriterBase
    {
        private UserStatus status;

        public StatusWriter(ref UserStatus status)
        {
            this.status = status;
        }

        public override string Write(ref StringBuilder stringBuilder)
        {
            writer.StartObject(ref sb);

            writer.WritePropertyName(ref sb, "StatusId");
            // NewStatus and Project are read without checks, so both must be set.
            writer.WriteValue(ref sb, status.NewStatus.Id);

            writer.WritePropertyName(ref sb, "ProjectId");
            writer.WriteValue(ref sb, status.Project.Id);

            writer.WritePropertyName(ref sb, "NumberOfDays");
            // A missing day count is sent as 0.
            if (status.NumberOfDays.HasValue) writer.WriteValue(ref sb, status.NumberOfDays.Value);
            else writer.WriteValue(ref sb, 0);

            writer.WritePropertyName(ref sb, "ValidUntil");
            // The date part starts from the local current time and moves forward only for a
            // positive day count. With 3 days it is three days ahead; with 0 or a negative count
            // it stays today.
            DateTime date = DateTime.Now;
            if (status.NumberOfDays.HasValue)
            {
                if (status.NumberOfDays.Value > 0)
                {
                    date = date.AddDays(status.NumberOfDays.Value);
                }
            }
            var time = status.ValidUntilNew;
            // Takes the date from the step above, hours and minutes from ValidUntilNew, and fixes
            // seconds at 0, so a ValidUntilNew of 16:45 gives "...T16:45:00".
            string sDate = String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day, time.Hours, time.Minutes, 0);
            writer.WriteValue(ref sb, sDate);

            writer.WritePropertyName(ref sb, "Comment");
            // Empty comments go out as null.
            if (!String.IsNullOrEmpty(status.Comment)) writer.WriteValue(ref sb, status.Comment);
            else writer.WriteNull(ref sb);

            writer.EndObject(ref sb);
            return sb.ToString();
        }
    }
}
