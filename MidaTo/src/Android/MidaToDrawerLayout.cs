/*
 * Holds the app's navigation drawer. Its measure pass sizes content children to exactly the
 * layout's size minus their margins, and sizes drawer children from their own layout width and
 * height. It throws when the layout is not measured exactly or when a child is neither content nor
 * a drawer. It can also hold one deferred action, which runs once the drawer settles to idle with
 * both edges closed, or right away through RunAction.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Util;
using XamSvg;
using Com.Wootric.Androidsdk.Objects;
using Org.Json;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;

namespace MidaTo.Android
{
	public class MidaToDrawerLayout : DrawerLayout
	{
		private const int MIN_DRAWER_MARGIN = 0;
		/// <summary>
		/// One pending action at most. RunWhenIdle overwrites it, and running it clears it.
		/// </summary>
		private Action action;

		public MidaToDrawerLayout(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToDrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToDrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToDrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// All four constructors call this, so the state listener is attached however the view is
		/// created, including from XML and the JNI handle.
		/// </summary>
		protected void Initialize()
		{
			DrawerStateChanged += new System.EventHandler<DrawerLayout.DrawerStateChangedEventArgs>(MidaToDrawerLayout_DrawerStateChanged);
		}

		override protected void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
			var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
			var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
			var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

			// Both dimensions must be EXACTLY, as with match_parent or a fixed size. wrap_content
			// makes this throw.
			if (widthMode != global::Android.Views.MeasureSpecMode.Exactly || heightMode != global::Android.Views.MeasureSpecMode.Exactly)
			{
				throw new Java.Lang.IllegalArgumentException("DrawerLayout must be measured with MeasureSpec.EXACTLY.");
			}

			SetMeasuredDimension(widthSize, heightSize);

			var foundDrawers = 0;
			var childCount = ChildCount;
			for (var i = 0; i < childCount; i++)
			{
				var child = GetChildAt(i);

				// Gone children take no part in measuring.
				if (child.Visibility == global::Android.Views.ViewStates.Gone)
				{
					continue;
				}

				// Each child must carry DrawerLayout.LayoutParams, or this cast throws.
				var lp = (DrawerLayout.LayoutParams)child.LayoutParameters;
				if (IsContentView(child))
				{
					// For example, a 1080px-wide layout with 16px left and right margins measures
					// its content at exactly 1048px.
					var contentWidthSpec = MeasureSpec.MakeMeasureSpec(widthSize - lp.LeftMargin - lp.RightMargin, global::Android.Views.MeasureSpecMode.Exactly);
					var contentHeightSpec = MeasureSpec.MakeMeasureSpec(heightSize - lp.TopMargin - lp.BottomMargin, global::Android.Views.MeasureSpecMode.Exactly);
					child.Measure(contentWidthSpec, contentHeightSpec);
				}
				else if (IsDrawerView(child))
				{
					// Only the horizontal bits of the absolute gravity are kept, the same bits
					// that IsDrawerView tests.
					var childGravity = GetDrawerViewGravity(child) & (int)global::Android.Views.GravityFlags.HorizontalGravityMask;
					if ((foundDrawers & childGravity) != 0)
					{
						throw new Java.Lang.IllegalStateException("Child drawer has absolute gravity " + GravityToString(childGravity) + " but this " + "already has a drawer view along that edge");
					}
					var drawerWidthSpec = ViewGroup.GetChildMeasureSpec(widthMeasureSpec, lp.LeftMargin + lp.RightMargin, lp.Width);
					var drawerHeightSpec = ViewGroup.GetChildMeasureSpec(heightMeasureSpec, lp.TopMargin + lp.BottomMargin, lp.Height);
					child.Measure(drawerWidthSpec, drawerHeightSpec);
				}
				else {
					throw new Java.Lang.IllegalStateException("Child " + child + " at index " + i + " does not have a valid layout_gravity - must be Gravity.LEFT, " + "Gravity.RIGHT or Gravity.NO_GRAVITY");
				}
			}
		}

		private bool IsContentView(View child)
		{
			LayoutParams lp = (LayoutParams)child.LayoutParameters;
			// A child with no gravity at all counts as the content view.
			return lp.Gravity == 0;
		}

		private bool IsDrawerView(View child)
		{
			// The gravity is resolved to absolute left or right before testing, so the relative
			// start and end values also mark a drawer.
			var gravity = Gravity.GetAbsoluteGravity((GravityFlags)((LayoutParams)child.LayoutParameters).Gravity, GravityFlags.RelativeLayoutDirection);
			var absGravity = (int)gravity & (int)GravityFlags.HorizontalGravityMask;
			return absGravity != 0;

		}

		private int GetDrawerViewGravity(View drawerView)
		{
			var gravity = (int)Gravity.GetAbsoluteGravity((GravityFlags)((LayoutParams)drawerView.LayoutParameters).Gravity, (GravityFlags)((LayoutParams)drawerView.LayoutParameters).Gravity);
			return gravity;
		}

		static string GravityToString(int gravity)
		{
			// Android's Gravity values are LEFT = 3 and RIGHT = 5, and both include the bit for
			// centered horizontally. Anything else is printed as hex.
			if ((gravity & 3) == 3)
			{
				return "LEFT";
			}
			if ((gravity & 5) == 5)
			{
				return "RIGHT";
			}
			return Java.Lang.Integer.ToHexString(gravity);
		}

		protected void MidaToDrawerLayout_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
		{
			// The action waits until dragging and settling have stopped and both drawers are
			// closed. Closing the drawer and then reaching idle fires it exactly once.
			if (action != null && e.NewState == DrawerLayout.StateIdle && !IsDrawerOpen(GravityCompat.Start) && !IsDrawerOpen(GravityCompat.End))
			{
				action();
				action = null;
			}
		}

		public void RunWhenIdle(Action action)
		{
			this.action = action;
		}

		/// <summary>
		/// Runs and clears the pending action without waiting for the drawer. Any later idle state
		/// then finds nothing to run.
		/// </summary>
		public void RunAction()
		{
			if (action != null)
			{
				action();
				action = null;
			}
		}
	}
}
