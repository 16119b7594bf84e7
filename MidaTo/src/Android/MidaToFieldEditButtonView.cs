/*
 * Combines a label, an editable value, an action button and an alarm-capable row into one form
 * field. Initialize inflates the layout, caches the child views, wires the text and click
 * handlers, hides the button and records the value's enabled text colour. ParseAttributes then
 * layers the XML attributes on top in three passes, where later passes can override earlier ones.
 * Each text change is forwarded through ValueChanged and decides again, from the character count,
 * whether the button shows. The Enabled setter swaps the value's colour, ellipsizing and key
 * listener, so a disabled field still shows its text but cannot be edited.
 */
using System;
using System.Linq;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToFieldEditButtonView : LinearLayout, IValidationField
    {
        public const string LABELS_VERTICAL = "vertical";
        public const string LABELS_HORIZONTAL = "horizontal";

        private MidaToTextView labelTextView;
        private MidaToButton actionButton;
        private MidaToEditText valueEditText;
        private MidaToStackRowView stackRowView;
        /// <summary>
        /// These are inclusive bounds on the value's length for showing the action button; with the
        /// defaults, a value of 5 to 15 characters shows it.
        /// </summary>
        private int minCountToShow = 5;
        private int maxCountToShow = 15;
        /// <summary>
        /// Holds the key listener removed on disable, so that enabling the field again can put it
        /// back.
        /// </summary>
        private IKeyListener baseIKeyListener;
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        public Action ButtonClickAction { get; set; }

        public event EventHandler<TextChangedEventArgs> ValueChanged;

        public string LabelText
        {
            get { return labelTextView.Text; }
            set { labelTextView.Text = value; }
        }

        public string ButtonText
        {
            get { return actionButton.Text; }
            set { actionButton.Text = value; }
        }

        public string Value
        {
            get { return valueEditText.Text; }
            set { valueEditText.Text = value; }
        }

        public string ValueHint
        {
            get { return valueEditText.Hint; }
            set { valueEditText.Hint = value; }
        }

        public int MinCountToShow
        {
            get { return minCountToShow; }
            set { minCountToShow = value; }
        }

        public int MaxCountToShow
        {
            get { return maxCountToShow; }
            set { maxCountToShow = value; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // The edit text is changed only on a real state change, so setting the same state
                // twice does not redo the swap; base.Enabled is assigned either way.
                if (base.Enabled != value)
                {
                    if (!value)
                    {
                        // While disabled, the value is drawn in the label's current colour and
                        // long text is ellipsized at the end; with no key listener, typing no
                        // longer edits the text.
                        valueEditText.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        valueEditText.Ellipsize = TextUtils.TruncateAt.End;
                        if (valueEditText.KeyListener != null)
                        {
                            baseIKeyListener = valueEditText.KeyListener;
                        }
                        valueEditText.KeyListener = null;
                    }
                    else
                    {
                        // This restores the colour captured in Initialize, or at the end of
                        // ParseAttributes when the field was built with attributes.
                        valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueEditText.Ellipsize = null;

                        // If no listener was saved, for example because the edit text had none
                        // when it was disabled, it stays without one.
                        if (baseIKeyListener != null)
                        {
                            valueEditText.KeyListener = baseIKeyListener;
                        }
                    }
                }
                base.Enabled = value;
            }
        }

        public InputTypes InputType
        {
            get { return valueEditText.InputType; }
            set { valueEditText.InputType = value; }
        }

        public MidaToFieldEditButtonView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldEditButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldEditButtonView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldEditButtonView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; with no attributes, only the
        /// defaults set in Initialize apply.
        /// </summary>
        protected MidaToFieldEditButtonView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        protected void Initialize()
        {
            Clickable = true;
            Orientation = Orientation.Vertical;
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.field_edit_button_view, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueEditText = FindViewById<MidaToEditText>(Resource.Id.valueEditText);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            actionButton = FindViewById<MidaToButton>(Resource.Id.actionButton);

            valueEditText.TextChanged += ValueEditText_TextChanged;
            actionButton.Click += ActionButton_Click;
            // The button stays hidden until a text change brings the length within MinCountToShow
            // to MaxCountToShow.
            actionButton.Visibility = ViewStates.Gone;

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        void ActionButton_Click(object sender, EventArgs e)
        {
            ButtonClickAction?.Invoke();
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes))
            {
                // -1 marks an absent maxLength, and any value of 0 or more appends a length
                // filter; for example, 10 limits input to ten characters.
                var maxLenth = a.GetInt(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_maxLength, -1);

                System.Collections.Generic.List<IInputFilter> currentFilters = null;
                // Filters already set by the inflated layout are kept, and the combined list is
                // applied at the end of this block.
                if (valueEditText.GetFilters() is IInputFilter[] filters)
                {
                    currentFilters = filters.ToList();
                }
                else
                {
                    currentFilters = new System.Collections.Generic.List<IInputFilter>();
                }
                if (maxLenth > -1)
                {
                    currentFilters.Add(new InputFilterLengthFilter(maxLenth));
                }

                var allowedChars = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_digits);
                var inputType = a.GetInteger(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_inputType, -1);
                if (inputType != -1)
                {
                    // The XML input type is ORed into the current one, so flags from the inflated
                    // layout are kept; a class in the XML replaces the current class and variation.
                    var xmlInputType = (InputTypes)inputType;
                    var currentInputType = valueEditText.InputType;
                    if ((xmlInputType & InputTypes.MaskClass) != 0)
                    {
                        currentInputType &= ~(InputTypes.MaskClass | InputTypes.MaskVariation);
                    }
                    valueEditText.InputType = currentInputType | xmlInputType;
                }

                // A non-empty digits attribute replaces the key listener with a DecimalKeyListener
                // built from those characters.
                if (!string.IsNullOrEmpty(allowedChars)) {
                    valueEditText.KeyListener = new DecimalKeyListener(allowedChars);
                }

                // The passwordField attribute takes precedence over a numeric password input type;
                // when neither is present, any transformation is cleared.
                if (a.GetBoolean(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_passwordField, false))
                {
                    valueEditText.TransformationMethod = new PasswordTransformationMethod();
                    valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }
                else if (valueEditText.InputType.HasFlag(InputTypes.ClassNumber) && valueEditText.InputType.HasFlag(InputTypes.NumberVariationPassword))
                {
                    valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                    valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }
                else
                {
                    valueEditText.TransformationMethod = null;
                }

                valueEditText.SetFilters(currentFilters.ToArray());
                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes)) { 
                var label = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_label);
                if (!string.IsNullOrEmpty(label)) {
                    LabelText = LocalizationManager.Translate(label);
                }
                a.Recycle();
            }         

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.midato_edit_text))
            {
                var decimalValues = a.GetBoolean(Resource.Styleable.midato_edit_text_decimal_values, false);

                // This block runs after the others, so decimal_values overrides the key listener
                // set from digits and the transformation chosen above, and it adds the password
                // variation to the input type.
                if (decimalValues)
                {
                    valueEditText.KeyListener = DigitsKeyListener.Instance;
                    InputType |= InputTypes.NumberVariationPassword;
                    valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                }
                a.Recycle();
            }

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            // The sender is the inner edit text, not this view.
            ValueChanged?.Invoke(valueEditText, e);
        }

        private void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnValueChanged(e);
            // For example, with the default bounds 4 characters hide the button, 5 show it and 16
            // hide it again; changing the bounds has no effect until the next text change.
            var charCount = valueEditText.Text.Length;
            actionButton.Visibility = charCount >= minCountToShow && charCount <= maxCountToShow ? ViewStates.Visible : ViewStates.Gone;
        }

        public void Alarm(bool show = true) {
            stackRowView.Alarm(show);
        }
    }
}
