using Android.Views;
using Android.Widget;
using MidaTo.Shared.Localization;
using Android.Util;
using Android.Content;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    /// <summary>
    /// Internal to this namespace; a separate public ScrollDirection exists in the shared project
    /// with different values.
    /// </summary>
    enum ScrollDirection
    {
        None = 0,
        Left = 1,
        Right = 2
    }
}
