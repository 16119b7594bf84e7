/*
 * Android side of the work-hours reminders: online set, update and remove calls pass the day's
 * time and ApiUrl to the alarm manager with offline set to false. SetOfflineReminder schedules
 * offline alarms from the stored work-hour suggestion, one at each day's end time, and then a
 * 16:00 alarm for every weekday of the coming week that has no entry or an empty one. Offline
 * alarms are keyed by weekday, so a later alarm for the same weekday replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared;
using MidaTo.Shared.Services;

namespace MidaTo.Android
{
    public class WorkhoursReminder : WorkhoursReminderBase
    {
        protected override void Init()
        {
        }

        #region Overriden methods

        public override void SetReminder(DateTime time)
            {
                WorkhoursReminderManager.SetReminder(time, ApiUrl, false);
            }

        public override void UpdateReminder(DateTime time)
        {
            WorkhoursReminderManager.UpdateReminder(time, ApiUrl, false);
        }

        public override void RemoveReminder(DateTime time)
        {
            WorkhoursReminderManager.RemoveReminder(time, false);
        }

        public override void RemoveAllReminders()
        {
            // Both the online and the offline alarm sets are cleared.
            WorkhoursReminderManager.RemoveAllReminders(false);
            WorkhoursReminderManager.RemoveAllReminders(true);
        }

        public override void SetOfflineReminder()
        {
            var workhours = Settings.Instance.UserObject.WorkhourSuggestion;
            if (workhours != null)
            {
                var days = workhours.Days;

                var now = DateTime.Now;
                for (var i = 0; i < days.Count; i++)
                {
                    // Days with a negative start or end time are skipped.
                    if (!(days[i].StartTime >= TimeSpan.Zero) || !(days[i].EndTime >= TimeSpan.Zero))
                        continue;

                    var day = DateTime.MinValue;
                    // If today's end time has already passed, the search starts tomorrow and lands
                    // on the same weekday next week; otherwise today itself can be chosen.
                    if ((int)now.DayOfWeek == days[i].Day && (now.TimeOfDay >= days[i].EndTime))
                    {
                        day = GetNextWeekday(DateTime.Today.AddDays(1), (DayOfWeek)days[i].Day);
                    }
                    else
                    {
                        day = GetNextWeekday(DateTime.Today, (DayOfWeek)days[i].Day);
                    }

                    var reminderTime = new DateTime(day.Year, day.Month, day.Day, days[i].EndTime.Hours,
                                                    days[i].EndTime.Minutes, 0);

                    // Only times that already passed earlier today are skipped; every date here
                    // lies within the next seven days, so a different day of the month means a
                    // future day.
                    if (reminderTime.Day != now.Day || reminderTime >= now)
                    {
                        WorkhoursReminderManager.SetReminder(reminderTime, "", true);
                    }
                }
            }
            // Covers the next seven days starting today, weekends excluded.
            var daysToRem = new List<DateTime>();
            for (var i = 0; i < 7; i++)
            {
                var date = DateTime.Today.AddDays(i);
                if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                {
                    if (workhours == null || workhours.Days.FirstOrDefault(d => d.Day == (int)date.DayOfWeek) == null ||
                        workhours.Days.FirstOrDefault(d => d.Day == (int)date.DayOfWeek).IsEmpty)
                        daysToRem.Add(date);
                }
            }
            for (var i = 0; i < daysToRem.Count; i++)
            {
                var now = DateTime.Now;
                var reminderTime = new DateTime(daysToRem[i].Year, daysToRem[i].Month, daysToRem[i].Day, 16, 0, 0);
                if (reminderTime.Day != now.Day || reminderTime >= now)
                {
                    WorkhoursReminderManager.SetReminder(reminderTime, "", true);
                }
            }
        }

        /// <summary>
        /// Counts forward 0 to 6 days; for a Wednesday start and a Monday target, (1 - 3 + 7) % 7 =
        /// 5 days, giving the next Monday, and a matching weekday returns start unchanged.
        /// </summary>
        public DateTime GetNextWeekday(DateTime start, DayOfWeek day)
        {
            int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }

        public override void RemoveOfflineReminders()
        {
            WorkhoursReminderManager.RemoveAllReminders(true);
        }
        #endregion

    }

}
