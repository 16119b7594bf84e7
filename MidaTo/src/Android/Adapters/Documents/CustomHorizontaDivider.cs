/*
 * Draws a vertical divider drawable over a RecyclerView between each pair of adjacent visible
 * children. Each divider spans only the middle half of the list's height.
 */
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared;

namespace MidaTo.Android.Adapters.Documents
{
	public class CustomHorizontaDivider : RecyclerView.ItemDecoration
	{
		private Drawable divider;

		public CustomHorizontaDivider(Drawable divider)
		{
			this.divider = divider;
		}

		public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
		{
			// The top and bottom are each inset by a quarter of the height. With a height of 400
			// and no padding, the divider runs from 100 to 300.
			int verticalSpacingTop = parent.PaddingTop + (parent.Height / 4);
			int verticalSpacingBottom = parent.Height - parent.PaddingBottom - (parent.Height / 4);

			int childCount = parent.ChildCount;
			// Stops at the second-to-last child, so no divider follows the last one.
			for (int i = 0; i <= childCount - 2; i++)
			{
				View child = parent.GetChildAt(i);
				RecyclerView.LayoutParams layoutParameters = (RecyclerView.LayoutParams)child.LayoutParameters;
				int left = child.Right + (layoutParameters.RightMargin / 2) - ValueConverterManager.DpToPx(1);
				int right = left + divider.IntrinsicWidth;
				divider.SetBounds(left, verticalSpacingTop, right, verticalSpacingBottom);
				divider.Draw(c);
			}
		}
	}
}
