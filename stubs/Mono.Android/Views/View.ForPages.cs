// Stand-in for the Android platform (Xamarin.Android binding): android.view.View, its scroll bar size.
namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// The thickness of the view's scroll bars, in pixels.
        /// </summary>
        public virtual int ScrollBarSize { get; set; }
    }
}
