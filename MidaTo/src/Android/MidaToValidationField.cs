/*
 * A LinearLayout that flashes a border around its bounds to flag a validation problem. Alarm
 * animates the border color from white to red over 500 ms; when that leg ends, the end handler
 * posts a red-to-white leg 5 seconds later, and once that leg ends the border is no longer drawn.
 * isAlarm decides whether OnDraw paints the border, and isReverse tells the end handler which leg
 * just finished.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using System;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToValidationField :LinearLayout, IValidationField
    {
        private Paint validationBorderPaint;
        private ValueAnimator animator;
        private bool isReverse;
        private bool isAlarm;

        public MidaToValidationField(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToValidationField(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToValidationField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
        }


        protected void Initialize()
        {
            // Layouts skip OnDraw by default; clearing this flag lets the border be painted.
            this.SetWillNotDraw(false);
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(2);
            validationBorderPaint.SetStyle(Paint.Style.Stroke);

            animator = new ValueAnimator();
            animator.SetDuration(500);
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

        }

        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            // isReverse is set inside the delayed callback just before Alarm(false), so the next
            // end event counts as the return leg; a new Alarm() during the 5 s wait does not
            // cancel that posted callback.
            if (!isReverse)
            {
                PostDelayed(() =>
                {
                    isReverse = true;
                    this.Alarm(false);
                }, 5000);
            }
            else
            {
                isAlarm = false;
            }
            // Cleared after every end so the next Alarm() starts as a forward leg.
            isReverse = false;
        }

        protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // ArgbEvaluator yields packed ARGB ints, turned back into a Color; Invalidate repaints
            // the border on each frame.
            validationBorderPaint.Color = new Color((int) e.Animation.AnimatedValue);
            this.Invalidate();
        }

        public void Alarm(bool show = true)
        {
            isAlarm = true;
            if (show)
            {
                animator.SetIntValues(new [] {(int) Color.White, (int) Color.Red});
            }
            else
            {
                animator.SetIntValues(new[] { (int)Color.Red, (int)Color.White });
            }
            animator.Start();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (isAlarm)
            {
                // ClipBounds is the drawable area in canvas coordinates, so the stroke traces the
                // view's edges.
                var rect = canvas.ClipBounds;
                canvas.DrawRect(rect, validationBorderPaint);
            }
        }
    }
}
