/*
 * A compound form field made of a label, a single-line edit box and a trailing mark text, all
 * inflated from one layout. The mark is hidden whenever the edit box is empty. Initialize wires up
 * the child views, text and focus handlers, a tap detector on the horizontal scroll area and a
 * snapshot of the value colour. The attribute constructors then run ParseAttributes, which applies
 * length limit, key listener, input type, masking, label and mark from XML. Disabling recolours
 * the texts to the label colour and removes the key listener, and enabling puts both back.
 */
using System;
using System.Linq;

using MidaTo.Android.Managers;

using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Views.InputMethods;

namespace MidaTo.Android
{
    public class MidaToFieldSingleLineEditWithMarkView : LinearLayout, IValidationField, GestureDetector.IOnGestureListener, View.IOnTouchListener
    {
        #region Members
        private MidaToTextView labelTextView;
        private MidaToEditText valueEditText;
        private MidaToTextView markValueTextView;
        private MidaToStackRowView stackRowView;

        private HorizontalScrollView horizontalScrollView;
        private GestureDetector detector;
        /// <summary>
        /// Key listener saved on disable so that enabling can restore it; it is only overwritten
        /// when the current listener is non-null, so a later disable with no listener keeps the
        /// earlier one.
        /// </summary>
        private IKeyListener baseIKeyListener;
        /// <summary>
        /// Value text colour as captured after setup; enabling restores value and mark to this
        /// colour.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;
        #endregion

        protected void Initialize()
        {
            Clickable = true;
            Orientation = Orientation.Vertical;

            // Passing this as root attaches the layout's children directly into this vertical
            // LinearLayout, which the FindViewById lookups below depend on.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldSingleLineEditWithMarkView, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueEditText = FindViewById<MidaToEditText>(Resource.Id.valueEditText);
            markValueTextView = FindViewById<MidaToTextView>(Resource.Id.markValueTextView);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);

            // TextChanged drives both ValueChanged and the mark visibility; SetValueWithoutEvent
            // detaches and reattaches these same two handlers.
            valueEditText.TextChanged += ValueEditText_TextChanged;
            valueEditText.FocusChange += ValueEditText_FocusChange;

            horizontalScrollView = FindViewById<HorizontalScrollView>(Resource.Id.horizontalScrollView);
            // The detector only sees events that OnTouch forwards from the horizontal scroll view,
            // so its taps come from that area alone.
            detector = new GestureDetector(this);
            horizontalScrollView.SetOnTouchListener(this);

