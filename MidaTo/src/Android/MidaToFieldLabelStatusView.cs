/*
 * Builds a read-only field row by inflating a layout, finding its label, value, status, separator
 * and row views, and recording the value's starting text colour. Constructors that get attributes
 * run Initialize before ParseAttributes, because parsing writes to views that exist only after
 * inflation. Enabled swaps the value colour between the label's colour and the recorded one and
 * passes the state to the row view, while OnInterceptTouchEvent blocks touches when disabled. A
 * click on the row view is relayed as RowClicked, and Alarm forwards to the row view.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// Read-only label and value row with a status drawable; a tap on the row raises RowClicked.
    /// </summary>
    public class MidaToFieldLabelStatusView : LinearLayout, IValidationField
    {
        /// <summary>
        /// Raised with this view as sender and empty arguments, from the row view's Click through
        /// StackRowView_Click.
        /// </summary>
        public event EventHandler RowClicked;

        private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        private View statusView;
        private MidaToStackRowView stackRowView;
        private View separatoView;
        private FieldValueStyleInfo enabledFieldValueStyleInfo;
         
        public string LabelText
        {
            get { return labelTextView.Text; }
            set { labelTextView.Text = value; }
        }

        public string Value
        {
            get { return valueTextView.Text; }
            set { valueTextView.Text = value; }
        }

        public string ValueHint
        {
            get { return valueTextView.Hint; }
            set { valueTextView.Hint = value; }
        }

        /// <summary>
        /// The resource is applied as the status view's background, replacing whatever background
        /// it had.
        /// </summary>
        public int StatusDrawableResource
        {
            // Write-only in practice: the getter always returns 0, not the resource last set.
            get { return default(int); }
            set { statusView.SetBackgroundResource(value); }
        }

        /// <summary>
        /// The getter casts the value view's current layout parameters, so it relies on them being
        /// margin parameters; the setter replaces them wholesale.
        /// </summary>
        public MarginLayoutParams ValueMarginLayoutParams
        {
            get { return (MarginLayoutParams)valueTextView.LayoutParameters; }
            set { valueTextView.LayoutParameters = value; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set {
                // Colours and the row's enabled state change only when the state actually flips.
                if (base.Enabled != value)
                {
                    if (!value)
                    {
                        // The label's colour is read at the moment of disabling, so a later label
                        // colour change is not picked up until the next disable.
                        valueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
                    }
                    else
                    {
                        valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
                    }
                    // The row view follows this view's state only on a real flip, inside the same
                    // check as the colour change.
                    stackRowView.Enabled = value;
                }
                base.Enabled = value;
            }
        }

        public MidaToFieldLabelStatusView(Context context) : base(context)
        {
            Initialize();
        }

		/// <summary>
		/// Used when the runtime wraps an existing Java peer, so no attributes are parsed.
		/// </summary>
		public MidaToFieldLabelStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldLabelStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            // Parsing must follow Initialize, since it writes LabelText and the separator view,
            // which are null before the layout is inflated.
            ParseAttributes(attrs);
        }

        public MidaToFieldLabelStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.field_label_status_view, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            statusView = FindViewById<View>(Resource.Id.statusView);
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            // The enabled colour is taken from the inflated layout before any attributes apply, so
            // the Enabled setter can restore it.
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            separatoView = FindViewById<View>(Resource.Id.separatorLine);
            // Only the row view's Click is wired, so RowClicked depends on taps that reach that
            // child.
            stackRowView.Click += StackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var label = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_label);
                if (!string.IsNullOrEmpty(label))
                {
                    LabelText = LocalizationManager.Translate(label);
                }

                // With the default false the separator stays; true sets it to Gone, so it takes no
                // space in the layout.
                var hideSeparator = a.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_hideSeparator, false);
                if (hideSeparator)
                {
                    separatoView.Visibility = ViewStates.Gone;
                }

                a.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While disabled, every touch is consumed here, so child views and the row click never
            // receive it.
            if (!Enabled)
				return true;

            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            // With no subscribers the null-conditional call does nothing.
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        public void Alarm(bool show = true)
        {
            // Called with no argument it passes true; Alarm(false) passes false to the row view.
            stackRowView.Alarm(show);
        }
    }
}
