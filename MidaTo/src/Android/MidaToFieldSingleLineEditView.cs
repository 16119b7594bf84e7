/*
 * Builds a labelled single-line input field by inflating a layout into a vertical LinearLayout and
 * wiring up its label, edit text, stack row and optional plus/minus step buttons. Constructors
 * that receive layout attributes read them into private fields first, then inflate the children,
 * then apply the stored values, because the children only exist after inflation. Text typed while
 * the field is focused, and step-button presses that change the value, are reported through
 * ValueChanged. Disabling the field swaps the text color for the label's color and removes the key
 * listener; re-enabling restores both. DecimalKeyListener limits typed text to an optional sign,
 * digits and an optional decimal mark, derived from a digits string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToFieldSingleLineEditView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Attribute values read by ParseAttributes and consumed by ApplyAttributes; -1 for the
        /// length and the input type means the attribute was absent, and _digits stays null when no
        /// digits string is given.
        /// </summary>
        private int _maxLength;
        private string _digits;
        private InputTypes _inputType;
        private bool _password;
        private string labelText;
        private bool _onlyNumbersKeyboard;

        public event EventHandler<TextChangedEventArgs> ValueChanged;

        private LinearLayout numericUpDownSection;
        private FrameLayout plusButton;
        private FrameLayout minusButton;

        /// <summary>
        /// Holds the last value read or written through MaxLength; the edit text's filters remain
        /// the source the getter reads from.
        /// </summary>
        private int maxLength;
        private MidaToTextView labelTextView;
        private MidaToEditText valueEditText;
        private MidaToStackRowView stackRowView;
        /// <summary>
        /// Key listener taken from the edit text on disable and put back on enable, since a null
        /// listener is what stops key input.
        /// </summary>
        private IKeyListener baseIKeyListener;
        /// <summary>
        /// Text color of the enabled state, captured at the end of ApplyAttributes or on the first
        /// disable, and reapplied on re-enable.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        /// <summary>
        /// Compared against the step buttons' tags after the tag text is parsed as hexadecimal.
        /// </summary>
        private const int PLUS_TAG = 0x2B;
        private const int MINUS_TAG = 0x2D;

        /// <summary>
        /// Reads back from the label view once it exists, so text set directly on that view is
        /// returned; before inflation the field alone holds the value.
        /// </summary>
        public string LabelText
        {
            get
            {
                if (labelTextView != null)
                {
                    labelText = labelTextView.Text;
                }
                return labelText;
            }
            set
            {
                labelText = value;
                if (labelTextView != null)
                {
                    labelTextView.Text = labelText;
                }
            }
        }

        public string Value
        {
            get
            {
                return valueEditText.Text;
            }

            set
            {
                valueEditText.Text = value;
            }
        }

        /// <summary>
        /// The section's visibility is the only state; Gone rather than Invisible, so the hidden
        /// buttons take no space.
        /// </summary>
        public bool StepUpDownMode
        {
            get
            {
                return numericUpDownSection.Visibility == ViewStates.Visible;
            }
            set
            {
                numericUpDownSection.Visibility = (value) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public string ValueHint
        {
            get
            {
                return valueEditText.Hint;
            }

            set
            {
                valueEditText.Hint = value;
            }
        }

        /// <summary>
        /// The styling swap runs only on an actual transition, so repeated calls with the same
        /// value don't redo it, while base.Enabled is still assigned on every call.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                if (Enabled != value)
                {
                    if (!value)
                    {
                        // Null here only when ApplyAttributes never ran, as with the constructors
                        // that take no attributes.
                        if (enabledFieldValueStyleInfo == null)
                        {
                            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
                            enabledFieldValueStyleInfo.TextColor = new global::Android.Graphics.Color(valueEditText.CurrentTextColor);
                        }
                        // The label's current color serves as the disabled text color, and long
                        // text is set to truncate at the end.
                        valueEditText.SetTextColor(new global::Android.Graphics.Color(labelTextView.CurrentTextColor));
                        valueEditText.Ellipsize = TextUtils.TruncateAt.End;
                        if (valueEditText.KeyListener != null)
                        {
                            baseIKeyListener = valueEditText.KeyListener;
                        }

                        // With no key listener the text stays visible but can't be changed by key
                        // input.
                        valueEditText.KeyListener = null;
                    }
                    else
                    {
                        valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueEditText.Ellipsize = null;
                        if (baseIKeyListener != null)
                        {
                            valueEditText.KeyListener = baseIKeyListener;
                        }
                    }
                }
                base.Enabled = value;
            }

            get
            {
                return base.Enabled;
            }
        }

        public global::Android.Text.InputTypes InputType 
        {
            get { return valueEditText.InputType; }
            set { valueEditText.InputType = value; }
        }


        /// <summary>
        /// Returns the limit of the first InputFilterLengthFilter on the edit text, or -1 when
        /// there is none.
        /// </summary>
        public int MaxLength
        {
            get
            {
                maxLength = -1;
                var inputFilters = valueEditText.GetFilters();
                if (inputFilters != null)
                {
                    var inputFilterLengthFilter = inputFilters.FirstOrDefault(x => x is InputFilterLengthFilter);
                    if (inputFilterLengthFilter != null)
                    {
                        maxLength = (inputFilterLengthFilter as InputFilterLengthFilter).Max;
                    }
                }
                return maxLength;
            }
            // Replaces the first length filter with one for the new value and keeps every other
            // filter; -1 or below only removes the limit. For example, setting 10 on filters [A,
            // length 5] leaves [A, length 10].
            set
            {
                maxLength = value;
                List<IInputFilter> filtersList = null;
                var inputFilters = valueEditText.GetFilters();
                if (inputFilters != null)
                {
                    var inputFilterLengthFilter = inputFilters.FirstOrDefault(x => x is InputFilterLengthFilter);
                    filtersList = inputFilters.ToList();
                    if (inputFilterLengthFilter != null)
                    {
                        filtersList.Remove(inputFilterLengthFilter);
                    }
                }
                else
                {
                    filtersList = new List<IInputFilter>();
                }

                if (maxLength > -1)
                {
                    filtersList.Add(new InputFilterLengthFilter(maxLength));
                }

                valueEditText.SetFilters(filtersList.ToArray());
            }
        }

        public MidaToFieldSingleLineEditView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldSingleLineEditView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Attributes are parsed before Initialize so their values wait in fields, and
        /// ApplyAttributes runs last because it writes to the inflated children.
        /// </summary>
        public MidaToFieldSingleLineEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ParseAttributes(attrs);
            Initialize();
            ApplyAttributes();
        }

        public MidaToFieldSingleLineEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            ParseAttributes(attrs);
            Initialize();
            ApplyAttributes();
        }

        /// <summary>
        /// Inflates the layout with this view as root so FindViewById reaches the children, then
        /// subscribes the text and step handlers once per constructor call.
        /// </summary>
        protected void Initialize()
        {
            Clickable = true;
            Orientation = global::Android.Widget.Orientation.Vertical;
            
            var inflatedView = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.midato_fo_single_line_edit, this);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueEditText = FindViewById<MidaToEditText>(Resource.Id.valueEditText);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.midaToStackRowView);
            numericUpDownSection = FindViewById<LinearLayout>(Resource.Id.numericUpDownSection);
            plusButton = FindViewById<FrameLayout>(Resource.Id.plusButton);
            minusButton = FindViewById<FrameLayout>(Resource.Id.minusButton);

            valueEditText.TextChanged += ValueEditText_TextChanged;
            plusButton.Click += StepButtonsClick;
            minusButton.Click += StepButtonsClick;
        }

        /// <summary>
        /// Steps the integer value for whichever button was tapped; text that is neither an integer
        /// nor blank leaves the value untouched.
        /// </summary>
        private void StepButtonsClick(object sender, EventArgs e)
        {
            var button = sender as FrameLayout;
            if (button != null && button.Tag != null)
            {
                int value;
                // Blank text counts as 0 because TryParse sets value to 0 when it fails, so plus
                // on an empty field yields 1.
                if (int.TryParse(valueEditText.Text, out value) || string.IsNullOrWhiteSpace(valueEditText.Text))
                {
                    // The tag text is parsed as base 16, so a tag of "2B" yields 0x2B and matches
                    // PLUS_TAG; tag text that isn't hexadecimal makes Convert.ToInt32 throw.
                    switch (Convert.ToInt32(button.Tag.ToString(), 16))
                    {
                        case PLUS_TAG:
                            value++;
                            Value = value.ToString();
                            // Raised explicitly because ValueEditText_TextChanged forwards only
                            // while the edit text is focused with a visible cursor, which a button
                            // tap need not satisfy; the args carry the new text with zero start
                            // and lengths.
                            OnValueChanged(new TextChangedEventArgs(value.ToString().ToCharArray(), 0, 0, 0));
                            break;
                        case MINUS_TAG:
                            // Minus stops at 1: from 2 it yields 1, while 1, 0, blank text or any
                            // negative number leave the value as it is.
                            if (value <= 1)
                            {
                                return;
                            }
                            value--;
                            Value = value.ToString();
                            OnValueChanged(new TextChangedEventArgs(value.ToString().ToCharArray(), 0, 0, 0));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the parsed attribute values onto the edit text, starting from the filters the
        /// layout already set so they are kept next to the new length filter.
        /// </summary>
        private void ApplyAttributes()
        {
            // handling specials first
            List<IInputFilter> filtersList = null;
            if (valueEditText.GetFilters() != null)
            {
                filtersList = valueEditText.GetFilters().ToList();
            }
            else
            {
                filtersList = new List<IInputFilter>();
            }

            // -1 is the default ParseAttributes uses when the length attribute is absent.
            if (_maxLength > -1)
            {
                filtersList.Add(new InputFilterLengthFilter(_maxLength));
            }

            // -1 marks a missing inputType attribute; any given type replaces the layout's
            // existing type.
            if (_inputType != (InputTypes)(-1))
            {
                valueEditText.InputType = _inputType;
            }

            // A digits string installs a DecimalKeyListener; an Android TextView takes its input
            // type from a key listener when one is assigned.
            if (!string.IsNullOrEmpty(_digits))
            {
                valueEditText.KeyListener = new DecimalKeyListener(_digits);
            }

            // Password takes priority over the numeric case, and both switch the typeface to
            // FontsManager.arialBold.
            if(_password)
            {
                valueEditText.TransformationMethod = new PasswordTransformationMethod();
                valueEditText.SetTypeface(FontsManager.arialBold, global::Android.Graphics.TypefaceStyle.Normal);
            }
            else if (valueEditText.InputType.HasFlag(InputTypes.ClassNumber) && valueEditText.InputType.HasFlag(InputTypes.NumberFlagDecimal))
            {
                // Decimal numeric input gets NumericKeyboardTransformationMethod, which shows the
                // text unchanged.
                valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                valueEditText.SetTypeface(FontsManager.arialBold, global::Android.Graphics.TypefaceStyle.Normal);
            }

            valueEditText.SetFilters(filtersList.ToArray());

            // Runs after the digits branch, so this flag replaces any DecimalKeyListener with the
            // plain DigitsKeyListener; the decimal flag is OR-ed in after the listener is set
            // because assigning a listener resets the input type.
            if (_onlyNumbersKeyboard)
            {
                valueEditText.KeyListener = DigitsKeyListener.Instance;
                InputType |= InputTypes.NumberFlagDecimal;
                valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
            }

            // Captured after all styling so the stored color matches the enabled look that the
            // Enabled setter restores.
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new global::Android.Graphics.Color(valueEditText.CurrentTextColor);
            
            // labelText was filled during ParseAttributes, before the label view existed, so it is
            // copied in here.
            if (!string.IsNullOrEmpty(labelText))
            {
                labelTextView.Text = labelText;
            }
        }

        /// <summary>
        /// Reads values by index from three styleable groups into fields only, touching no child
        /// view since it runs before Initialize; each TypedArray is recycled inside its using
        /// block.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes))
            {
                _maxLength = attributes.GetInt(2, -1);
                _digits = attributes.GetString(3);
                _inputType = (InputTypes)attributes.GetInteger(4, -1);
                _password = attributes.GetBoolean(1, false);

                attributes.Recycle();
            }

            using (TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelTextResource = attributes.GetString(1);
                if (!string.IsNullOrEmpty(labelTextResource))
                {
                    // The raw attribute string goes through LocalizationManager.Translate, and the
                    // result is what the label will show.
                    labelText = LocalizationManager.Translate(labelTextResource);
                }

                attributes.Recycle();
            }

            using (TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.midato_edit_text))
            {
                _onlyNumbersKeyboard = attributes.GetBoolean(1, false);
                attributes.Recycle();
            }
        }

        /// <summary>
        /// Detaches this view's text-changed handler for the assignment so ValueChanged isn't
        /// raised, then reattaches it.
        /// </summary>
        public void SetValueWithoutEvent(string value)
        {
            valueEditText.TextChanged -= ValueEditText_TextChanged;
            valueEditText.Text = value;
            valueEditText.TextChanged += ValueEditText_TextChanged;
        }

        /// <summary>
        /// Appends to the current filters rather than replacing them, so an existing length filter
        /// stays in effect.
        /// </summary>
        public void AddInputFilter(IInputFilter inputFilter)
        {
            var inputFilters = valueEditText.GetFilters().ToList();
            if (inputFilters == null)
            {
                inputFilters = new List<IInputFilter>();
            }

            inputFilters.Add(inputFilter);
            valueEditText.SetFilters(inputFilters.ToArray());
        }

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            var handler = ValueChanged;
            handler?.Invoke(this, e);
        }

        #region Events
        /// <summary>
        /// Forwards only edits made while the edit text has focus and a visible cursor, so
        /// assigning Value on an unfocused field raises no ValueChanged.
        /// </summary>
        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (valueEditText.IsFocused && valueEditText.IsCursorVisible)
            {
                OnValueChanged(e);
            }
        }

        /// <summary>
        /// While the field is disabled, every touch is intercepted here, so the edit text and step
        /// buttons inside never receive it.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return !Enabled || base.OnInterceptTouchEvent(ev);
        }
        #endregion

        /// <summary>
        /// Shows or hides the alarm; the show argument is passed on to the inner stack row.
        /// </summary>
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }
    }

    /// <summary>
    /// Returns the source text unchanged, so nothing is masked even though the base type is
    /// PasswordTransformationMethod.
    /// </summary>
    public class NumericKeyboardTransformationMethod : PasswordTransformationMethod
    {
        public override Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, View view)
        {
            return source;
        }
    }

    /// <summary>
    /// Accepts an edit only if the resulting text matches an optional sign, digits, an optional
    /// decimal mark and more digits, with the sign and mark characters taken from the digits
    /// string.
    /// </summary>
    public class DecimalKeyListener : DigitsKeyListener
    {
        /// <summary>
        /// Reports signed decimal number input, which the edit text adopts when this listener is
        /// assigned.
        /// </summary>
        public override InputTypes InputType
        {
            get
            {
                return InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
            }
        }

        char[] digits;
        Regex regex;

        /// <summary>
        /// Only '-', '+', '.' and ',' in the digits string shape the pattern; the full string is
        /// also returned by GetAcceptedChars. For example, "0123456789-." gives the pattern
        /// ^([-]?\d*[.]?\d*)$.
        /// </summary>
        public DecimalKeyListener(String digits) : base()
        {
            var numberSigns = new List<string>();
            var decimalSigns = new List<string>();
            if (digits != null)
            {
                if (digits.Contains("-"))
                {
                    numberSigns.Add("-");
                }
                if (digits.Contains("+"))
                {
                    numberSigns.Add("+");
                }
                if (digits.Contains("."))
                {
                    decimalSigns.Add(".");
                }
                if (digits.Contains(","))
                {
                    decimalSigns.Add(",");
                }

                this.digits = digits.ToCharArray();
            }
            else
            {
                this.digits = new char[0];
            }

            var numberSignsRegexGroupItem = string.Empty;
            var decimalSignsRegexGroupItem = string.Empty;

            if (numberSigns.Count > 0)
            {
                numberSignsRegexGroupItem = "[";
                foreach (var numberSign in numberSigns)
                {
                    numberSignsRegexGroupItem += numberSign;
                }
                numberSignsRegexGroupItem += "]?";
            }

            if (decimalSigns.Count > 0)
            {
                decimalSignsRegexGroupItem = "[";
                foreach (var decimalSign in decimalSigns)
                {
                    decimalSignsRegexGroupItem += decimalSign;
                }
                decimalSignsRegexGroupItem += "]?";
            }

            // Every part is optional, so the empty string matches and clearing the field is
            // accepted; with no sign or mark characters the pattern allows digits only.
            regex = new Regex($"^({numberSignsRegexGroupItem}\\d*{decimalSignsRegexGroupItem}\\d*)$");
        }

        protected override char[] GetAcceptedChars()
        {
            return digits;
        }

        /// <summary>
        /// Builds the text the edit would produce and tests it against the pattern; null keeps the
        /// source as typed, while an empty sequence drops it. With the pattern above, typing "."
        /// after "12" gives "12." and is accepted, but typing "-" between 1 and 2 gives "1-2" and
        /// is rejected.
        /// </summary>
        public override Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var res = string.Empty;

            // An insertion at or past the end only appends; otherwise the replaced range from
            // dstart to dend is removed before the source is inserted.
            if (dstart >= dest.Length())
            {
                res = dest.ToString().Insert(dstart, source.ToString());
            }
            else
            {
                res = dest.ToString().Remove(dstart, dend - dstart);
                res = res.Insert(dstart, source.ToString());
            }

            var match = regex.Match(res);
            if (match.Success)
            {
                return null;
            }

            return global::Android.Runtime.CharSequence.ArrayFromStringArray(new string[] { "" })[0];
        }
    }
}
