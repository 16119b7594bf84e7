using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MidaTo.Shared.Models.Batches.ServerToMobile;

namespace MidaTo.Android
{
    /// <summary>
    /// Completion state shown by a work route icon.
    /// </summary>
    public enum WorkrouteInstanceIconState
    {
        Uncompleted,
        CompletedNotDone,
        CompletedDone
    }
}
