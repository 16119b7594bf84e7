/*
 * Adds a touch hook to a view that focuses a MidaToWidgetBase on each touch down and selects it on
 * long press, using a GestureDetector that receives every touch event.
 */
using System;
using global::Android.Gestures;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android.Widgets
{
	static class WidgetHelper
	{
		internal static void AddSelectListener(this View view, MidaToWidgetBase widget)
		{
			GestureDetector gd = new GestureDetector(new LongPressListener(widget));
			view.Touch += (sender, args) =>
			{
				if (args.Event.Action == MotionEventActions.Down)
				{
					widget.FocusWidget();
				}
				gd.OnTouchEvent(args.Event);
				// Leaves the event unconsumed so the view's own touch handling, such as clicks and
				// scrolling, still runs.
				args.Handled = false;
			};
		}

		class LongPressListener : GestureDetector.SimpleOnGestureListener
		{
			MidaToWidgetBase widget;

			public LongPressListener(MidaToWidgetBase widget)
			{
				this.widget = widget;
			}

			public override bool OnDown(MotionEvent e)
			{
				return base.OnDown(e);
			}

			public override bool OnSingleTapUp(MotionEvent e)
			{
				return true;
			}

			public override void OnLongPress(MotionEvent e)
			{
				widget.SelectWidget();
				base.OnLongPress(e);
			}
		}
	}
}
