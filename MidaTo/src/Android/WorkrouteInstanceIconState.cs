/*
 * Icon states of a work route instance: not completed, completed but not done, and completed and
 * done.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public enum WorkrouteInstanceIconState
    {
        Uncompleted,
        CompletedNotDone,
        CompletedDone
    }
}
