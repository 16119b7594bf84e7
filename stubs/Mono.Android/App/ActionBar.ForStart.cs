// Stand-in for the Android platform (Xamarin.Android binding): android.app.ActionBar and its
// LayoutParams, which the app uses as plain width/height layout parameters.
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// The bar at the top of an activity; the device draws none.
    /// </summary>
    public abstract partial class ActionBar : Java.Lang.Object
    {
        /// <summary>
        /// Layout parameters of a custom view in the bar.
        /// </summary>
        public partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// Parameters of the given width and height.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }
}
