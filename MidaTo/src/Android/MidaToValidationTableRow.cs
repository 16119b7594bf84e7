/*
 * A TableRow that flashes a border around itself to mark a row that failed validation. Alarm runs
 * a 500 ms white-to-red color animation, the end handler posts a red-to-white run 5 seconds later,
 * and when that run ends isAlarm is cleared so OnDraw stops drawing the border. isReverse is the
 * only marker telling the end handler whether the forward or the return run finished.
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
    public class MidaToValidationTableRow : TableRow, IValidationField
    {
        private Paint validationBorderPaint;
        private ValueAnimator animator;
        private bool isReverse;
        private bool isAlarm;

        public MidaToValidationTableRow(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToValidationTableRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToValidationTableRow(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
        }


        protected void Initialize()
        {
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(2);
            validationBorderPaint.SetStyle(Paint.Style.Stroke);
            // Without this the row's OnDraw is skipped and the border never appears; placing it
            // after the paint setup makes no difference.
            SetWillNotDraw(false);

            animator = new ValueAnimator();
            animator.SetDuration(500);
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

        }

        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            // The return run is only started from the posted callback, which sets isReverse first
            // so the next end event clears isAlarm instead of posting again.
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
            // Reset on every end so a later Alarm() is handled as a fresh forward run.
            isReverse = false;
        }

        protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // The animated value is an ARGB int from ArgbEvaluator; each update recolors the paint
            // and schedules a redraw.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
            this.Invalidate();
        }

        public void Alarm(bool show = true)
        {
            isAlarm = true;
            if (show)
            {
                animator.SetIntValues(new[] { (int)Color.White, (int)Color.Red });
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
                var rect = canvas.ClipBounds;
                canvas.DrawRect(rect, validationBorderPaint);
            }
        }
    }
}
