/*
 * Collection contexts for the work hours models; None is -1 and Wages through DaytimeItems take 0
 * to 12 implicitly, then pinned values and blocks of hundreds follow, so a member's number comes
 * from the nearest explicit value above it.
 */
namespace MidaTo.Shared.Models.WorkHours
{
	public enum CollectionContext
	{
		None = -1,
		Wages,
		Departments,
		MachineCategories,
		WorkHourTypes,
		WorkDescriptions,
		Allowances,
        Machines,
		Projects,
		SubProjects,
		Areas,
        Customers,
		Permissions,
		DaytimeItems,
        /// <summary>
        /// Pinned out of order: Elements takes 13 and this 14, so WorkDone is 15 and
        /// CustomersActive, following it, becomes 16.
        /// </summary>
        WorkDescriptionCategories = 14,
        Elements = 13,
        WorkDone = 15,
        CustomersActive,

        /// <summary>
        /// From here the values are explicit and grouped by area in blocks starting at 100, 201,
        /// 301, 401, 501 and 600.
        /// </summary>
        FaultParts = 100,
        FaultCodes = 101,
        Statuses = 102,
		StatusProject = 103,

        DeviationReasons = 201,
        DeviationRelations = 202,
        DeviationSeverities = 203,
        DeviationProjects = 204,


        WeatherTypes = 301,
        WeatherLogProjects = 302,
        WeatherLogSubprojects = 303,

        PhotoBucketProjects = 401,
        PhotoBucketSubProjects = 402,

        FaultReportStatuses = 501,
        FaultReportSubmittedByUsers = 502,
        FaultReportRepairedByUsers = 503,
        FaultReportPeriods = 504,
        FaultReportBeingFixedBy = 505,

        RemarksCategories = 600,
        RemarksMachines = 601,
    }
}
