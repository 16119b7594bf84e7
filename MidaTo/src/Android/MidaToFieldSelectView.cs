/*
 * Builds a form row by inflating one of two label layouts into itself, then wiring up the label,
 * value, erase, arrow, barcode and separator views it finds there. When created from XML,
 * ParseAttributes runs first and fills _key, _separatorHide and _labelsOrientation, which
 * Initialize then reads. The code-only constructors go straight to Initialize with the horizontal
 * layout, no label key and a visible separator. Taps on the row view and on the erase frame become
 * the RowClicked and EraseClicked events. Enabled and FakeDisable both recolor the value text,
 * switching between the label's current color and the value color captured at inflation.
 */
using System;
using System.Text;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics.Drawables;

namespace MidaTo.Android
{
    /// <summary>
    /// Form row with a label, a value and optional erase, arrow and barcode icons, with a red flash
    /// for invalid input.
    /// </summary>
    public class MidaToFieldSelectView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Raised with this view as sender and EventArgs.Empty when the row view is clicked,
        /// through StackRowView_Click and OnRowClicked. While Enabled is false,
        /// OnInterceptTouchEvent swallows the touch first, so it does not fire.
        /// </summary>
        public event EventHandler RowClicked;
        /// <summary>
        /// Raised only from clicks on the erase frame, through EraseFrameLayout_Click and
        /// OnEraseClicked.
        /// </summary>
        public event EventHandler EraseClicked;
        /// <summary>
        /// Compared by exact, case-sensitive equality with the labelsOrientation attribute. Only
        /// LABELS_VERTICAL is ever compared; LABELS_HORIZONTAL is just the stored default.
        /// </summary>
        public const string LABELS_VERTICAL = "vertical";
        public const string LABELS_HORIZONTAL = "horizontal";
        private bool multiline;
        private bool _isErasable;
        private bool _arrowVisible = false;
        private bool _barcodeVisible = false;
        /// <summary>
        /// This flag is only visual: it recolors the value text, and no touch handling in this
        /// class reads it.
        /// </summary>
        private bool fakeDisable;

        private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        private FrameLayout eraseFrameLayout;
        private FrameLayout arrowFrameLayout;
        private FrameLayout barcodeFrameLayout;
        private MidaToStackRowView stackRowView;
        private View separatoView;
        FieldValueStyleInfo enabledFieldValueStyleInfo;
        private GravityFlags contentFlags = GravityFlags.Center;
        private GravityFlags controlFlags = GravityFlags.Center;
        string _key;
        bool _separatorHide;
        /// <summary>
        /// Used when the attribute is absent or empty, and by the constructors that take no
        /// attributes.
        /// </summary>
        string _labelsOrientation = LABELS_HORIZONTAL;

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

        public bool Multiline
        {
            get
            {
                return multiline;
            }
            set
            {
                multiline = value;
                // valueTextView is null until Initialize has run, so before then the flag is only
                // stored.
                if (valueTextView != null)
                {
                    valueTextView.SetSingleLine(!multiline);
                    // Multiline raises the line cap to Int32.MaxValue; single-line caps it at 1.
                    valueTextView.SetMaxLines(multiline ? Int32.MaxValue : 1);
                }
            }
        }

        public GravityFlags LabelContentGravity
        {
            get
            {                
                // Without a label view this returns Center and overwrites the stored value.
                this.contentFlags = GravityFlags.Center;
                if (labelTextView != null)
                {
                    this.contentFlags = this.labelTextView.Gravity;
                }
                return this.contentFlags;
            }
            set
            {
                // This gravity aligns the text inside the label, unlike LabelControlGravity, which
                // positions the label within its parent layout.
                this.contentFlags = value;
                if (this.labelTextView != null)
                {
                    this.labelTextView.Gravity = this.contentFlags;                        
                    var left = 0;
                    var top = 0;
                    var right = 0;
                    var bottom = 0;
                    // An explicit cast: null params pass through and skip the margin change, but
                    // params of any other type throw InvalidCastException.
                    var myLayoutParams = (LinearLayout.LayoutParams)this.labelTextView.LayoutParameters;
                    if (myLayoutParams != null)
                    {
                        left = myLayoutParams.LeftMargin;
                        top = myLayoutParams.TopMargin;
                        right = myLayoutParams.RightMargin;
                        bottom = myLayoutParams.BottomMargin;
                    }

                    if (myLayoutParams != null)
                    {
                        // Top gravity adds an 8 dp top margin; any other gravity clears it,
                        // keeping the other margins.
                        if (this.contentFlags.HasFlag(GravityFlags.Top))
                        {
                            myLayoutParams.SetMargins(left, ValueConverterManager.DpToPx(8), right, bottom);
                            
                        }
                        else
                        {
                            myLayoutParams.SetMargins(left, 0, right, bottom);
                        }
                    }
                }
            }
        }

