// Stand-in for the Android platform (Xamarin.Android binding): android.view.View, its scroll bar size.
using Android.Content.Res;

namespace Android.Views
{
    public partial class View
    {
        int? scrollBarSize;

        /// <summary>
        /// The thickness of the view's scroll bars, in pixels: 4dp unless set.
        /// </summary>
        public virtual int ScrollBarSize
        {
            get { return scrollBarSize ?? (int)(4 * Resources.System.DisplayMetrics.Density); }
            set { scrollBarSize = value; }
        }
    }
}
