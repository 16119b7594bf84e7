/*
 * Builds a labelled numeric entry field from an inflated layout, with a find-number button that is
 * shown only while the field is empty and ShowFindNumberButton is on. Initialize must run first in
 * every constructor, because it inflates the layout and looks up the child views that every
 * property and ParseAttributes then use. Text edits flow from the inner edit text through
 * ValueEditText_TextChanged, which refreshes the button and re-raises ValueChanged. A button tap
 * is re-raised as FindNumberAction. The showFindNumberButton flag is shared by the Value setter,
 * the ShowFindNumberButton setter and the text handler, and all three apply the same rule: empty
 * text means a visible button.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Graphics;
    using global::Android.Runtime;
    using global::Android.Text;
    using global::Android.Text.Method;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MidaToFieldFindNumberEditView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Raised for every change of the inner edit text, with that edit text rather than this
        /// view as the sender.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> ValueChanged;

        /// <summary>
        /// Raised when the find-number button is tapped; focus is cleared after the handlers
        /// return.
        /// </summary>
        public event EventHandler FindNumberAction;

        MidaToTextView labelTextView;
        MidaToEditText valueEditText;
        MidaToButton findNumberButton;
        MidaToStackRowView stackRowView;

        /// <summary>
        /// Holds the edit text's colour as inflated, so the Enabled setter can restore it after the
        /// field has been disabled.
        /// </summary>
        FieldValueStyleInfo enabledFieldValueStyleInfo;
        /// <summary>
        /// Defaults to true; while it is false, no code path in this class makes the button
        /// visible.
        /// </summary>
        private bool showFindNumberButton = true;

        public string LabelText
        {
            get
            {
                return this.labelTextView.Text;
            }
            set
            {
                this.labelTextView.Text = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueEditText.Text;
            }
            set
            {
                // Assigning Text also fires TextChanged, so ValueChanged is raised for values set
                // from code as well as for typing.
                this.valueEditText.Text = value;

                // Example: Value = "123" hides the button, and Value = "" or null shows it again;
                // when the flag is off, the button's visibility is left as it is.
                if (this.showFindNumberButton == true)
                {
                    findNumberButton.Visibility = !string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
                }
            }
        }     

        public string ValueHint
        {
            get
            {
                return this.valueEditText.Hint;
            }
            set
            {
                this.valueEditText.Hint = value;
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
                // Colours are swapped only on a real transition: a disabled field borrows the
                // label's current text colour, and re-enabling restores the colour captured in
                // Initialize.
                if (this.Enabled != value)
                {
                    if (value == false)
                    {
                        this.valueEditText.SetTextColor(new Color(labelTextView.CurrentTextColor));
                    }
                    else
                    {
                        this.valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                    }
                }

                // Base Enabled is assigned every time, and OnInterceptTouchEvent reads it to block
                // touches.
                base.Enabled = value;
            }
        }

        public bool ShowFindNumberButton
        {
            get
            {
                return showFindNumberButton;
            }
            set
            {
                // Turning the flag on re-applies the empty-value rule at once; turning it off
                // hides the button whatever the text is.
                showFindNumberButton = value;

                if (showFindNumberButton)
                {
                    findNumberButton.Visibility = !string.IsNullOrEmpty(this.valueEditText.Text) ? ViewStates.Gone : ViewStates.Visible;
                }
                else
                {
                    findNumberButton.Visibility = ViewStates.Gone;
                }
            }
        }

        public MidaToFieldFindNumberEditView(Context context) : base(context)
        {
            this.Initialize();
        }

        /// <summary>
        /// The runtime wrapper constructor also inflates, so the child fields are set on every
        /// construction path.
        /// </summary>
        public MidaToFieldFindNumberEditView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToFieldFindNumberEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
            // Attributes are parsed after Initialize because they write into the inflated edit
            // text and label.
            this.ParseAttributes(attrs);
        }

        public MidaToFieldFindNumberEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.Clickable = true;
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            // Inflating with this view as the root attaches the children to it, which is what
            // makes the FindViewById lookups below succeed.
            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.MidaToFieldFindNumberEditView, this);
            
            this.labelTextView = this.FindViewById<MidaToTextView>(Resource.Id.LabelTextView);
            this.valueEditText = this.FindViewById<MidaToEditText>(Resource.Id.ValueEditText);

            this.enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // Captured before ParseAttributes runs, so this is the colour from the layout and not
            // from any later SetTextColor call.
            this.enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.StackRowView);

            this.findNumberButton = this.FindViewById<MidaToButton>(Resource.Id.FindNumberButton);

            this.valueEditText.TextChanged += ValueEditText_TextChanged;

            this.findNumberButton.Click += FindNumberButton_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The first block reads the find-number styleable: digits, inputType and maxLength.
            using (var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldFindNumberEditViewAttributes))
            {
                var digits = a.GetString(Resource.Styleable.MidaToStackFieldFindNumberEditViewAttributes_android_digits);
                if (!string.IsNullOrEmpty(digits))
                {
                    // A non-empty android:digits replaces the key listener, so only those
                    // characters can be typed.
                    this.valueEditText.KeyListener = DigitsKeyListener.GetInstance(digits);
                }

                // -1 is the default returned when inputType is absent, and it serves as the "not
                // set" marker.
                var inputType = (InputTypes)a.GetInteger(Resource.Styleable.MidaToStackFieldFindNumberEditViewAttributes_android_inputType, -1);

                if ((int)inputType != -1)
                {
                    // The attribute is OR-ed into the inflated input type rather than replacing
                    // it, so flags from the layout stay.
                    this.valueEditText.InputType |= inputType;
                }

                /* Determines when the number only edit text is also has a 
                 * numeric password input type. */
                if ((this.valueEditText.InputType).HasFlag(InputTypes.NumberVariationPassword)
                    && (this.valueEditText.InputType).HasFlag(InputTypes.ClassNumber))
                {
                    this.valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                    this.valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }

                // -1 again means absent; 0 passes the check and adds a length filter of zero,
                // which rejects all input.
                int maxChars = a.GetInt(Resource.Styleable.MidaToStackFieldFindNumberEditViewAttributes_android_maxLength, -1);

                if (maxChars > -1)
                {
                    List<IInputFilter> inputFilters = null;
                    if (this.valueEditText.GetFilters() != null)
                    {
                        inputFilters = this.valueEditText.GetFilters().ToList();
                    }
                    else
                    {
                        inputFilters = new List<IInputFilter>();
                    }

                    // Any existing length filter is dropped so that only the attribute's limit
                    // applies, while other filters keep their order. Example: filters [A,
                    // LengthFilter(20)] with maxLength 8 become [A, LengthFilter(8)].
                    inputFilters.RemoveAll((IInputFilter f) =>
                    {
                        return f is InputFilterLengthFilter;
                    });

                    inputFilters.Add(new InputFilterLengthFilter(maxChars));

                    this.valueEditText.SetFilters(inputFilters.ToArray());
                }

                a.Recycle();
            }

            // The shared stack-field styleable supplies labelKey; the label is set through
            // LocalizationManager.Translate only when a non-empty key is given.
            using (var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelKey = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelKey);

                if (!string.IsNullOrEmpty(labelKey))
                {
                    this.LabelText = LocalizationManager.Translate(labelKey);
                }

                a.Recycle();
            }
        }

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            var handler = this.ValueChanged;

            if (handler != null)
            {
                handler(this.valueEditText, e);
            }
        }

        protected void OnFindNumberAction()
        {
            var handler = this.FindNumberAction;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Clearing focus on a layout clears it on its focused child, here normally the edit
            // text, after all handlers have run.
            this.ClearFocus();
        }

        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (showFindNumberButton)
            {
                this.findNumberButton.Visibility = !string.IsNullOrEmpty(this.valueEditText.Text) ? ViewStates.Gone : ViewStates.Visible;
            }

            // ValueChanged is raised whether or not the button logic ran.
            this.OnValueChanged(e);
        }

        protected void FindNumberButton_Click(object sender, EventArgs e)
        {
            OnFindNumberAction();
        }

        #region Override

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled takes every touch away from the children, so the edit
            // text and button cannot be used; when enabled, normal dispatch applies.
            return !this.Enabled
                   || base.OnInterceptTouchEvent(ev);
        }

        #endregion Override

        #region Validation

        public void Alarm(bool show = true)
        {
            // The alarm state is kept by the stack row view; this view only forwards the flag.
            stackRowView.Alarm(show);
        }

        #endregion Validation
    }
}
