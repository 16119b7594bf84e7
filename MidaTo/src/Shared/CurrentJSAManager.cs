/*
 * Callback type that receives the old and the new SJAPhase when the phase changes.
 */
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared
{
    public delegate void OnSJAPhaseChanged(SJAPhase oldState, SJAPhase newState);
}
