/*
 * Draws an on/off switch as a rounded background with a circular knob and handles its own touches.
 * OnLayout derives all geometry from the measured size and marks the view loaded; until then the
 * IsChecked setter only stores the value, and OnLayout applies it. Touches move the knob through
 * SlideTo: Down arms the drag, Move follows the finger and flips the state when the knob crosses
 * the middle, and Up snaps it to one end. ChangeState recolors the background for the current
 * state. CheckedChanged is raised only from touch handling, not from the IsChecked setter.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using Color = global::Android.Graphics.Color;

namespace MidaTo.Android
{
    public class MidaToSwitchButton : global::Android.Views.View, global::Android.Views.View.IOnTouchListener
    {
        #region Properties
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (isLoaded)
                {
                    ChangeState();
                    SlideTo(isChecked ? 100 : 0);

                    DrawingCacheEnabled = false;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Fields
        private Paint circlePaint;
        private PointF circlePosition;
        private float circleRadius;

        /// <summary>
        /// Knob position as a percentage of the width; a drag outside the view can produce values
        /// below 0 or above 100.
        /// </summary>
        private int percent;

        private Paint borderPaint;

        private RectF backgroundRect;
        private Paint backgroundPaint;
        private Paint backgroundClipPaint;
        private RectF backgroundBorderRect;
        private float backgroundCornerRadius;

        /// <summary>
        /// Set in OnLayout once circleRadius and the measured width exist; SlideTo needs both.
        /// </summary>
        private bool isLoaded;
        private Path clipPath;

        /// <summary>
        /// Read from the first attribute of the switch styleable and white when absent; the
        /// unchecked color is a fixed gray.
        /// </summary>
        Color checkedBackgroundColor;

        bool isPressed;
        #endregion

        #region Events
        public event EventHandler CheckedChanged;
        #endregion

        #region Constructors
        public MidaToSwitchButton(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToSwitchButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToSwitchButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToSwitchButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        #endregion

        #region Other methods
        protected virtual void Initialize()
        {
            SetLayerType(LayerType.Software, null);
            // The view is its own touch listener, so every touch reaches OnTouch.
            SetOnTouchListener(this);

            backgroundPaint = new Paint();
            backgroundPaint.Color = Color.Rgb(207, 207, 207);
            backgroundPaint.SetStyle(Paint.Style.Fill);
            backgroundPaint.AntiAlias = true;

            backgroundClipPaint = new Paint();
            backgroundClipPaint.Color = Color.Rgb(207, 207, 207);
            backgroundClipPaint.SetStyle(Paint.Style.Fill);
            backgroundClipPaint.AntiAlias = true;
            backgroundClipPaint.SetXfermode(new Xfermode());

            circlePaint = new Paint();
            circlePaint.Color = Color.ParseColor("#797879");
            circlePaint.SetStyle(Paint.Style.Fill);
            circlePaint.AntiAlias = true;

            clipPath = new Path();
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToSwitchButtonAttributes))
            {
                checkedBackgroundColor = typedArray.GetColor(0, Color.White.ToArgb());
                typedArray.Recycle();
            }
        }
        #endregion

        #region On touch events
        /// <summary>
        /// Returning true consumes each event, so the Move and Up that follow a Down keep arriving
        /// here. The state at entry is compared at the end, so at most one CheckedChanged is raised
        /// per event.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            bool oldValue = isChecked;
            if (e.Action == MotionEventActions.Down)
            {
                isPressed = true;
                // A tap without dragging toggles; a Move replaces this with the finger position.
                percent = isChecked ? 0 : 100;
            }

            if (e.Action == MotionEventActions.Up)
            {
                isPressed = false;

                // Exactly 50 counts as unchecked. A tap with no Move on an unchecked switch left
                // percent at 100 from Down, so it ends checked.
                isChecked = percent > 50;
                SlideTo(percent > 50 ? 100 : 0);

                ChangeState();

                DrawingCacheEnabled = false;
                Invalidate();
            }

            if (e.Action == MotionEventActions.Move)
            {
                if (isPressed)
                {
                    var x = e.GetX();
                    // Finger x as a percentage of the width. Example: Width 200 and x 130 give 65.
                    percent = (int)System.Math.Round(
                        (x / (Width * 0.01f)), 0
                    );

                    SlideTo(percent);

                    // While dragging, the state follows the knob center across the middle, so the
                    // background color changes before Up.
                    float currentXposition = Width * 0.50F;
                    if (isChecked == false)
                    {
                        if (circlePosition.X > currentXposition)
                        {
                            isChecked = true;
                            ChangeState();
                        }
                    }

                    if (isChecked == true)
                    {
                        if (circlePosition.X < currentXposition)
                        {
                            isChecked = false;
                            ChangeState();
                        }
                    }

                    DrawingCacheEnabled = false;
                    Invalidate();
                }
            }


            if (oldValue != isChecked)
                OnCheckedChanged();

            return true;
        }
        #endregion

        #region Slide methods
        /// <summary>
        /// Converts a percentage into the knob's x center, inset 8 px from each end and nudged 2 px
        /// toward the middle. Example with width 200 and height 60, so circleRadius 22: percent 100
        /// gives 178, reduced by 8 to 170 and by 2 to 168. Percent 0 or below gives 22, raised to
        /// 30 and then 32, and percent 50 gives 89 plus 2, so 91. A position beyond width minus
        /// radius, such as percent 120 giving 213.6, leaves the knob where it was; the y coordinate
        /// is kept.
        /// </summary>
        protected void SlideTo(int percent)
        {
            var position = circleRadius;

            if (percent > 0)
            {
                position = percent * ((MeasuredWidth - circleRadius) * 0.01F);
            }

            var offset = percent > 50 ? -2 : 2;

            if ((position >= circleRadius) && (position <= MeasuredWidth - circleRadius))
            {
                if (position == circleRadius)
                {
                    position = position + 8;
                }

                if (position >= MeasuredWidth - (circleRadius * 2))
                {
                    position = position - 8;
                }

                circlePosition = new PointF(position + offset, circlePosition.Y);
            }
        }
        #endregion

        #region Checked changed methods
        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed in between
        /// cannot cause a null call.
        /// </summary>
        protected void OnCheckedChanged()
        {
            var handler = CheckedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Only changes the paint color; callers invalidate to repaint.
        /// </summary>
        protected void ChangeState()
        {
            if (isChecked == true)
                backgroundPaint.Color = checkedBackgroundColor;
            else
                backgroundPaint.Color = Color.Rgb(207, 207, 207);
        }

        #region Drawing methods
        /// <summary>
        /// Geometry is rebuilt only when the bounds change. Example with height 60: corner radius
        /// 30, circleRadius 22, and knob center y 30, centered vertically. The x of 26 set here is
        /// replaced at once by SlideTo from the stored state.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (changed)
            {
                backgroundRect = new RectF(0f, 0f, MeasuredWidth, MeasuredHeight);

                backgroundCornerRadius = MeasuredHeight / 2f;

                backgroundBorderRect = new RectF(
                    4,
                    4,
                    MeasuredWidth - 4,
                    MeasuredHeight - 4
                );

                ////diameter - circle +  border
                circleRadius = backgroundCornerRadius - 8;
                circlePosition = new PointF(
                    circleRadius + 4,
                    circleRadius + 8
                );

                isLoaded = true;
                ChangeState();

                SlideTo(isChecked ? 100 : 0);

                DrawingCacheEnabled = false;
            }
        }

        /// <summary>
        /// The background is drawn first and the knob second, so the knob paints on top.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            canvas.DrawRoundRect(
                backgroundRect,
                backgroundCornerRadius,
                backgroundCornerRadius,
                backgroundPaint
            );

            canvas.DrawCircle(
                circlePosition.X,
                circlePosition.Y,
                circleRadius,
                circlePaint
            );
        }
        #endregion
    }
}
