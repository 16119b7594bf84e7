/*
 * Draws an on/off switch as a rounded grey track with a round dark thumb, toggled by taps. A click
 * flips the state at once and disables the view. It then starts a 150 ms animator set that slides
 * the thumb by percent and blends the track between grey and the checked colour. When the set
 * ends, the view is re-enabled and CheckedChanged is raised. Setting IsChecked jumps to the new
 * state without animation, while Reset animates but suppresses the event. All geometry comes from
 * OnLayout, so thumb moves use the sizes from the last layout pass.
 */
using System;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MidaToToggleButtonView : View
    {
        #region Variables

        /// <summary>
        /// Set by Reset so that the next animation end skips CheckedChanged; cleared again when
        /// that animation ends.
        /// </summary>
        private bool isWithoutEvent;
        private bool isChecked;

        private Paint circlePaint;
        private PointF circlePosition;
        private float circleRadius;
        private int percent;

        private Paint borderPaint;
        

        /// <summary>
        /// Track geometry from OnLayout: the rect fills the view and the corner radius is half the
        /// height, which makes both ends fully round.
        /// </summary>
        private RectF backgroundRect;
        private Paint backgroundPaint;
        private Paint backgroundClipPaint;
        private RectF backgroundBorderRect;
        private float backgroundCornerRadius;

        private Path clipPath;

        /// <summary>
        /// Assigning a different value moves the thumb and recolours the track at once through
        /// ChangeState, without animation and without raising CheckedChanged; assigning the same
        /// value does nothing.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value != isChecked)
                {
                    isChecked = value;
                    ChangeState();
                }
            }
        }

        /// <summary>
        /// Track colour when checked, read from the checkedColor attribute with white as the
        /// default; it keeps its default value when the view is made without attributes.
        /// </summary>
        private Color checkedBackgroundColor;

        /// <summary>
        /// One AnimatorSet plays both animators together; the slide animator moves the thumb and
        /// repaints, while the colour animator only updates the track paint.
        /// </summary>
        private AnimatorSet animation;
        private ValueAnimator slideAnimation;
        private ValueAnimator colorAnimation;

        /// <summary>
        /// Horizontal span used by SlideTo; for a 100×40 view it is ceil(100 − 16 − 12) = 72.
        /// </summary>
        private int circlePathWidth;

        #endregion
        #region Constructors


        public MidaToToggleButtonView(Context context) : base(context)
        {
            Initialize();

        }

        /// <summary>
        /// Used when wrapping an existing Java peer; like the context-only constructor it builds no
        /// animators, so AnimatedChangeState builds them on first use.
        /// </summary>
        public MidaToToggleButtonView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToToggleButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToToggleButtonView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Shared by every constructor: creates the paints, the path and point, and the animator
        /// set with its 150 ms accelerate timing, then wires the end and click handlers. It is
        /// virtual, so an override replaces all of this unless it calls the base.
        /// </summary>
        protected virtual void Initialize()
        {
            // The view is drawn in a software layer.
            SetLayerType(LayerType.Software,null);

            backgroundPaint = new Paint();
            backgroundPaint.Color = Color.Rgb(207, 207, 207);
            backgroundPaint.SetStyle(Paint.Style.Fill);
            backgroundPaint.AntiAlias = true;

            backgroundClipPaint = new Paint();
            backgroundClipPaint.Color = Color.Rgb(207, 207, 207);
            backgroundClipPaint.SetStyle(Paint.Style.Fill);
            backgroundClipPaint.AntiAlias = true;

            var porterDuff = new Xfermode();
            backgroundClipPaint.SetXfermode(porterDuff);

            circlePaint = new Paint();
            circlePaint.Color = Color.ParseColor("#797879");
            circlePaint.SetStyle(Paint.Style.Fill);
            circlePaint.AntiAlias = true;

            clipPath = new Path();
            circlePosition = new PointF();

            animation = new AnimatorSet();
            animation.SetInterpolator(new AccelerateInterpolator());
            animation.SetDuration(150);
            animation.AnimationEnd += Animation_AnimationEnd;

            Click += MidaToToggleButtonView_Click;
        }

        /// <summary>
        /// The animators are built here, or on first animated change when the view was made
        /// without attributes.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToSwitchButtonAttributes))
            {
                checkedBackgroundColor = a.GetColor(Resource.Styleable.MidaToSwitchButtonAttributes_checkedColor, Color.White.ToArgb());


                a.Recycle();
            }

            // Applies the freshly read colour if the view is already checked; otherwise the track
            // keeps the grey default.
            backgroundPaint.Color = isChecked ? checkedBackgroundColor : Color.Rgb(207, 207, 207);

            BuildAnimations();
        }

        /// <summary>
        /// Slide values run 0 to 100 and reach SlideTo as a percentage; colour values are packed
        /// ARGB ints, so ArgbEvaluator blends each channel instead of interpolating the raw
        /// integers.
        /// </summary>
        private void BuildAnimations()
        {
            slideAnimation = ValueAnimator.OfInt(0, 100);
            slideAnimation.Update += Animation_Update;

            colorAnimation = ValueAnimator.OfInt(Color.Rgb(207, 207, 207), checkedBackgroundColor);
            colorAnimation.SetEvaluator(new ArgbEvaluator());
            colorAnimation.Update += (sender, e) => { backgroundPaint.Color = new Color((int) e.Animation.AnimatedValue); };

            animation.PlayTogether(slideAnimation, colorAnimation);
        }

        /// <summary>
        /// Runs only when the bounds changed. For a 100×40 view: corner radius 20, thumb radius 20
        /// − 8 = 12, thumb centre Y 12 + 8 = 20 and path width 72; SlideTo then puts the thumb X at
        /// 20 when unchecked or 80 when checked.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right,  int bottom)
        {
            if (changed)
            {
                backgroundRect = new RectF(0, 0, MeasuredWidth, MeasuredHeight);
                backgroundCornerRadius = (MeasuredHeight / 2f);

                backgroundBorderRect = new RectF(4, 4, MeasuredWidth - 4, MeasuredHeight - 4);

                circleRadius = (backgroundCornerRadius - 8);
                circlePosition = new PointF(circleRadius + 4, circleRadius + 8);

                circlePathWidth = (int)Math.Ceiling(MeasuredWidth - 16 - circleRadius);

                SlideTo(isChecked ? 100 : 0);
                DrawingCacheEnabled = false;
            }
        }

        /// <summary>
        /// Overrides Draw rather than OnDraw and paints just the track and the thumb; it uses
        /// backgroundRect, which exists only after a layout pass.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            canvas.DrawRoundRect(backgroundRect, backgroundCornerRadius, backgroundCornerRadius, backgroundPaint);
            canvas.DrawCircle(circlePosition.X, circlePosition.Y, circleRadius, circlePaint);
        }

        protected void ChangeState()
        {
            SlideTo(isChecked ? 100 : 0);
            backgroundPaint.Color = isChecked ? checkedBackgroundColor : Color.Rgb(207, 207, 207);
        }

        /// <summary>
        /// Picks the animation direction from isChecked, which must already hold the new state,
        /// then starts the set; its end leads to Animation_AnimationEnd.
        /// </summary>
        protected void AnimatedChangeState()
        {
            if (slideAnimation == null)
            {
                BuildAnimations();
            }

            if (isChecked)
            {
                slideAnimation.SetIntValues(0, 100);
                colorAnimation.SetIntValues(Color.Rgb(207, 207, 207),checkedBackgroundColor);
            }
            else
            {
                slideAnimation.SetIntValues(100, 0);
                colorAnimation.SetIntValues(checkedBackgroundColor, Color.Rgb(207, 207, 207));
            }

            animation.Start();
        }

        /// <summary>
        /// Maps 0–100 to the thumb centre X as percent × (circlePathWidth − circleRadius) / 100 +
        /// circleRadius + 8. With width 72 and radius 12, 0 gives 20 and 100 gives 60 + 20 = 80.
        /// The Y coordinate is kept.
        /// </summary>
        protected void SlideTo(int percent)
        {
            float x = circleRadius;

            x = percent * ((circlePathWidth -circleRadius) * 0.01f);
							

            circlePosition.Set(x + circleRadius + 8, circlePosition.Y);
        }

        /// <summary>
        /// Each slide tick moves the thumb and invalidates; this repaint also shows the colour
        /// animator's latest track colour.
        /// </summary>
        protected void Animation_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            SlideTo((int) e.Animation.AnimatedValue);
            Invalidate();
        }

     

        /// <summary>
        /// Ends the sequence begun by a click or Reset: raises CheckedChanged unless Reset
        /// suppressed it, then clears the flag and re-enables taps.
        /// </summary>
        protected void Animation_AnimationEnd(object sender, EventArgs e)
        {
            if (!isWithoutEvent)
            {
                OnCheckedChanged();
            }

            isWithoutEvent = false;
            Enabled = true;
        }

        /// <summary>
        /// Disabling ignores further taps until the animation ends. The field is flipped directly
        /// rather than through IsChecked, so the thumb animates instead of jumping.
        /// </summary>
        protected void MidaToToggleButtonView_Click(object sender, EventArgs e)
        {
            Enabled = false;
            isChecked = !isChecked;

            AnimatedChangeState();
        }

        public event EventHandler CheckedChanged;

        protected void OnCheckedChanged()
        {
            var handler = CheckedChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Animates to the given state without raising CheckedChanged, then calls
        /// ProgressManager.End. The animation runs even when the state is unchanged, starting from
        /// the opposite end.
        /// </summary>
        public void Reset(bool defaultCheck)
        {
            isWithoutEvent = true;
            isChecked = defaultCheck;

            AnimatedChangeState();

			ProgressManager.End();
        }
        #endregion
    }
}
