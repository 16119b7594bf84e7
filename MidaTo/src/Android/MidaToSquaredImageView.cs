/*
 * Square image view: ImageView first measures under the given specs, then the measured height is
 * replaced by the measured width, so the height spec never decides the final height.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Runtime;

namespace MidaTo.Android
{
	public class MidaToSquaredImageView : ImageView
	{
		public MidaToSquaredImageView(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToSquaredImageView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToSquaredImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToSquaredImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Empty, yet every constructor calls it, so setup added here runs for views built in code
		/// and views inflated from XML alike.
		/// </summary>
		protected void Initialize()
		{
		}

		/// <summary>
		/// Height follows the measured width, so a view 300 px wide is 300 px tall whatever the
		/// height spec.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Must follow base.OnMeasure, since MeasuredWidth holds the new width only after the
            // base has measured.
            SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
		}
	}
}
