/*
 * Delegate for an asynchronous refresh that completes with a BaseResult.
 */
using System.Threading.Tasks;

using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public delegate Task<BaseResult> RefreshCallback();
}
