// Stand-in for the Android platform (Xamarin.Android binding): android.app.ActionBar and its
// layout parameters.
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// The window's action bar.
    /// </summary>
    public abstract partial class ActionBar : Java.Lang.Object
    {
        /// <summary>
        /// Layout parameters of a custom view in the action bar.
        /// </summary>
        public partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// Layout parameters of the given width and height.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }
}