        public GravityFlags LabelControlGravity
        {
            get
            {
                if (this.labelTextView != null)
                {
                    LinearLayout.LayoutParams myLayoutParams = (LinearLayout.LayoutParams)this.labelTextView.LayoutParameters;
                    // Throws if the label has no LinearLayout.LayoutParams.
                    this.controlFlags = myLayoutParams.Gravity;
                }
                return this.controlFlags;
            }
            set
            {
                // Stored even when there is no label view, so the getter still returns it in that
                // case.
                this.controlFlags = value;
                if (this.labelTextView != null)
                {
                    ((LinearLayout.LayoutParams)this.labelTextView.LayoutParameters).Gravity = this.controlFlags; 
                }
            }
        }

        public string Value
        {
            get
            {
                return this.valueTextView.Text;
            }
            set
            {
                // When IsErasable is false, the erase frame's visibility is left as it is; only
                // the IsErasable setter hides it in that case.
                this.valueTextView.Text = value;

                // Erase shows only while the field is erasable and the value is non-empty.
                if (this.IsErasable)
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        this.eraseFrameLayout.Visibility = ViewStates.Visible;
                    }
                    else {
                        this.eraseFrameLayout.Visibility = ViewStates.Gone;
                    }
                }                

            }
        }

        public string ValueHint
        {
            get
            {
                return this.valueTextView.Hint;                
            }
            set
            {
                this.valueTextView.Hint = value;
            }
        }

        /// <summary>
        /// Disabling paints the value in the label's current color; enabling restores the color
        /// captured in Initialize.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Colors change only on a real state change, so repeated sets keep any custom
                // color.
                if (this.Enabled != value)
                {
                    if (!value)
                    {
                        // The label color is read at the moment of disabling, so a later
                        // LabelColor change reaches the value only on the next disable.
                        this.valueTextView.SetTextColor(new Color(this.labelTextView.CurrentTextColor));
                    }
                    else
                    {
                        this.valueTextView.SetTextColor(this.enabledFieldValueStyleInfo.TextColor);
                    }
                }
                // The base setter runs on every call, even when the color step was skipped.
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Looks disabled without calling base.Enabled, so touches and clicks still work.
        /// </summary>
        public bool FakeDisable
        {
            get
            {
                return fakeDisable;
            }
            set
            {
                // Unlike Enabled, this recolors on every set. Setting false while the view is
                // disabled therefore puts the enabled color on a disabled field; whichever of the
                // two changed the color last wins.
                fakeDisable = value;
                if (value)
                {
                    this.valueTextView.SetTextColor(new Color(this.labelTextView.CurrentTextColor));
                }
                else
                {
                    this.valueTextView.SetTextColor(this.enabledFieldValueStyleInfo.TextColor);
                }
                this.fakeDisable = value;
            }
        }

        public bool IsErasable
        {
            get
            {
                return this._isErasable;
            }
            set
            {
                this._isErasable = value;
                // Recomputes erase visibility from the current Value: true with an empty value
                // hides the frame, and true with any non-empty value shows it.
                if (this._isErasable)
                {
                    if (!String.IsNullOrEmpty(this.Value))
                    {
                        this.eraseFrameLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        this.eraseFrameLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    this.eraseFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        public bool ArrowVisible
        {
            get
            {
                return this._arrowVisible;
            }
            set
            {
                this._arrowVisible = value;
                // Visibility is applied only here. Until this setter runs, the arrow keeps the
                // inflated layout's own visibility while the getter reports false.
                if (this._arrowVisible)
                {
                    this.arrowFrameLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.arrowFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        public bool BarcodeVisible
        {
            get
            {
                return this._barcodeVisible;
            }
            set
            {
                this._barcodeVisible = value;
                // Same rule as ArrowVisible: before the first set, the barcode frame shows
                // whatever the layout gives it.
                if (this._barcodeVisible)
                {
                    this.barcodeFrameLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.barcodeFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        public MidaToFieldSelectView(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToFieldSelectView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        /// <summary>
        /// Attributes are parsed first because Initialize picks the layout from _labelsOrientation
        /// and uses _key and _separatorHide.
        /// </summary>
        public MidaToFieldSelectView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.ParseAttributes(attrs);
            this.Initialize();
        }

        public MidaToFieldSelectView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.ParseAttributes(attrs);
            this.Initialize();
        }

        protected void Initialize()
        {
            // The layout is inflated into this view, so a second Initialize would add a second
            // copy.
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            // Inflating with this as the root attaches the layout's children directly to this
            // view, which is why the lookups below call FindViewById on this.
            var view = LayoutInflater.FromContext(this.Context);
            // Any orientation other than "vertical" falls back to the horizontal layout.
            if (_labelsOrientation == LABELS_VERTICAL)
            {
                view.Inflate(Resource.Layout.stack_field_labels_vertical, this);
            }
            else
            {
                view.Inflate(Resource.Layout.stack_field_labels_horizontal, this);
            }

            // valueTextView, eraseFrameLayout and stackRowView are dereferenced in this method, so
            // both layouts must contain those ids. The label and separator are touched here only
            // when a key is set or the separator is hidden.
            this.labelTextView = this.FindViewById<MidaToTextView>(Resource.Id.field_label_tv);
            this.valueTextView = this.FindViewById<MidaToTextView>(Resource.Id.field_value_tv);
            // multiline is still false during construction, so every new field starts single-line
            // until Multiline is set.
            this.valueTextView.SetSingleLine(!this.multiline);
            this.valueTextView.SetMaxLines(multiline ? Int32.MaxValue : 1);
            this.eraseFrameLayout = this.FindViewById<FrameLayout>(Resource.Id.field_erase_imv);
            this.arrowFrameLayout = this.FindViewById<FrameLayout>(Resource.Id.field_arrow_imv);
            this.barcodeFrameLayout = this.FindViewById<FrameLayout>(Resource.Id.field_barcode_imv);
            this.enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // Snapshot of the inflated value color, restored on re-enable and when FakeDisable is
            // cleared.
            this.enabledFieldValueStyleInfo.TextColor = new Color(this.valueTextView.CurrentTextColor);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.stack_row_view);
            this.separatoView = this.FindViewById<View>(Resource.Id.separator);
            // Both click handlers are attached once here; taps on the row view and the erase frame
            // reach the public events only through them.
            this.stackRowView.Click += StackRowView_Click;

            this.eraseFrameLayout.Click += EraseFrameLayout_Click;
            if (!string.IsNullOrEmpty(this._key))
            {
                // The label key is translated once here, so later language changes do not update
                // it.
                this.LabelText = LocalizationManager.Translate(this._key);
            }

            if (_separatorHide)
            {
                this.separatoView.Visibility = ViewStates.Gone;
            }
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // A missing attribute yields a null string or the false default here rather than an
            // error.
            using (var typedArray = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                this._key = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelText);
                // Separator is shown unless separatorHide is true.
                this._separatorHide = typedArray.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_separatorHide, false);
                // An absent or empty value keeps the horizontal default.
                var labelsOrientation = typedArray.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelsOrientation);
                if (!string.IsNullOrEmpty(labelsOrientation))
                {
                    this._labelsOrientation = labelsOrientation;
                }
                
                typedArray.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, all touches are swallowed here so children, like the erase button,
            // get none.
            if (!this.Enabled)
            {
                return true;
            }
            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot lead to a call on null.
            var handler = this.RowClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Virtual, unlike OnRowClicked, so a subclass can change what an erase tap does.
        /// </summary>
        protected virtual void OnEraseClicked()
        {
            var handler = this.EraseClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            this.OnRowClicked();
        }

        protected void EraseFrameLayout_Click(object sender, EventArgs e)
        {
            this.OnEraseClicked();
        }

        public void Alarm(bool show = true)
        {
            // Delegates entirely to the row view; show is passed through unchanged, including
            // false.
            this.stackRowView.Alarm(show);
        }

        /// <summary>
        /// Changes the color at once but not the stored enabled color, so re-enabling or clearing
        /// FakeDisable returns to the color captured in Initialize.
        /// </summary>
        public Color ValueColor { set { this.valueTextView.SetTextColor(value); } }
        public Color LabelColor { set { this.labelTextView.SetTextColor(value); } }
    }

    /// <summary>
    /// Holds the value color for the enabled state; TextColor is its only member.
    /// </summary>
    public class FieldValueStyleInfo
    { 
        public Color TextColor { get; set; }
    }

}
