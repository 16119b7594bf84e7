/*
 * Signature request display states, implicitly numbered 0 to 3.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public enum SJARequestSignaturesState
    {
        ShowAddSignature,
        ShowNotRequested,
        ShowRequested,
        HideAll
    }
}
