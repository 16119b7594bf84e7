// Stand-in for AndroidX SwipeRefreshLayout (Xamarin.AndroidX.SwipeRefreshLayout binding):
// androidx.swiperefreshlayout.widget.SwipeRefreshLayout. It holds its child; Refreshing is kept and
// Refresh is raised only by a pull-down gesture, which this device has none of. Nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>
    /// A layout that refreshes its content when pulled down.
    /// </summary>
    [Register("androidx/swiperefreshlayout/widget/SwipeRefreshLayout", DoNotGenerateAcw = true)]
    public partial class SwipeRefreshLayout : ViewGroup
    {
        /// <summary>
        /// Creates the layout.
        /// </summary>
        public SwipeRefreshLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public SwipeRefreshLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the layout for a Java reference.
        /// </summary>
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised when the user pulls the content down to refresh it.
        /// </summary>
        public event EventHandler Refresh;

        /// <summary>
        /// Whether the refresh indicator shows.
        /// </summary>
        public bool Refreshing { get; set; }

        /// <summary>
        /// Sets where the refresh indicator starts and ends; nothing is drawn here.
        /// </summary>
        public void SetProgressViewOffset(bool scale, int start, int end)
        {
        }

        /// <summary>
        /// Whether the child can still scroll up, in which case a pull scrolls it instead of
        /// refreshing.
        /// </summary>
        public virtual bool CanChildScrollUp()
        {
            return false;
        }

        /// <summary>
        /// Lays out the child; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
