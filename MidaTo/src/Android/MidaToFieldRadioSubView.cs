/*
 * A bordered row that pairs a radio button with a label: checked rows show the label bold in the
 * stored enabled color, and unchecked rows show it grey and normal. Every check change, whether
 * made by the user or through Value, goes through UpdateState and is raised as ValueChanged with
 * this view as sender. Alarm flashes a validation border. The animator fades it from white to red,
 * waits five seconds, fades it back, and then stops drawing it.
 */
using System;
using System.Text;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android
{
    public class MidaToFieldRadioSubView : LinearLayout, IValidationField
    {
        private MidaToStackRowView stackRowView;
        private MidaToRadioButton valueRadioButton;
        private MidaToTextView valueTextView;

        /// <summary>
        /// Holds the label's text color captured at Initialize, so it can be restored when the row
        /// is checked or enabled; ValueColor replaces it.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        private Paint validationBorderPaint;
        private global::Android.Animation.ValueAnimator animator;

        /// <summary>
        /// Marks the fade-back run, so its end clears the alarm instead of scheduling another wait.
        /// </summary>
        private bool isReverse;

        /// <summary>
        /// Set by the adapter to the row's list position and passed back through ValueChanged
        /// handlers.
        /// </summary>
        public int Position { get; set; }

        public event EventHandler<CompoundButton.CheckedChangeEventArgs> ValueChanged;

        /// <summary>
        /// Border width in dp, animation length in ms, and the ms the red border stays before
        /// fading back.
        /// </summary>
        private const int ALARM_BORDER_WIDTH = 2;
        private const int ALARM_ANIMATION_TIME = 500;
        private const int ALARM_WAITING_TIME = 5000;

        /// <summary>
        /// OnDraw draws the border only while this is true; it is cleared when the fade-back ends.
        /// </summary>
        private bool isAlarm;

        public bool Value
        {
            get
            {
                return valueRadioButton.Checked;
            }
            set
            {
                // Changing Checked raises CheckedChange, so ValueChanged fires for programmatic
                // changes too.
                valueRadioButton.Checked = value;

                UpdateState();
            }
        }

        public string ValueText
        {
            get
            {
                return valueTextView.Text;
            }
            set
            {
                valueTextView.Text = value;

                UpdateState();
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Restyles only on a real change. Enabling applies the bold enabled style even to
                // an unchecked row until the next UpdateState.
                if (base.Enabled != value)
                {
                    valueRadioButton.Enabled = value;
                    if (!value)
                    {
                        valueTextView.SetTextColor(new Color(121, 120, 121));
                        valueTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
                    }
                    else
                    {
                        valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueTextView.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                    }
                }

                base.Enabled = value;
            }
        }

        public MidaToFieldRadioSubView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldRadioSubView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldRadioSubView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldRadioSubView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.SetBackgroundResource(Resource.Drawable.background_jalnetro_field_layout);
            
            // Inflated into this layout, so the child lookups that follow search it.
            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.View_MidaTo_Field_Radio_SubView, this);

            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            valueRadioButton = FindViewById<MidaToRadioButton>(Resource.Id.valueRadioButton);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // The label's current text color from the layout becomes the enabled style.
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

            valueRadioButton.CheckedChange += ValueCheckBox_CheckedChange;

            validationBorderPaint = new Paint();
            validationBorderPaint.Color = Color.White;
            validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
            validationBorderPaint.SetStyle(Paint.Style.Stroke);

            animator = new global::Android.Animation.ValueAnimator();
            animator.SetDuration(ALARM_ANIMATION_TIME);
            animator.SetEvaluator(new global::Android.Animation.ArgbEvaluator());
            animator.Update += Animator_Update;
            animator.AnimationEnd += Animator_AnimationEnd;

            // Layouts skip OnDraw by default; without this the alarm border would never be drawn.
            SetWillNotDraw(false);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var styledAttributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var hint = styledAttributes.GetString(Resource.Styleable.MidaToStackFieldAttributes_hint);

                if (!string.IsNullOrEmpty(hint))
                {
                    // The hint attribute is treated as a localization key.
                    valueTextView.Hint = LocalizationManager.Translate(hint);
                }

                styledAttributes.Recycle();
            }
        }

        private void UpdateState()
        {
            if (!valueRadioButton.Checked)
            {
                valueTextView.SetTextColor(new Color(121, 120, 121));
                valueTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
            }
            else
            {
                valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                valueTextView.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // A disabled row intercepts every touch, so the radio button receives none.
            return Enabled ? base.OnInterceptTouchEvent(ev) : true;
        }

        protected void OnValueChanged(CompoundButton.CheckedChangeEventArgs e)
        {
            var handler = ValueChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void ValueCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            UpdateState();

            this.OnValueChanged(e);
        }


        /// <summary>
        /// Alarm() runs white to red; at its end isReverse is false, so after ALARM_WAITING_TIME
        /// isReverse becomes true and Alarm(false) runs red to white. When that run ends, isReverse
        /// is true, so isAlarm clears. Both paths then reset isReverse.
        /// </summary>
        protected void Animator_AnimationEnd(object sender, EventArgs e)
        {
            if (!isReverse)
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

        protected void Animator_Update(object sender, global::Android.Animation.ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // With ArgbEvaluator the animated value is an ARGB int; Invalidate makes OnDraw
            // repaint the border in the new color.
            validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);
            this.Invalidate();
        }

        public void Alarm(bool show = true)
        {
            // Set before starting so OnDraw draws the border from the first animation frame.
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

        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);

            if (isAlarm)
            {
                // The stroke follows the canvas clip rectangle, outlining the visible area of the
                // row.
                var bounds = canvas.ClipBounds;
                canvas.DrawRect(bounds, validationBorderPaint);
            }
        }

        /// <summary>
        /// Write-only: it updates both the stored enabled color and the label now, so later
        /// UpdateState calls keep the new color.
        /// </summary>
        public Color ValueColor
        {
            set
            {
                enabledFieldValueStyleInfo.TextColor = value;
                valueTextView.SetTextColor(value);
            }
        }
    }
}
