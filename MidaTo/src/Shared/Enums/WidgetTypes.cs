/*
 * Codes for widget types, with mobile widgets using 1 to 3 and tablet widgets using 101 to 114.
 * Because each number is given explicitly, reordering the members leaves the codes unchanged, but
 * editing a number changes what an existing code maps to.
 */
namespace MidaTo.Shared.Enums
{
    public enum WidgetTypes
    {
        MobileWorkHours = 1,
        MobileFormsAndImages = 2,
        MobileTools = 3,
        TabletMyRegisteredWorkHours = 101,
        TabletAttestedUnattestedWorkHoursForTheLast30Days = 102,
        TabletWageSummaryForCurrentMonth = 103,
        TabletWageSummaryForCurrentMonthForAdmin = 104,
        TabletSubmittedForms = 105,
        TabletMySubmittedForms = 106,
        TabletTransportatedByMeToday = 107,
        TabletTransportatedByMeThisWeek = 108,
        TabletMachines = 109,
        TabletTools = 110,
        TabletWorkhourSummaryPerProject = 111,
        TabletWorkhourSummaryPerProjectAdmin = 112,
        TabletOrders = 113,
        TabletFormsProcessedNotProcessed = 114
    }
}
