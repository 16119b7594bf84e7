/*
 * Draws a solid-colour bar of a given pixel height below each RecyclerView row except the last,
 * spanning the parent's width inside its horizontal padding.
 */
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android
{
    public class SDDividerItemDecoration : RecyclerView.ItemDecoration
    {
        private Drawable divider;
        private int height;

        public SDDividerItemDecoration(global::System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SDDividerItemDecoration(Color color, int height)
        {
            this.height = height;
            divider = new ColorDrawable(color);
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {

                // Skipping the last child leaves no line after the final row on screen; each bar
                // starts under its child's bottom margin.
                if (i != childCount - 1)
                {
                    View child = parent.GetChildAt(i);

                    var _params = child.LayoutParameters.JavaCast<RecyclerView.LayoutParams>();

                    var top = child.Bottom + _params.BottomMargin;

                    var bottom = top + height;

                    divider.SetBounds(left, top, right, bottom);
                    divider.Draw(c);
                }
            }
        }
    }
}
