/*
 * Callback type raised with the view for which a scroll is requested.
 */
using global::Android.Content;
using global::Android.Util;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Controls.Controllers
{
    public delegate void OnViewScrollRequested(global::Android.Views.View view);
}
