// Stand-in for the Android platform (Xamarin.Android binding): View.ScrollBarSize.
namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// The width of vertical and height of horizontal scroll bars, in pixels.
        /// </summary>
        public int ScrollBarSize { get; set; }
    }
}