            // Snapshot for views built without attributes; ParseAttributes takes it again once
            // styling is applied.
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // Needs Initialize to have run first, since every attribute is written into the child
            // views.
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes))

            {
                // A missing maxLength reads as -1 and adds no limit; otherwise, e.g. maxLength 10,
                // a LengthFilter(10) is appended after any filters the edit box already has.
                int maxLength = a.GetInt(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_maxLength, -1);
                var filters = valueEditText.GetFilters()?.ToList();
                if (filters == null)
                {
                    filters = new System.Collections.Generic.List<IInputFilter>();
                }

                if (maxLength > -1)
                {
                    filters.Add(new InputFilterLengthFilter(maxLength));
                }

                string listenerType = a.GetString(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_listenerType);
                if (!string.IsNullOrEmpty(listenerType))
                {
                    // A non-empty listenerType replaces the edit box's key listener; the
                    // input-type branch below checks the same string.
                    valueEditText.KeyListener = new DecimalKeyListener(listenerType);
                }

                // An attribute value of -1 means "not set"; otherwise the value replaces the
                // current input type, keeping any custom key listener set above.
                var inputType = (InputTypes)a.GetInteger(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_inputType, -1);
                if (inputType != (InputTypes)(-1))
                {
                    if (!string.IsNullOrEmpty(listenerType))
                    {
                        valueEditText.SetRawInputType(inputType);
                    }
                    else
                    {
                        valueEditText.InputType = inputType;
                    }
                }

                // isPassword gives text masking; failing that, a numeric-password input type gets
                // NumericKeyboardTransformationMethod; either way the bold font from FontsManager
                // is used.
                bool isPassword = a.GetBoolean(Resource.Styleable.MidaToStackFieldSingleLineEditViewAttributes_isPassword, false);
                if (isPassword)
                {
                    valueEditText.TransformationMethod = new PasswordTransformationMethod();
                    valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }
                else if (valueEditText.InputType.HasFlag(InputTypes.ClassNumber) && valueEditText.InputType.HasFlag(InputTypes.NumberVariationPassword))
                {
                    valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
                    valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
                }
                // The filter list is written back even when nothing was added, re-setting the
                // existing filters.
                valueEditText.SetFilters(filters.ToArray());

                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelTextValue = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelText);
                if (!string.IsNullOrEmpty(labelTextValue))
                {
                    // Label and mark attribute strings pass through LocalizationManager.Translate;
                    // an empty or missing attribute leaves the current text unchanged.
                    LabelText = LocalizationManager.Translate(labelTextValue);
                }

                a.Recycle();
            }

            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToFieldSingleLineEditWithMarkViewAttributes))
            {
                var markValueText = a.GetString(Resource.Styleable.MidaToFieldSingleLineEditWithMarkViewAttributes_markValue);
                if (!string.IsNullOrEmpty(markValueText))
                {
                    MarkValue = LocalizationManager.Translate(markValueText);
                }

                a.Recycle();
            }

            // Taken again here so that the colour restored on enable is the one in effect at the
            // end of construction.
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueEditText.CurrentTextColor);
        }

        /// <summary>
        /// Appends rather than replaces, so e.g. an XML maxLength filter stays in force after
        /// another filter is added.
        /// </summary>
        public void AddInputFilter(IInputFilter inputFilter)
        {
            var filters = valueEditText.GetFilters()?.ToList();
            if (filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }

            filters.Add(inputFilter);
            valueEditText.SetFilters(filters.ToArray());
        }

        /// <summary>
        /// Detaching both handlers keeps this assignment from reaching ValueEditText_TextChanged,
        /// so the mark visibility must be updated by hand before they are reattached.
        /// </summary>
        public void SetValueWithoutEvent(string value)
        {
            valueEditText.TextChanged -= ValueEditText_TextChanged;
            valueEditText.FocusChange -= ValueEditText_FocusChange;

            valueEditText.Text = value;
            markValueTextView.Visibility = string.IsNullOrEmpty(valueEditText.Text) ? ViewStates.Gone : ViewStates.Visible;

            valueEditText.TextChanged += ValueEditText_TextChanged;
            valueEditText.FocusChange += ValueEditText_FocusChange;
        }

        #region Events
        /// <summary>
        /// Raised only from ValueEditText_TextChanged and only while the edit box is focused with a
        /// visible cursor, so text set from code while unfocused never reaches subscribers.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> ValueChanged;
        #endregion

        protected void OnValueChanged(TextChangedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        #region Event Handler
        protected void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The focus and cursor test screens out text changes that do not come from active
            // editing in the box.
            if (valueEditText.IsFocused && valueEditText.IsCursorVisible)
            {
                OnValueChanged(e);
            }

            // Mark visibility follows every text change, whether or not ValueChanged fired: e.g.
            // "12" shows the mark and "" hides it.
            markValueTextView.Visibility = string.IsNullOrEmpty(valueEditText.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void ValueEditText_FocusChange(object sender, FocusChangeEventArgs e)
        {
            
        }
        #endregion

        #region Implementation of IOnTouchListener
        /// <summary>
        /// Returning false leaves the scroll view to handle the same events itself, so scrolling
        /// still works alongside tap detection.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            detector.OnTouchEvent(e);

            return false;
        }
        #endregion

        #region Implementation of IOnGestureListener
        public bool OnDown(MotionEvent e)
        {
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }


        public void OnLongPress(MotionEvent e)
        {

        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {

        }

        /// <summary>
        /// A tap on the scroll area focuses the edit box, moves the caret to the end of its text
        /// and asks KeyboardManager for the soft keyboard.
        /// </summary>
        public bool OnSingleTapUp(MotionEvent e)
        {
            valueEditText.RequestFocus();
            valueEditText.SetSelection(valueEditText.Text.Length);
            KeyboardManager.ShowSoftKeyboard(valueEditText, ShowFlags.Implicit);

            return false;
        }
        #endregion

        /// <summary>
        /// While disabled, every touch is intercepted here, so no child, the edit box included,
        /// receives it.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (!Enabled)
            {
                return true;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        #region Screen Methods
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }
        #endregion

        #region Constructor
        public MidaToFieldSingleLineEditWithMarkView(Context context)
            : base(context)
        {
            // Constructors without attributes only run Initialize; the attribute constructors also
            // run ParseAttributes, after Initialize.
            Initialize();
        }

        public MidaToFieldSingleLineEditWithMarkView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldSingleLineEditWithMarkView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldSingleLineEditWithMarkView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        #endregion

        #region Properties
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
        
        /// <summary>
        /// The setter updates the mark itself, but assigning Text still runs
        /// ValueEditText_TextChanged, so ValueChanged fires if the box is focused with its cursor
        /// visible.
        /// </summary>
        public string Value
        {
            get
            {
                return valueEditText.Text;
            }
            set
            {
                valueEditText.Text = value;
                markValueTextView.Visibility = string.IsNullOrEmpty(valueEditText.Text) ? ViewStates.Gone : ViewStates.Visible;
            }
        }
        
        public string MarkValue
        {
            get
            {
                return markValueTextView.Text;
            }
            set
            {
                markValueTextView.Text = value;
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

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // The recolouring and listener swap only run on a real state change; setting the
                // same value twice does nothing but reassign base.Enabled.
                if (base.Enabled != value)
                {
                    if (!value)
                    {
                        // A disabled field shows value and mark in the label's current colour and
                        // ellipsizes long values at the end.
                        valueEditText.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        markValueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                        valueEditText.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;

                        if (valueEditText.KeyListener != null)
                        {
                            baseIKeyListener = valueEditText.KeyListener;
                        }

                        // With no key listener the edit box cannot be typed into; the listener
                        // saved above is put back on enable.
                        valueEditText.KeyListener = null;
                    }
                    else
                    {
                        // Enabling restores the snapshot colour and turns ellipsizing off; the
                        // listener is only restored if one was saved.
                        valueEditText.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        markValueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                        valueEditText.Ellipsize = null;

                        if (baseIKeyListener != null)
                        {
                            valueEditText.KeyListener = baseIKeyListener;
                        }
                    }
                }

                base.Enabled = value;
            }
        }

        /// <summary>
        /// The setter assigns InputType directly, unlike the raw-type path ParseAttributes takes
        /// when a custom listener is set.
        /// </summary>
        public InputTypes InputType
        {
            get
            {
                return valueEditText.InputType;
            }
            set
            {
                valueEditText.InputType = value;
            }
        }
        #endregion
    }
}
