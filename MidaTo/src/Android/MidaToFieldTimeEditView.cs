/*
 * A labelled time-of-day entry field with a Now button that can flag itself through its row view.
 * The committed time lives in the edit text's hint, and the typed text is only a pending draft.
 * Pressing Done or leaving the field parses the draft, writes the result into the hint and clears
 * the text; the Now button writes the current time the same way. Value reads the hint back, so
 * each ValueChanged notification reports whatever the hint holds at that moment. Disabling greys
 * the value, removes its key listener and hides the button, and enabling puts all three back.
 */
using System;

using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Text;
using global::Android.Text.Method;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MidaToFieldTimeEditView : LinearLayout, IValidationField
    {
        private MidaToTextView labelTextView;
        private MidaToButton nowButton;
        private MidaToEditText valueEditText;
        private MidaToStackRowView stackRowView;

        public event EventHandler<TimeSpan> ValueChanged;

        /// <summary>
        /// Setting the edit text's listener to null blocks typing while the field is disabled; this
        /// saved copy is what enabling puts back.
        /// </summary>
        private IKeyListener baseIKeyListener;

        /// <summary>
        /// Holds the colour to restore on enable, because disabling overwrites the edit text's text
        /// and hint colours with the label's colour.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        public string LabelText
        {
            get => labelTextView.Text;
            set => labelTextView.Text = value;
        }

        public TimeSpan Value
        {
            get
            {
                TimeSpan value = TimeSpan.Zero;
                // The hint, not Text, holds the committed time, so an empty or unreadable hint
                // reads as zero.
                TimeSpan.TryParse(valueEditText.Hint, out value);
                // Parsing error, we return initial value
                return value;
            }
            set
            {
                // Setting a value replaces the hint and throws away any typed draft without
                // committing it.
                valueEditText.Hint = Shared.Helpers.TimeHelper.DisplayTimeFormat(value);
                valueEditText.Text = null;
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // The swap only runs when the state actually flips, so assigning the same value
                // twice leaves colours, listener and button untouched; base.Enabled is still
                // assigned every time.
                if (base.Enabled != value)
                {
                    if(!value)
                    {
                        valueEditText.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        valueEditText.SetHintTextColor(new Color(labelTextView.CurrentTextColor));
                        valueEditText.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;

                        // Only a non-null listener is saved, so an edit text that already had none
                        // does not wipe the stored one.
                        if(valueEditText.KeyListener != null)
                        {
                            baseIKeyListener = valueEditText.KeyListener;
                        }
                        valueEditText.KeyListener = null;

                        nowButton.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueEditText.SetHintTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueEditText.Ellipsize = null;

                        if (baseIKeyListener != null)
                        {
                            valueEditText.KeyListener = baseIKeyListener;
                        }

                        nowButton.Visibility = ViewStates.Visible;
                    }                    
                }

                base.Enabled = value;
            }
        }

        public MidaToFieldTimeEditView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldTimeEditView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// The constructors used from layout XML also read the label; ParseAttributes must run
        /// after Initialize because it writes into views that Initialize looks up.
        /// </summary>
        public MidaToFieldTimeEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldTimeEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Clickable = true;
            Orientation = global::Android.Widget.Orientation.Vertical;

            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.MidaToFormStackFieldTime, this);

            labelTextView = this.FindViewById<MidaToTextView>(Resource.Id.LabelTextView);
            valueEditText = this.FindViewById<MidaToEditText>(Resource.Id.ValueEditText);
            nowButton = this.FindViewById<MidaToButton>(Resource.Id.NowButton);
            nowButton.IsDisableAutoHideKeyboard = true;

            stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.MidaToStackFieldRowView);

            valueEditText.EditorAction += ValueEditText_EditorAction;
            valueEditText.FocusChange += ValueEditText_FocusChange;
            nowButton.Click += NowButton_Click;

            // The tag holds one reusable rectangle that OnLayout refreshes in place with this
            // field's screen bounds.
            valueEditText.Tag = new RectF();

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray typedArray = Context.ObtainStyledAttributes(attrs,
                                                                   Resource.Styleable.MidaToStackFieldAttributes))
            {
                // The attribute holds a translation key, not display text; a missing or empty key
                // leaves the label as inflated.
                string labelStrId = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_sd_label_text);
                if (!string.IsNullOrEmpty(labelStrId))
                {
                    LabelText = LocalizationManager.Translate(labelStrId);
                }

                typedArray.Recycle();
            }

            // The enabled text colour is captured here, before any disable recolours the edit
            // text, so enabling can restore it; views built without attributes keep the colour
            // captured in Initialize.
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            int[] locationOnScreen = new int[2];
            GetLocationOnScreen(locationOnScreen);

            // The rectangle spans the whole field, not just the edit text: a field at (10, 200) on
            // screen that is 300 wide and 80 high stores left 10, top 200, right 310, bottom 280.
            int xInScreen = locationOnScreen[0];
            int yInScreen = locationOnScreen[1];

            ((RectF)valueEditText.Tag).Set(xInScreen, yInScreen, xInScreen + Width, yInScreen + Height);
        }

        private void ValueEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                UpdateTime();
            }
        }

        private void ValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Losing focus commits the draft too, so tapping elsewhere acts like pressing Done.
            if (!e.HasFocus)
            {
                UpdateTime();
            }
        }

        private void NowButton_Click(object sender, System.EventArgs e)
        {
            // Goes through the Value setter, which also discards any typed draft, and then
            // notifies.
            Value = DateTime.Now.TimeOfDay;
            OnValueChanged();
        }

        private void UpdateTime()
        {
            string newTimeValueStr = valueEditText.Text;
            // Empty text means nothing was typed, so the hint keeps the current value and no event
            // fires.
            if (!string.IsNullOrEmpty(newTimeValueStr))
            {
                TimeSpan? timeSpan = HourStringHelper.ConvertStringToDatetime(newTimeValueStr);
                if (timeSpan != null)
                {
                    // Whatever this formatter writes is what Value later parses back with
                    // TimeSpan.TryParse, even though the Value setter uses a different helper.
                    valueEditText.Hint = HourStringHelper.TimespanToTimeStringFormat(timeSpan.Value);
                    valueEditText.Text = null;
                    OnValueChanged();
                }
                else
                {
                    // On a parse failure the draft is discarded and an alert shown; the hint, and
                    // so Value, keeps the previous time, and no event fires.
                    valueEditText.Text = null;
                    AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("AlertKeyboardTimeParsingError"), LocalizationManager.Translate("Ok"));
                }
            }
        }

        protected void OnValueChanged()
        {
            // The argument is re-read from the hint through Value, so handlers see the committed,
            // parsed time.
            this.ValueChanged?.Invoke(this, Value);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, every touch is intercepted here, so the edit text and Now button
            // never receive it; base is consulted only when enabled.
            return !Enabled || base.OnInterceptTouchEvent(ev);
        }

        public void Alarm(bool show = true)
        {
            this.stackRowView.Alarm(show);
        }
    }
}
