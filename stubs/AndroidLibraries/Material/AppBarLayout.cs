// Stand-in for Material Components (Xamarin.Google.Android.Material binding):
// com.google.android.material.appbar.AppBarLayout. It holds its children one under the other; it is
// never scrolled here, so its offset never changes from 0 (expanded) and no listener is called.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.AppBar
{
    /// <summary>
    /// A vertical layout for an app bar that collapses when the content scrolls.
    /// </summary>
    [Register("com/google/android/material/appbar/AppBarLayout", DoNotGenerateAcw = true)]
    public partial class AppBarLayout : LinearLayout
    {
        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public AppBarLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Told when the vertical offset of the app bar changes.
        /// </summary>
        [Register("com/google/android/material/appbar/AppBarLayout$OnOffsetChangedListener")]
        public partial interface IOnOffsetChangedListener : IJavaObject
        {
            /// <summary>
            /// Called with the new vertical offset; 0 is fully expanded.
            /// </summary>
            void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset);
        }

        /// <summary>
        /// Adds a listener told of offset changes.
        /// </summary>
        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener)
        {
        }

        /// <summary>
        /// Expands or collapses the app bar; it is always shown whole here, at offset 0.
        /// </summary>
        public void SetExpanded(bool expanded)
        {
        }
    }
}
