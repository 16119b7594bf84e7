// Stand-in for the Android platform (Xamarin.Android binding): android.view.SurfaceView and its
// ISurfaceHolder. Nothing is drawn on this device: the surface is a plain view.
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// The holder of a drawing surface.
    /// </summary>
    public partial interface ISurfaceHolder : IJavaObject
    {
    }

    /// <summary>
    /// A view that gives a drawing surface (camera previews, video).
    /// </summary>
    [Register("android/view/SurfaceView", DoNotGenerateAcw = true)]
    public partial class SurfaceView : View
    {
        /// <summary>
        /// Creates the view.
        /// </summary>
        public SurfaceView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public SurfaceView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// The holder of the view's surface.
        /// </summary>
        public ISurfaceHolder Holder => null;
    }
}
