/*
 * Holds one message on a report: the report's Id, when it was written, who sent it, the text, and
 * the IsNew and IsMy flags.
 */
using System;

namespace MidaTo.Shared.Models.RUH
{
    public class RUHReportComment : BaseINamed
    {
        public int ReportId { get; set; }

        public DateTime TimeStamp { get; set; }

        public bool IsNew { get; set; }

        public bool IsMy { get; set; }

        public string SubmitterName { get; set; }

        public string SubmitterIcon { get; set; }

        public string SubmitterId { get; set; }

        public string Message { get; set; }
    }
}
