/*
 * Spaces the cells of an evenly spanned grid so that every gap between cells, and optionally the
 * outer edges, is itemOffset wide. Each cell's column is its layout position modulo spanCount.
 * Left and right insets are split between neighbouring cells so all cells keep equal widths.
 */
using global::Android.Graphics;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android.Adapters.Recycler
{
    public class GalleryItemDecoration : RecyclerView.ItemDecoration
    {
        readonly int itemOffset;
        readonly int spanCount;
        readonly bool includeEdge;

        /// <summary>
        /// spanCount must be positive and match the layout's column count, with every item taking
        /// exactly one column.
        /// </summary>
        public GalleryItemDecoration(int itemOffset, int spanCount, bool includeEdge = true)
        {
            this.itemOffset = itemOffset;
            this.spanCount = spanCount;
            this.includeEdge = includeEdge;
        }

        public override void GetItemOffsets(Rect outRect, global::Android.Views.View view, RecyclerView parent, RecyclerView.State state)
        {
            // The base call sets all four insets to zero, which the no-edge branch relies on for
            // Bottom.
            base.GetItemOffsets(outRect, view, parent, state);
            var position = parent.GetChildLayoutPosition(view);
            if (position >= 0)
            {
                var column = position % spanCount;

                if (includeEdge)
                {
                    // Offset 12 with 3 columns: columns 0, 1, 2 get left 12, 8, 4 and right 4, 8,
                    // 12, so each inner gap is 4 + 8 = 12 and both outer edges are 12.
                    outRect.Left = itemOffset - column * itemOffset / spanCount;
                    outRect.Right = (column + 1) * itemOffset / spanCount;

                    // Only the first row gets top spacing; bottom spacing on every row keeps rows
                    // itemOffset apart.
                    if (position < spanCount)
                    {
                        outRect.Top = itemOffset;
                    }
                    outRect.Bottom = itemOffset;
                }
                else
                {
                    // Same example without edges: left 0, 4, 8 and right 8, 4, 0, so inner gaps
                    // stay 12 and the outer edges are 0. Integer division rounds a share down when
                    // the offset isn't divisible by the span count.
                    outRect.Left = column * itemOffset / spanCount;
                    outRect.Right = itemOffset - (column + 1) * itemOffset / spanCount;
                    // Every row but the first gets top spacing, which becomes the gap between
                    // rows.
                    if (position >= spanCount)
                    {
                        outRect.Top = itemOffset;
                    }
                }
            }
            else
            {
                // A view with no layout position, such as one being removed, gets no spacing.
                outRect.Left = 0;
                outRect.Right = 0;
                outRect.Top = 0;
                outRect.Bottom = 0;
            }
        }
    }
}
