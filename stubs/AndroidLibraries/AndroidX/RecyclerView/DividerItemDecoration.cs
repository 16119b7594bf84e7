// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView binding):
// androidx.recyclerview.widget.DividerItemDecoration; nothing is drawn here.
using Android.Content;
using Android.Runtime;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// A decoration that draws a divider between the rows.
    /// </summary>
    [Register("androidx/recyclerview/widget/DividerItemDecoration", DoNotGenerateAcw = true)]
    public partial class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Creates a divider for rows laid out with <paramref name="orientation"/>.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation)
        {
        }
    }
}
