/*
 * Holds whether a sync is in progress, alongside a result object.
 */
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.ViewModels
{
    public class SyncStatusEvent
    {
        public bool InProgress;
        public BaseResult result;
    }
}
