/*
 * Lock states, implicitly Edit 0 (the default), Locked 1, Signed 2.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public enum SJALockState
    {
        Edit,
        Locked,
        Signed
    }
}
