/*
 * Builds a selectable field row from its own inflated layout and turns clicks on the inner row and
 * the erase frame into RowClicked and EraseClicked events. Every constructor runs Initialize
 * first, and the attribute constructors then call ParseAttributes, so the value text view already
 * exists when the hint is applied. For validation, Alarm drives a ValueAnimator that blends the
 * border paint from white to red. Each animator frame invalidates the view, and OnDraw strokes the
 * border for as long as isAlarm is set. When the fade to red ends, a reverse fade is scheduled,
 * and the end of that reverse fade clears the alarm state.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// Selectable field row that raises RowClicked or EraseClicked and can flash a red validation
    /// border.
    /// </summary>
    public class MidaToFieldSelectSubView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Assigned in Initialize from the inflated layout, which every constructor runs before
        /// anything else.
        /// </summary>
        protected MidaToStackRowView stackRowView;
        protected MidaToTextView valueTextView;
        protected FrameLayout eraseFrameLayout;

        /// <summary>
        /// Holds the value text's colour as read right after inflation, before any state change can
        /// alter it.
        /// </summary>
        protected FieldValueStyleInfo enabledFieldValueStyleInfo;

        /// <summary>
        /// Animator_Update rewrites its colour on every frame, and the stroke style makes DrawRect
        /// outline the view rather than fill it.
        /// </summary>
        protected Paint validationBorderPaint;
        protected bool fakeDisable = false;
        
        protected ValueAnimator animator;
        /// <summary>
        /// isReverse marks that the running animation is the fade back to white, and isAlarm keeps
        /// OnDraw painting the border until that fade ends.
        /// </summary>
        protected bool isReverse = false;
        protected bool isAlarm = false;

        /// <summary>
        /// Border width is in dp and the times are in ms, so one full flash takes about 500 + 5000
        /// + 500 = 6000 ms.
        /// </summary>
        protected const int ALARM_BORDER_WIDTH = 2;
        protected const int ALARM_ANIMATION_TIME = 500;
        protected const int ALARM_WAITING_TIME = 5000;

        public event EventHandler RowClicked;
        public event EventHandler EraseClicked;

        public string Value
        {
            get => valueTextView.Text;
            set
            {
                valueTextView.Text = value;
                // The erase button shows only when the field is erasable and has text;
                // non-erasable fields never change its visibility.
                if (IsErasable)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        eraseFrameLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        eraseFrameLayout.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        public string ValueHint
        {
            get => valueTextView.Hint;
            set => valueTextView.Hint = value;
        }

        /// <summary>
        /// Passes straight through to the base, so the disabled behaviour comes from
        /// OnInterceptTouchEvent and not from this setter.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Only stores the flag; nothing in this class reads it.
        /// </summary>
        public bool FakeDisable
        {
            get => fakeDisable;
            set => fakeDisable = value;
        }

        /// <summary>
        /// Read only when Value is written, so changing it later leaves the erase button's
        /// visibility as it is until the next Value assignment.
        /// </summary>
        public bool IsErasable { get; set; }

        public int Position { get; set; }

        #region Constructors
        public MidaToFieldSelectSubView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldSelectSubView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldSelectSubView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();

            ParseAttributes(attrs);
        }

        public MidaToFieldSelectSubView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();

            ParseAttributes(attrs);
        }
        #endregion

        protected void Initialize()
        {
            SetBackgroundResource(Resource.Drawable.stack_field_background);

            var inflater = LayoutInflater.FromContext(Context);
            // Inflated with this view as root, so the layout's views become children of this row
            // and the FindViewById calls below can find them.
            inflater.Inflate(Resource.Layout.midato_field_select_subview, this);

            valueTextView = FindViewById<MidaToTextView>(Resource.Id.value_textview);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stack_row_view);
            eraseFrameLayout = FindViewById<FrameLayout>(Resource.Id.erase_frame_layout);

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

            eraseFrameLayout.Click += this.EraseFrameLayout_Click;
            stackRowView.Click += this.StackRowView_Click;

            #region Alarm
            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            // The 2 dp width is converted to pixels, so the border keeps the same apparent
            // thickness on every screen density.
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
            validationBorderPaint.SetStyle(Paint.Style.Stroke);

            animator = new ValueAnimator();
            animator.SetDuration(ALARM_ANIMATION_TIME);
            // ArgbEvaluator blends each colour channel separately, whereas plain int interpolation
            // between the two packed colours would pass through unrelated colours.
            animator.SetEvaluator(new ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

            // Layouts skip OnDraw by default, so this flag must be cleared or the alarm border
            // would never be painted.
            SetWillNotDraw(false);
            #endregion
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // Index 1 of the styleable array holds the hint key, which is translated before use.
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var hint = typedArray.GetString(1);
                if (!string.IsNullOrEmpty(hint))
                {
                    valueTextView.Hint = LocalizationManager.Translate(hint);
                }

                typedArray.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Disabled rows consume every touch, so their children, including the erase button,
            // get no clicks.
            if (!Enabled)
            {
                return true;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            // The null-conditional invoke makes a click with no subscribers do nothing.
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Virtual, unlike OnRowClicked, so a subclass can replace what an erase tap does.
        /// </summary>
        protected virtual void OnEraseClicked()
        {
            EraseClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        protected void EraseFrameLayout_Click(object sender, EventArgs e)
        {
            OnEraseClicked();
        }

        #region validation

        /// <summary>
        /// A forward (white to red) animation holds red for 5000 ms and then runs in reverse; the
        /// end of the reverse run clears the alarm state.
        /// </summary>
        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            if (!isReverse)
            {
                PostDelayed(() =>
                {
                    // Set before Alarm(false) so that the end of the red-to-white run takes the
                    // cleanup branch and does not schedule another delay.
                    isReverse = true;
                    Alarm(false);
                }, ALARM_WAITING_TIME);

                return;
            }

            isAlarm = false;
            isReverse = false;
        }

        protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // AnimatedValue is the boxed int produced from SetIntValues, and it is unpacked here
            // back into a colour.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);

            Invalidate();
        }

        /// <summary>
        /// isAlarm is set before starting so OnDraw paints the border from the first animation
        /// frame.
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

            // Start replays the animator with the values just set, so the same animator serves
            // both the forward and the reverse fade.
            animator.Start();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (isAlarm)
            {
                // The clip bounds cover the whole view, so the stroke is drawn around the field's
                // outer edge.
                var rect = canvas.ClipBounds;

                canvas.DrawRect(rect, validationBorderPaint);
            }
        }
        #endregion
    }
}
