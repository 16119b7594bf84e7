/*
 * Linear layout that can flash a border as a validation alarm. Alarm turns on border drawing and
 * animates the stroke color from white to red over 500 ms. Each frame recolors the paint and
 * invalidates, and OnDraw strokes the canvas clip bounds while isAlarm is set. When the forward
 * run ends, a callback posted 5000 ms later animates red back to white, and the end of that run
 * clears isAlarm.
 */
using System;
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

namespace MidaTo.Android.Controls
{
	public class MidaToCommodityLinerLayout : LinearLayout, IValidationField
	{
		private Paint validationBorderPaint;
		private ValueAnimator animator;
		private bool isReverse;
		private  bool isAlarm;
		private const int ALARM_BORDER_WIDTH = 2;
		private const int ALARM_ANIMATION_TIME = 500;
		private const int ALARM_WAITING_TIME = 5000;

		private const string LABEL_COLUMN_VIEW_TAG = "LabelColumnView";

		public MidaToCommodityLinerLayout(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Unlike the other constructors, this one does not call Initialize.
		/// </summary>
		public MidaToCommodityLinerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public MidaToCommodityLinerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToCommodityLinerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// show is false only on the return leg, where the colors run red to white.
		/// </summary>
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

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (isAlarm)
			{
				var rect = canvas.ClipBounds;
				canvas.DrawRect(rect, validationBorderPaint);
			}
		}

		/// <summary>
		/// The delayed callback sets isReverse before calling Alarm(false), so the end of that
		/// second run takes the else branch and stops the border.
		/// </summary>
		protected void Animator_AnimationEnd(object sender, EventArgs e)
		{
			if (!isReverse)
			{
				PostDelayed(() =>
				{
					isReverse = true;
					Alarm(false);
				}, ALARM_WAITING_TIME);
			
			}
			else
			{
				this.isAlarm = false;
			}

			// Reset on every end so the next Alarm call starts as a forward run.
			isReverse = false;
			
		}

		protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
			// AnimatedValue is the int color that ArgbEvaluator interpolates between the two
			// endpoints.
			validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
			Invalidate();
		}

		protected void Initialize()
		{
			validationBorderPaint = new Paint();
			validationBorderPaint.Color = Color.White;
			// The 2 dp border width is converted to pixels once here.
			validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
			validationBorderPaint.SetStyle(Paint.Style.Stroke);

			animator = new ValueAnimator();
			animator.SetDuration(ALARM_ANIMATION_TIME);

			animator.SetEvaluator(new ArgbEvaluator());
			animator.Update += Animator_Update;
			animator.AnimationEnd += Animator_AnimationEnd;
			// Layout containers skip OnDraw by default, so drawing must be enabled for the border
			// to appear.
			SetWillNotDraw(false);
		}
	}
}
