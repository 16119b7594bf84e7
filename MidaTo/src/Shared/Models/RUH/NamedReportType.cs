/*
 * Pairs a ReportType with a display name taken from the shared string service. The name is looked
 * up again on every read of Name.
 */
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.RUH
{
    public class NamedReportType : BaseINamed
    {
        private ReportType reportType = ReportType.None;

        /// <summary>
        /// None maps to the All text and QD to the QD text. Every other ReportType value falls back
        /// to the RUE text.
        /// </summary>
        public override string Name
        {
            get
            {
                if (reportType == ReportType.None)
                {
                    return ViewModelBase.StringService.All;
                }

                if (reportType == ReportType.QD)
                {
                    return ViewModelBase.StringService.QD;
                }

                return ViewModelBase.StringService.RUE;
            }
        }

        public ReportType ReportType
        {
            get =>
                reportType;
            set => 
                reportType = value;
        }
    }
}
