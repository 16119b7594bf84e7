/*
 * Horizontal scroll direction for dynamic fields, where None is 0, Left is 1 and Right is 2.
 */
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Localization;
using global::Android.Util;
using global::Android.Content;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    enum ScrollDirection
    {
        None = 0,
        Left = 1,
        Right = 2
    }
}
