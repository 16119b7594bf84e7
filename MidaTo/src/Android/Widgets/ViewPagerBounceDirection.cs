/*
 * Axis along which a view pager bounces, either horizontal or vertical.
 */
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android.Widgets
{
    public enum ViewPagerBounceDirection
    {
        Horizontal,
        Vertical
    }
}
