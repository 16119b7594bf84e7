/*
 * A labelled numeric edit field with a button that flips the sign of the number typed in it.
 * Typing and sign flips both parse the text with NumbersManager into a nullable double, which is
 * passed to ValueChangedAction and then ValueChanged. The inner edit text's editor action and
 * after-text-changed events are raised again with this view as the sender. Initialize inflates the
 * layout and finds the child views, and it must run before any property is used; the constructors
 * that take attributes then read the label and separator settings. Enabled and FakeDisable both
 * switch the value's text colour between the label's colour and the colour captured during
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToEditFieldWithChangeSignButton: LinearLayout, IValidationField
    {
        public event Action<MidaToEditFieldWithChangeSignButton, TextView.EditorActionEventArgs> EditorAction;
        public event EventHandler RowClicked;
        public event EventHandler<Double?> ValueChanged;
        public event Action<MidaToEditFieldWithChangeSignButton, Double?> ValueChangedAction;
        public event Action<MidaToEditFieldWithChangeSignButton, AfterTextChangedEventArgs> AfterTextChanged; 

        /// <summary>
        /// Read only by the FakeDisable getter. Unlike Enabled, FakeDisable does not block touches;
        /// it only changes the text colour.
        /// </summary>
        private bool fakeDisable;

        private MidaToTextView labelTextView;
        private MidaToEditText valueTextView;

        private Button changeSignButton;

        private MidaToStackRowView stackRowView;
        private View separatoView;

        /// <summary>
        /// Holds the value's text colour as it was at Initialize, before any disabling, so that
        /// re-enabling can restore it.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        public string LabelText
        {
            get
            {
                return labelTextView.Text;
            }
            set
            {
                labelTextView.Text = value;
            }
        }

        public string Value
        {
            get
            {
                return valueTextView.Text;
            }
            set
            {
                valueTextView.Text = value;

                // When the field has focus, the cursor moves to the end of the new text. Setting
                // the text while focused also fires TextChanged, so listeners get the new value.
                if (valueTextView.IsFocused)
                    valueTextView.SetSelection(valueTextView.Text.Length);
            }
        }

        public string ValueHint
        {
            get
            {
                return valueTextView.Hint;
            }
            set
            {
                valueTextView.Hint = value;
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
                // The colour changes only when the state really changes, so setting the current
                // state again leaves any colour set by FakeDisable alone.
                if(base.Enabled != value)
                {
                    if (!value)
                    {
                        // Disabled values take on the label's current colour so that they look
                        // inactive.
                        valueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                    }
                    else
                    {
                        valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                    }
                }

                base.Enabled = value;
            }
        }

        public InputTypes InputType
        {
            get
            {
                return valueTextView.InputType;
            }
            set
            {
                valueTextView.InputType = value;
            }
        }

        public bool FakeDisable
        {
            get
            {
                return this.fakeDisable;
            }
            set
            {
                this.fakeDisable = value;
                if (value == true)
                {
                    valueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                }
                else
                {
                    valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                }

                this.fakeDisable = value;
            }
        }

        public Boolean IsErasable
        {
            get; set;
        }

        public global::Android.Text.Method.ITransformationMethod TransformationMethod
        {
            get
            {
                return valueTextView.TransformationMethod;
            }
            set
            {
                valueTextView.TransformationMethod = value;
            }
        }

        #region Construct

        public MidaToEditFieldWithChangeSignButton(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToEditFieldWithChangeSignButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Initialize also runs here, so a view built from a Java handle still has its child
            // views and handlers.
            Initialize();
        }

        public MidaToEditFieldWithChangeSignButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();

            // This must come after Initialize because it writes to LabelText and to the separator
            // view.
            ParseAttributes(attrs);
        }

        public MidaToEditFieldWithChangeSignButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();

            ParseAttributes(attrs);
        }

        #endregion

        protected void Initialize()
        {
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            // Inflates the layout into this view, which lets the FindViewById calls below find the
            // child views.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.midato_edit_field_with_change_sign_button, this);

            this.labelTextView = this.FindViewById<MidaToTextView>(Resource.Id.labelTextView);

            this.valueTextView = this.FindViewById<MidaToEditText>(Resource.Id.valueTextView);

            this.enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // Taken straight after inflating, before Enabled or FakeDisable can recolour the text.
            this.enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.midaToStackRowView);

            this.separatoView = this.FindViewById<View>(Resource.Id.separatoView);

            this.changeSignButton = this.FindViewById<Button>(Resource.Id.changeSignButton);

            this.valueTextView.TextChanged += ValueEditText_TextChanged;
            this.valueTextView.FocusChange += ValueEditFocusChanged;
            this.valueTextView.EditorAction += ValueEditEditorAction;
            this.valueTextView.AfterTextChanged += ValueEditAfterTextChanged;

            this.changeSignButton.Click += ChangeSignButton_Click;
        }

        private void ValueEditAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            AfterTextChanged?.Invoke(this, e);
        }

        private void ValueEditEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            EditorAction?.Invoke(this, e);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The label is translated through LocalizationManager only when it is non-empty.
            // dontShowSeparator defaults to false, so the separator stays visible unless the
            // attribute is set.
            using (TypedArray typedArray = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var label = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_label);
                if (!string.IsNullOrEmpty(label))
                {
                    this.LabelText = LocalizationManager.Translate(label);
                }

                if (typedArray.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_dontShowSeparator, false))
                {
                    this.separatoView.Visibility = ViewStates.Gone;
                }

                typedArray.Recycle();
            }
        }

        /// <summary>
        /// Appends the filter instead of replacing the existing ones. If GetFilters returns null,
        /// the list starts empty.
        /// </summary>
        public void AddInputFilter(IInputFilter inputFilter)
        {
            var filters = valueTextView.GetFilters()?.ToList();
            if (filters is null)
                filters = new List<IInputFilter>();

            filters.Add(inputFilter);

            valueTextView.SetFilters(filters.ToArray());
        }

        /// <summary>
        /// Both events get this view and the same value, and ValueChangedAction always runs before
        /// ValueChanged.
        /// </summary>
        protected void OnValueChanged(Double? value)
        {
            ValueChangedAction?.Invoke(this, value);
            ValueChanged?.Invoke(this, value);
        }

        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only edits made while the field has focus are reported. Text set from code while the
            // field is unfocused raises nothing, which is why the sign button raises its event
            // itself.
            if (!valueTextView.IsFocused)
                return;

            this.OnValueChanged(NumbersManager.ConvertToNullable<double>(this.valueTextView.Text));
        }

        private void ValueEditFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            
        }

        private void ChangeSignButton_Click(object sender, EventArgs e)
        {
            // Example: if the text parses to 12.5, Value becomes the current culture's string for
            // -12.5, and listeners receive -12.5.
            var value = NumbersManager.ConvertToNullable<double>(valueTextView.Text);
            if(value.HasValue)
            {
                // Focus is cleared first, so the Value assignment below does not fire a second
                // report through TextChanged and does not move the cursor.
                valueTextView.ClearFocus();

                this.Value = (-value.Value).ToString();

                this.OnValueChanged(-value.Value);

                // Hides the soft keyboard, since after a sign flip the field no longer has focus.
                var inputManager = (InputMethodManager)valueTextView.Context.GetSystemService(Context.InputMethodService);

                inputManager.HideSoftInputFromWindow(valueTextView.WindowToken, 0);
            }
            else
            {
                // When the text does not parse, the text is left as it is and listeners receive
                // null.
                this.OnValueChanged(null);
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While the view is disabled, every touch is intercepted, so neither the edit text nor
            // the sign button gets it. While enabled, the base decides.
            return (!this.Enabled || base.OnInterceptTouchEvent(ev));
        }

        public void Alarm(bool show = true)
        {
            // The validation highlight is drawn by the stack row view, not by the edit text.
            this.stackRowView.Alarm(show);
        }
    }
}
