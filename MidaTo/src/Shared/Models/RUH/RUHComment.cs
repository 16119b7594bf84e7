/*
 * Holds one comment on a report, with its submitter, time stamp, new flag and message text, as a
 * bindable object for a view.
 */
using System;

namespace MidaTo.Shared.Models.RUH
{
    public class RUHComment : BindableBase
    {
        private long id;
        private string submitterName;
        private string submitterIcon;
        private DateTime timeStamp;
        private bool isNew;
        private long reportId;
        private string submitterId;
        private string message;

        /// <summary>
        /// Id and TimeStamp assign their fields directly without SetProperty, so a bound view is
        /// not told when they change. SubmitterName, IsNew and Message do raise notifications.
        /// </summary>
        public long Id
        {
            get => id;
            set => id = value;
        }

        public string SubmitterName
        {
            get => submitterName;
            set => SetProperty(ref submitterName, value, nameof(SubmitterName));
        }

        public DateTime TimeStamp
        {
            get => timeStamp;
            set => timeStamp = value;
        }

        public bool IsNew
        {
            get => isNew;
            set => SetProperty(ref isNew, value, nameof(IsNew));
        }

        public string Message
        {
            get => message;
            set => SetProperty(ref message, value, nameof(Message));
        }

        public long ReportId { get; set; }

        public string SubmitterId { get; set; }

        public string SubmitterIcon { get; set; }
    }
}
