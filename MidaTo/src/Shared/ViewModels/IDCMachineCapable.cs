/*
 * Adds an async lookup of the folder root id for a machine id.
 */
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public interface IDCMachineCapable : IDCCapable
    {
        Task<string> GetMachineRootIdAsync(int machineId);
    }
}
