/*
 * A linear layout that can flash a validation border. Alarm fades a 2 dp border from white to red
 * over 500 ms, holds it for 5 s, then fades it back to white and stops drawing it. The animator's
 * update handler recolours the paint and redraws, and its end handler chains the forward fade to
 * the delayed reverse fade. While disabled, the layout intercepts every touch, so its children
 * receive none.
 */
namespace MidaTo.Android
{
    using global::Android.Animation;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using System;

    public class MidaToLinearLayout : LinearLayout, IValidationField
    {
		Paint validationBorderPaint;
		ValueAnimator animator;

		const int ALARM_BORDER_WIDTH = 2;
		const int ALARM_ANIMATION_TIME = 500;
		const int ALARM_WAITING_TIME = 5000;

		bool isReverse;
		bool isAlarm;

		public MidaToLinearLayout(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToLinearLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
			// Layouts skip OnDraw by default; without this call the border would never be drawn.
			this.SetWillNotDraw(false);
			validationBorderPaint = new Paint();
			validationBorderPaint.Color = Color.White;
			validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
			validationBorderPaint.SetStyle(Paint.Style.Stroke);
			animator = new ValueAnimator();
			animator.SetDuration(ALARM_ANIMATION_TIME);
			animator.SetEvaluator(new ArgbEvaluator());
			animator.Update += Animator_Update;
			animator.AnimationEnd += Animator_AnimationEnd;
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return !Enabled || base.OnInterceptTouchEvent(ev);
		}

		protected void Animator_AnimationEnd(object sender, EventArgs e)
		{
			// Trace: Alarm() fades in with isReverse false, so this branch schedules the reverse
			// fade 5 s later and isReverse is reset below. The delayed callback sets isReverse
			// true before Alarm(false), so that fade's end takes the else branch and clears
			// isAlarm.
			if(!isReverse)
			{
				this.PostDelayed(() =>
				{
					isReverse = true;
					Alarm(false);
				}, ALARM_WAITING_TIME);
			}
			else
			{
				isAlarm = false;
			}
			isReverse = false;
		}
		protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
			validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
			this.Invalidate();
		}

		public void Alarm(bool show = true)
		{
			isAlarm = true;
			if ((show))
			{
				animator.SetIntValues((int)Color.White, (int)Color.Red);
			}
			else
			{
				animator.SetIntValues((int)Color.Red, (int)Color.White);
			}
			animator.Start();
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (isAlarm)
			{
				Rect rect = canvas.ClipBounds;

				canvas.DrawRect(rect, validationBorderPaint);
			}
		}
	}
}
