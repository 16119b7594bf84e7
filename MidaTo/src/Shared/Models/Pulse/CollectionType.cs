/*
 * Collection kinds numbered 1 to 37, with no zero member. Values 20 and 21 are skipped, so the
 * deviation collections sit at 22 to 24.
 */
namespace MidaTo.Shared.Models.Pulse
{
	public enum CollectionType
	{
		Projects = 1,
        SubProjects = 2,
        Allowances = 3,
        WorkDescriptions = 4,
        Wages = 5,
        Additions = 6,
        UnitAdditions = 7,
        Machines = 8,
        Departments = 9,
        Customers = 10,
        Permissions = 11,
        Areas = 12,
        GoodsCategories = 13,
        Goods = 14,
        TransportationLocations = 15,
        MachineCategories = 16,
        FaultyMachines = 17,
        ToolsLocations = 18,
        ToolsCategories = 19,
        /// <summary>
        /// These three use the same numbers, 22 to 24, as DeviationReason, DeviationRelation and
        /// DeviationSeverity in RegistrationItemTypeDescriptor.
        /// </summary>
        DeviationsReasons = 22,
        DeviationsRelations = 23,
        DeviationsSeverities = 24,
        /// <summary>
        /// The Forms-prefixed and temp-form collections run from 25 to 31.
        /// </summary>
        FormsDefinition = 25,
        FormsProjectCategories = 26,
        FormsMachineCategories = 27,
        FormsProjects = 28,
        WorkPlans = 29,
        ProjectsWithTempForms = 30,
        MachinesWithTempForms = 31,
        WorkhourTypes = 32,
        WorkDescriptionCategories = 33,
        DaytimeItems = 34,
        GoodsFlows = 35,
        GoodsLocations = 36,
        GoodsUnits = 37
	}
}
