/*
 * Frame layout that raises SingleTap on a confirmed single tap, can take every touch from its
 * children when IsIntercept is set, and can flash a border. Alarm fades the border stroke from
 * white to red over 500 ms; when that run ends, a fade back to white is posted 5 s later, and when
 * the reverse run ends isAlarm is cleared so OnDraw stops painting the border. The isReverse flag
 * tells the end handler which of the two runs has just finished.
 */
using System;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class MidaToFrameLayout : FrameLayout
	{
		public event EventHandler SingleTap;

		private bool isIntercept;
		public bool IsIntercept
		{
			get
			{
				return isIntercept;
			}
			set
			{
				isIntercept = value;
			}
		}

		public MidaToFrameLayout(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// This constructor also runs Initialize, so the paint, the animator and the gesture detector
		/// are created.
		/// </summary>
		public MidaToFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToFrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
			// ViewGroups skip OnDraw by default; without this the border is never drawn.
			SetWillNotDraw(false);

			validationBorderPaint = new Paint();
			validationBorderPaint.Color = Color.White;
			validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
			validationBorderPaint.SetStyle(Paint.Style.Stroke);

			animator = new ValueAnimator();
			animator.SetDuration(ALARM_ANIMATION_TIME);
			animator.SetEvaluator(new ArgbEvaluator());
			animator.Update += Animator_Update;
			animator.AnimationEnd += Animator_AnimationEnd;

			// The listener keeps this layout and calls OnSingleTap on each confirmed tap.
			gestureDetector = new GestureDetector(Context, new TestGestureDetector(this));
		}

		/// <summary>
		/// Returning true keeps the layout receiving the rest of a gesture after its down event,
		/// which the detector needs before it can confirm a single tap.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			gestureDetector.OnTouchEvent(e);
			return true;
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			bool res = base.OnInterceptTouchEvent(ev);
			if (isIntercept)
			{
				return true;
			}
			else
			{
				return res;
			}
		}

		public virtual void OnSingleTap()
		{
			SingleTap?.Invoke(this, System.EventArgs.Empty);
		}

		// alarm
		private GestureDetector gestureDetector;
		private Paint validationBorderPaint;
		private ValueAnimator animator;
		private bool isReverse = false;
		private bool isAlarm = false;
		private const int ALARM_BORDER_WIDTH = 2;
		private const int ALARM_ANIMATION_TIME = 500;
		private const int ALARM_WAITING_TIME = 5000;

		protected void Animator_AnimationEnd(object sender, System.EventArgs e)
		{
			if (!isReverse)
			{
				// isReverse is set only inside the delayed action, so the assignment below clears
				// it at once and it turns true only when the reverse run starts.
				PostDelayed(() =>
				{
					isReverse = true;
					Alarm(false);
				}, ALARM_WAITING_TIME);
			}
			else isAlarm = false;
			isReverse = false;
		}

		protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
			// ArgbEvaluator yields a packed ARGB int, turned back into a Color for the stroke.
			validationBorderPaint.Color = new Color((System.Int32)(e.Animation.AnimatedValue));
			Invalidate();
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (isAlarm)
			{
				Rect r = canvas.ClipBounds;
				canvas.DrawRect(r, validationBorderPaint);
			}
		}

		public void Alarm(bool show = true)
		{
			isAlarm = true;
			if (show)
			{
				animator.SetIntValues((int)Color.White, (int)Color.Red);
			}
			else
			{
				animator.SetIntValues((int)Color.Red, (int)Color.White);
			}
			animator.Start();
		}
	}

	public class TestGestureDetector : GestureDetector.SimpleOnGestureListener
	{
		MidaToFrameLayout layout;
		public TestGestureDetector(MidaToFrameLayout layout)
		{
			this.layout = layout;
		}
		/// <summary>
		/// Fires only after the double-tap timeout passes with no second tap.
		/// </summary>
		public override bool OnSingleTapConfirmed(MotionEvent e)
		{
			if (layout != null)
			{
				layout.OnSingleTap();
			}
			return base.OnSingleTapConfirmed(e);
		}

		public override bool OnSingleTapUp(MotionEvent e)
		{
			return base.OnSingleTapUp(e);
		}
	}
}
