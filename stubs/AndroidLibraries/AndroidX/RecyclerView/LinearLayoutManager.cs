// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView binding): androidx.recyclerview.widget.LinearLayoutManager,
// GridLayoutManager and StaggeredGridLayoutManager. Every row is made and counts as visible here, so
// the first visible row is the first row and the last visible row the last one.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Places the rows in one line.
    /// </summary>
    [Register("androidx/recyclerview/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// Rows side by side.
        /// </summary>
        public const int Horizontal = 0;

        /// <summary>
        /// Rows one under the other.
        /// </summary>
        public const int Vertical = 1;

        /// <summary>
        /// Creates a vertical manager.
        /// </summary>
        public LinearLayoutManager(Context context)
            : this(context, Vertical, false)
        {
        }

        /// <summary>
        /// Creates a manager with <paramref name="orientation"/>.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        /// <summary>
        /// Creates the manager for a Java reference.
        /// </summary>
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Horizontal or Vertical.
        /// </summary>
        public int Orientation { get; set; }

        /// <summary>
        /// The adapter position of the first visible row, or NoPosition.
        /// </summary>
        public int FindFirstVisibleItemPosition()
        {
            return Recycler == null || Recycler.RowCount == 0 ? RecyclerView.NoPosition : 0;
        }

        /// <summary>
        /// The adapter position of the last visible row, or NoPosition.
        /// </summary>
        public int FindLastVisibleItemPosition()
        {
            return Recycler == null || Recycler.RowCount == 0 ? RecyclerView.NoPosition : Recycler.RowCount - 1;
        }

        /// <summary>
        /// Scrolls so that <paramref name="position"/> is <paramref name="offset"/> pixels from
        /// the start; every row is shown here, so nothing moves.
        /// </summary>
        public virtual void ScrollToPositionWithOffset(int position, int offset)
        {
        }
    }

    /// <summary>
    /// Places the rows in a grid.
    /// </summary>
    [Register("androidx/recyclerview/widget/GridLayoutManager", DoNotGenerateAcw = true)]
    public partial class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// Creates a vertical grid of <paramref name="spanCount"/> columns.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a grid of <paramref name="spanCount"/> spans with <paramref name="orientation"/>.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout)
            : base(context, orientation, reverseLayout)
        {
        }
    }

    /// <summary>
    /// Places the rows in a staggered grid.
    /// </summary>
    [Register("androidx/recyclerview/widget/StaggeredGridLayoutManager", DoNotGenerateAcw = true)]
    public partial class StaggeredGridLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// Rows side by side.
        /// </summary>
        public const int Horizontal = 0;

        /// <summary>
        /// Creates a grid of <paramref name="spanCount"/> spans with <paramref name="orientation"/>.
        /// </summary>
        public StaggeredGridLayoutManager(int spanCount, int orientation)
        {
        }
    }
}
