/*
 * Base for platform work-hour reminders: subclasses implement setting, updating and removing timed
 * reminders and offline reminders.
 */
using MidaTo.Shared.Helpers;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Shared.Services
{
    public abstract class WorkhoursReminderBase
    {
        /// <summary>
        /// Rebuilt on each read from the current Settings user id; the result is whatever
        /// UrlHelper.ProcessUrl leaves in the initially empty string.
        /// </summary>
        public string ApiUrl
        {
            get
            {
                string userId = Settings.Instance.UserId;
                string apiUrl = string.Empty;

                UrlHelper.ProcessUrl(ref apiUrl, $"/WorkHourReminder?userId={userId}");

                return apiUrl;
            }

        }

        public WorkhoursReminderBase()
        {
            Init();
        }

        protected virtual void Init() { }

        public abstract void SetReminder(DateTime time);

        public abstract void UpdateReminder(DateTime time);

        public abstract void RemoveReminder(DateTime time);

        public abstract void RemoveAllReminders();

        public abstract void SetOfflineReminder();

        public abstract void RemoveOfflineReminders();
    }
}
