/*
 * Holds sync progress as the current item's position out of the total items.
 */
namespace MidaTo.Shared.ViewModels
{
    public class SyncProgressEvent
    {
        public int TotalItems;
        public int CurrentItem;
    }
}
