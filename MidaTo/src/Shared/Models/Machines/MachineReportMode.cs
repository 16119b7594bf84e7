/*
 * Machine report modes: Hours 0 is the default, and None is -1.
 */
namespace MidaTo.Shared.Models.Machines
{
    public enum MachineReportMode
    {
        None = -1,
        Hours = 0,
        Fuel = 1,
        Logs = 2
    }
}
