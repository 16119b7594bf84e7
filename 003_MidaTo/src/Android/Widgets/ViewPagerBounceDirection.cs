using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android.Widgets
{
    /// <summary>
    /// Axis along which the bounce effect applies.
    /// </summary>
    public enum ViewPagerBounceDirection
    {
        Horizontal,
        Vertical
    }
}
