/*
 * Integer ids of widget data sources declared as const, so their values are copied into the code
 * that uses them, and changing one means rebuilding every caller that uses it.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public static class WidgetDataId
	{
		/// <summary>
		/// The regular ids run consecutively from 101 to 117 with no gaps.
		/// </summary>
		public const int MyRegisteredHours = 101;
		public const int HoursAttestation = 102;
		public const int MyWagesSummary = 103;
		public const int MyWagesSummaryAdmin = 104;
		public const int SubmittedForms = 105;
		public const int MySubmittedForms = 106;
		public const int TransportedByMeToday = 107;
		public const int TransportedByMeThisWeek = 108;
		public const int Machines = 109;
		public const int Tools = 110;
        public const int WorkHourPerProjectSummary = 111;
        public const int WorkHourPerProjectSummaryAdmin = 112;
        public const int Orders = 113;
        public const int ProcessedUnprocessedForms = 114;
        public const int MyShortCuts = 115;
        public const int NewsFromMidaTo = 116;
        public const int NewsFromCompany = 117;
        /// <summary>
        /// These two share their numbers with TabletWidgetType.OfflineMode and EmptyWidget.
        /// </summary>
        public const int OfflineData = 100500;
        public const int EmptyDataId = 100501;
    }
}
