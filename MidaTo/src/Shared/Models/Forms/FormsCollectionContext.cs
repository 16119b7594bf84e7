/*
 * Forms collection contexts numbered 0 to 14, with None at -1, so the default value 0 is
 * FilterProject, not None.
 */
namespace MidaTo.Shared.Models.Forms
{
	public enum FormsCollectionContext
	{
		None = -1,
		FilterProject = 0,
		FilterMachineCategory = 1,
		FilterMachine = 2,
		FilterCategory = 3,
        Projects = 4,
        SubProjects = 5,
        Machines = 6,
        ControlProjects = 7,
        ControlSubProjects = 8,
        ControlMachines = 9,
        ControlMachinesCategories = 10,
        MachineCategories = 11,
        UserPermissions = 12,
        FilterSubProject = 13,
        TempFilterCategory = 14,

	}
}
