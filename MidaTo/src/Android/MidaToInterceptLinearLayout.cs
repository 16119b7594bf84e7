/*
 * A LinearLayout that can block touch input to all of its children: while Enabled is false it
 * intercepts every touch, and otherwise it leaves interception to the base LinearLayout.
 */
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

using System;

namespace MidaTo.Android
{
    public class MidaToInterceptLinearLayout : LinearLayout
	{
		public MidaToInterceptLinearLayout(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// The runtime uses this handle constructor when it wraps a layout object that already
		/// exists on the Java side.
		/// </summary>
		public MidaToInterceptLinearLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToInterceptLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToInterceptLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
		}

		/// <summary>
		/// If Enabled turns false during a gesture, the next event is intercepted, and Android then
		/// sends the touched child a cancel event.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// When disabled, all touches are intercepted so the children receive no input.
			return !Enabled || base.OnInterceptTouchEvent(ev);
		}
	}
}
