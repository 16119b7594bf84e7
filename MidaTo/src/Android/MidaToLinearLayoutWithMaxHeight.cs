/*
 * A linear layout whose measured height is capped at MaxHeight, in the pixel units of the measure
 * spec.
 */
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

using System;

namespace MidaTo.Android
{
    public class MidaToLinearLayoutWithMaxHeight : LinearLayout
	{
		public int MaxHeight { get; set; }

		public MidaToLinearLayoutWithMaxHeight(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToLinearLayoutWithMaxHeight(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToLinearLayoutWithMaxHeight(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToLinearLayoutWithMaxHeight(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Example: the parent offers 800 px with MaxHeight 500, so the layout measures with
			// AtMost 500 and LayoutParameters.Height becomes 500. A size of 0 leaves the spec
			// unchanged; with MaxHeight left at its default of 0, any positive size becomes 0.
			int height = MeasureSpec.GetSize(heightMeasureSpec);
			if (height > 0)
			{
				if (height > MaxHeight)
				{
					height = MaxHeight;
				}
				heightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost);
				if (LayoutParameters != null)
				{
					LayoutParameters.Height = height;
				}
			}
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
	}
}
