// Stand-in for AndroidX CoordinatorLayout (Xamarin.AndroidX.CoordinatorLayout binding):
// androidx.coordinatorlayout.widget.CoordinatorLayout, a layout that holds its children; its
// behaviours (scrolling, app bars) are not rebuilt.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.CoordinatorLayout.Widget
{
    /// <summary>
    /// A layout that coordinates the motion of its children.
    /// </summary>
    [Register("androidx/coordinatorlayout/widget/CoordinatorLayout", DoNotGenerateAcw = true)]
    public partial class CoordinatorLayout : ViewGroup
    {
        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public CoordinatorLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Lays out the children; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
