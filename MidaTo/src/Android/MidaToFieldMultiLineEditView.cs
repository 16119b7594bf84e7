/*
 * Shows a labelled text entry row whose look and behaviour come mostly from layout attributes.
 * ParseAttributes stores them in fields, Initialize inflates a horizontal or vertical layout and
 * finds the child views, and ApplyAttributes pushes the stored values into the edit text. Because
 * of this, the attribute constructors parse before initializing, while the other constructors run
 * with the field defaults. Text changes reach OnValueChanged, which raises ValueChanged and keeps
 * the erase button in step with IsErasable. With auto-link on, links are tappable while the box is
 * unfocused and normal cursor movement returns while it is focused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Text.Util;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Java.Util;
using Newtonsoft.Json.Linq;
using ZXing.QrCode;

namespace MidaTo.Android
{
    public class MidaToFieldMultiLineEditView : LinearLayout, IValidationField
    {
        #region Attributes

        /// <summary>
        /// Initialize compares _labelsOrientation against this value. Any other string selects the
        /// horizontal layout.
        /// </summary>
        public const string LABELS_VERTICAL = "vertical";
        public const string LABELS_HORIZONTAL = "horizontal";

        private string _labelsOrientation = LABELS_HORIZONTAL;
        
        private bool _isMultiLine = true;
        /// <summary>
        /// ApplyAttributes turns 0 or a negative value into int.MaxValue, meaning no line limit.
        /// </summary>
        private int _maxLines;
        /// <summary>
        /// Holds -1 when the attribute is absent. ApplyAttributes skips -1 and any value that is
        /// not a single ImeAction member.
        /// </summary>
        private int _imeOptions;
        /// <summary>
        /// -1 means no length limit, because the MaxLength setter only adds a filter for values
        /// above -1.
        /// </summary>
        private int _maxLength = -1;
        private string _digits;

        private string _labelText;
        private string _hintLocalizationKey;

        /// <summary>
        /// Holds -1 cast to InputTypes when the attribute is absent, and ApplyAttributes then
        /// leaves the input type alone. With the plain constructors it stays 0, and OR-ing 0 onto
        /// the input type changes nothing.
        /// </summary>
        private InputTypes _inputType;

        bool _isErasable;

        MidaToTextView labelTextView;
        MidaToEditText valueEditText;
        MidaToStackRowView stackRowView;
        /// <summary>
        /// Stores the text colour captured at the end of ApplyAttributes, which the Enabled setter
        /// restores when the field is re-enabled.
        /// </summary>
        FieldValueStyleInfo enabledFieldValueStyleInfo;
        FrameLayout eraseFrameLayout;

        public event EventHandler<TextChangedEventArgs> ValueChanged;
        public event EventHandler EraseClicked;

        public string LabelText
        {
            get => labelTextView.Text;
            set
            {
                labelTextView.Text = value;
            }
        }

        public bool AllowColorChange
        {
            get => allowColorChange;
            set => allowColorChange = value;
        }

        public bool SingleLine
        {
            set => valueEditText.SetSingleLine(value);
        }

        public string Value
        {
            get => valueEditText.Text;
            set
            {
                // The default locale is en-US during the write only; the process-wide default is
                // restored afterwards.
                var locale = Locale.Default;
                Locale.Default = new Locale("en", "us");
                valueEditText.Text = value;
                Locale.Default = locale;
            }
        }

        public string ValueHint
        {
            get => valueEditText.Hint;
            set => valueEditText.Hint = value;
        }

        public override bool Enabled
        { 
            get => base.Enabled;
            set
            {
                // Colours change only on a real transition, so setting the same state twice does
                // not overwrite a colour set through ValueColor.
                if (base.Enabled != value)
                {
                    if (allowColorChange)
                    {
                        if (!value)
                        {
                            // Disabling copies the label's current colour onto the value. For
                            // example, a grey label makes the disabled value grey as well.
                            valueEditText.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        }
                        else
                        {
                            valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        }
                    }
                }

                base.Enabled = value;

                // With auto-link on, long-click and focus follow the enabled state, and this runs
                // even when the state did not change.
                if (useAutoLink)
                {
                    valueEditText.LongClickable = base.Enabled;
                    valueEditText.Focusable = base.Enabled;
                }
                 
            }
        }

        public Color ValueColor
        {
            get => new Color(valueEditText.CurrentTextColor);
            set => valueEditText.SetTextColor(value);
        }

        bool useAutoLink;

        public bool UseAutoLink
        {
            get => useAutoLink;
            set
            {
                useAutoLink = value;

                if (useAutoLink)
                {
                    // Only a true value applies the link settings and ties long-click and focus to
                    // the enabled state.
                    UpdateUseAutoLink();

                    valueEditText.LongClickable = base.Enabled;
                    valueEditText.Focusable = base.Enabled;
                }
            }
        }

        /// <summary>
        /// Both accessors write this backing field. The getter recomputes it from the edit text's
        /// filters on every read.
        /// </summary>
        int maxLength;
        public int MaxLength
        {
            get
            {
                maxLength = -1;

                var inputFilters = valueEditText.GetFilters();

                if (inputFilters != null)
                {
                    // The first length filter found wins, and the getter returns -1 when the edit
                    // text has none.
                    var info = inputFilters.FirstOrDefault(x => x is InputFilterLengthFilter);

                    if (info != null)
                    {
                        maxLength = (info as InputFilterLengthFilter).Max;
                    }
                }

                return maxLength;
            }
            set
            {
                maxLength = value;

                List<IInputFilter> inputFilters = null;

                // Existing filters are kept, and any new length filter is appended after them.
                if (valueEditText.GetFilters() != null)
                {
                    inputFilters = valueEditText.GetFilters().ToList();
                }
                else
                {
                    inputFilters = new List<IInputFilter>();
                }

                // For example, MaxLength = 20 appends a 20-character filter, while -1 (the
                // ApplyAttributes default) appends nothing.
                if (maxLength > -1)
                {
                    inputFilters.Add(new InputFilterLengthFilter(maxLength));
                }

                valueEditText.SetFilters(inputFilters.ToArray());
            }
        }

        public void FontLogic()
        {
            // Uses fontName while the field has text and hintFontName while it is empty. The
            // typeface is only set again when the loaded instance differs from the current one.
            var typeface = FontsManager.LoadByName(!string.IsNullOrEmpty(Value) ? fontName : hintFontName);
            if (valueEditText.Typeface != typeface)
                valueEditText.SetTypeface(typeface, TypefaceStyle.Normal);
        }

        public bool IsErasable
        {
            get => _isErasable;
            set
            {
                _isErasable = value;

                // The erase button shows only when the field is erasable and already holds text.
                // OnValueChanged keeps this in step as the text changes.
                if (_isErasable)
                {
                    if (!String.IsNullOrEmpty(Value))
                    {
                        eraseFrameLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        eraseFrameLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    eraseFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        #endregion

        #region Constructors

        bool allowColorChange = true;

        public MidaToFieldMultiLineEditView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldMultiLineEditView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldMultiLineEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ParseAttributes(attrs);

            Initialize();
        }

        public MidaToFieldMultiLineEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            ParseAttributes(attrs);

            Initialize();
        }

        string fontName;

        /// <summary>
        /// These setters only store names for FontLogic. ApplyAttributes copied both names into the
        /// edit text during construction, so later assignments do not reach the edit text.
        /// </summary>
        public string FontName
        {
            set => fontName = value;
        }

        string hintFontName;

        public string HintFontName
        {
            set => hintFontName = value;
        }

        protected void Initialize()
        {
            this.Clickable = true;

            Orientation = Orientation.Vertical;

            var layoutInflater = LayoutInflater.FromContext(Context);

            // For the attribute constructors, _labelsOrientation is already set here because
            // ParseAttributes ran first.
            if (_labelsOrientation == LABELS_VERTICAL)
            {
                layoutInflater.Inflate(Resource.Layout.widget_midato_stack_field_edittext_vertical, this);
            }
            else
            {
                layoutInflater.Inflate(Resource.Layout.widget_midato_stack_field_edittext, this);
            }

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.midatotextview_label);
            valueEditText = FindViewById<MidaToEditText>(Resource.Id.midatoedittext_value);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.midatostackrowview);

            eraseFrameLayout = FindViewById<FrameLayout>(Resource.Id.erase_framelayout);
            eraseFrameLayout.Click += EraseFrameLayout_Click;

            valueEditText.TextChanged += ValueEditText_TextChanged;

            // This check sees the input type from the inflated layout, before ApplyAttributes ORs
            // in the attribute's input type. Only a number-class password gets the numeric
            // transformation and the bold font.
            if (valueEditText.InputType.HasFlag(InputTypes.ClassNumber)
                && valueEditText.InputType.HasFlag(InputTypes.NumberVariationPassword))
            {
                valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
            }

            ApplyAttributes();
        }
        
        void ApplyAttributes()
        {
            // Runs the MaxLength setter, which adds a length filter only when the attribute gave 0
            // or more.
            MaxLength = _maxLength;

            if (!string.IsNullOrEmpty(_labelText))
            {
                LabelText = _labelText;
            }

            if (!string.IsNullOrEmpty(_hintLocalizationKey))
            {
                ValueHint = LocalizationManager.Translate(_hintLocalizationKey);
            }

            if (!string.IsNullOrEmpty(_digits))
            {
                // A digits attribute replaces the key listener, so only the listed characters can
                // be typed.
                valueEditText.KeyListener = DigitsKeyListener.GetInstance(_digits);
            }

            if ((int)_inputType != -1)
            {
                // The attribute's flags are OR-ed onto the layout's input type and never replace
                // it.
                valueEditText.InputType |= _inputType;
            }

            if (useAutoLink)
            {
                UpdateUseAutoLink();
            }

            if (_imeOptions != -1)
            {
                // Enum.IsDefined only accepts a value equal to a single ImeAction member, such as
                // 6 for Done. A value that combines an action with an IME flag is skipped.
                if(Enum.IsDefined(typeof(ImeAction), _imeOptions))
                {
                    valueEditText.ImeOptions = (ImeAction)_imeOptions;
                }
            }

            valueEditText.SetSingleLine(!_isMultiLine);

            // For example, an attribute of 3 limits the box to 3 lines.
            int maximumNumberOfLinesSetted = _maxLines > 0 ? _maxLines : int.MaxValue;
            valueEditText.SetMaxLines(maximumNumberOfLinesSetted);

            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // Captured after all attributes are applied, so it holds the layout's colour rather
            // than one that the Enabled setter assigns later.
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);

            valueEditText.FontName = fontName;
            valueEditText.HintFontName = hintFontName;
        }

        #endregion

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes))
            {
                string labelsOrientationString = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_labels_orientation);

                if (!string.IsNullOrEmpty(labelsOrientationString))
                {
                    _labelsOrientation = labelsOrientationString;
                }

                // Absent attributes fall back to values that ApplyAttributes recognises: -1 for
                // IME options, length and input type, true for multi-line, and int.MaxValue for
                // max lines.
                _imeOptions = a.GetInt(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_imeOptions, -1);
                _maxLength = a.GetInt(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_maxLength, -1);
                _digits = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_digits);
                _inputType = (InputTypes)a.GetInteger(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_inputType, -1);
                _isMultiLine = a.GetBoolean(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_is_multi_line, true);
                _maxLines = a.GetInt(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_android_maxLines, int.MaxValue);

                _hintLocalizationKey = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_hintLocalizationKey);
                fontName = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_font);
                hintFontName = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_hintFont);

                a.Recycle();
            }

            // A second attribute set supplies the label text, translated once here, and the
            // auto-link flag that ApplyAttributes acts on.
            using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                string labelText = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_label_text);

                if (!string.IsNullOrEmpty(labelText))
                {
                    _labelText = LocalizationManager.Translate(labelText);
                }

                useAutoLink = typedArray.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_use_auto_link, false);

                typedArray.Recycle();
            }
        }

        protected virtual void OnEraseClicked()
        {
            // Clearing through Value raises ValueChanged, which also hides the erase button when
            // IsErasable is set. EraseClicked is raised after that.
            Value = string.Empty;

            this.EraseClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void EraseFrameLayout_Click(object sender, EventArgs e)
        {
            OnEraseClicked();
        }

        private void UpdateUseAutoLink()
        {
            // Unsubscribing first stops repeated calls, from ApplyAttributes and from the
            // UseAutoLink setter, from attaching the focus handler twice.
            valueEditText.FocusChange -= ValueEditText_FocusChange;

            // All link kinds are detected, and LinkMovementMethod makes them tappable while the
            // box is unfocused.
            valueEditText.AutoLinkMask = MatchOptions.All;
            valueEditText.LinksClickable = true;
            valueEditText.FocusChange += ValueEditText_FocusChange;
            valueEditText.MovementMethod = LinkMovementMethod.Instance;
        }

        public void SetValueWithoutEvent(string value)
        {
            // Detaching the handler skips ValueChanged and the erase-button update for this write.
            // Unlike the Value setter, this write also does not switch to the temporary en-US
            // locale.
            valueEditText.TextChanged -= ValueEditText_TextChanged;
            valueEditText.Text = (value);
            valueEditText.TextChanged += ValueEditText_TextChanged;
        }

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            // Listeners receive the edit text as the sender, and they run before the erase button
            // is updated.
            ValueChanged?.Invoke(valueEditText, e);

            if (IsErasable)
            {
                if (!string.IsNullOrEmpty(valueEditText.Text))
                {
                    eraseFrameLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    eraseFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnValueChanged(e);
        }

        void ValueEditText_FocusChange(object sender, FocusChangeEventArgs e)
        {
            MidaToEditText valueEditText = sender as MidaToEditText;
            if (valueEditText != null)
            {
                if (e.HasFocus)
                {
                    // Post defers the swap until the focus change has finished.
                    // ArrowKeyMovementMethod then gives normal cursor movement while editing.
                    valueEditText.Post(() =>
                    {
                        valueEditText.MovementMethod = ArrowKeyMovementMethod.Instance;

                        if (string.IsNullOrEmpty(valueEditText.Text))
                        {
                            valueEditText.Text = string.Empty;
                            valueEditText.SetSelection(0);
                        }

                        valueEditText.SetCursorVisible(true);
                    });
                }
                else
                {
                    // On losing focus, link handling is restored. The text reassignment below also
                    // passes through ValueEditText_TextChanged, so ValueChanged is raised.
                    valueEditText.MovementMethod = LinkMovementMethod.Instance;
                    valueEditText.Text = valueEditText.Text; // needed to trigger isssue adding link movement method
                }
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // With auto-link on, the disabled check is skipped, so child views still receive
            // touches and links stay tappable.
            if (useAutoLink)
            {
                return base.OnInterceptTouchEvent(ev);
            }

            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// The show argument raises or clears the row alarm.
        /// </summary>
        public void Alarm(bool show = true)
        {
            // Only the row view is marked; the edit text itself is left unchanged.
            stackRowView.Alarm(show);
        }
    }
}
