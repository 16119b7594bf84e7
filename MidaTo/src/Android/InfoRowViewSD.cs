/*
 * Wraps an inflated label-and-value layout as one clickable row. Initialize inflates the layout
 * and finds both text views, so every constructor calls it before any property or ParseAttributes
 * touches them. A tap anywhere on the row is raised as RowClicked, and XML attributes set the
 * translated label and the value's line limit.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class InfoRowViewSD : RelativeLayout
    {
        public event EventHandler RowClicked;

        private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        /// <summary>
        /// Holds the value last given to DetectPhoneNumbers; setting UseAutoLink directly does not
        /// change it.
        /// </summary>
        private bool detectPhoneNumbers;

        public string LabelText
        {
            get { return labelTextView.Text; }
            set { labelTextView.Text = value; }
        }

        public global::Android.Text.Util.MatchOptions LinkMatchOptions
        {
            set
            {
                valueTextView.LinkMatchOptions = value;
            }
        }

        public bool UseAutoLink
        {
            set
            {
                valueTextView.UseAutoLink = value;
            }
        }

        public string Value
        {
            get { return valueTextView.Text; }
            set { valueTextView.Text = value; }
        }

        public bool DetectPhoneNumbers {
            get { return detectPhoneNumbers; }
            set {
                // The chained assignment stores the value in the field and then passes the same
                // value to the value view's UseAutoLink, so both match after the set.
                valueTextView.UseAutoLink = detectPhoneNumbers = value;
            }
        }

        public InfoRowViewSD(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; there is no attribute set, so only
        /// the layout defaults apply.
        /// </summary>
        public InfoRowViewSD(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public InfoRowViewSD(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public InfoRowViewSD(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.info_row_sd_view, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            // The handler is on the whole row rather than on a child, so a tap anywhere inside the
            // row leads to RowClicked.
            Click += StackRowView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.InfoRowViewSD))
            {
                var label = a.GetString(Resource.Styleable.InfoRowViewSD_label);
                if (!string.IsNullOrEmpty(label))
                {
                    LabelText = LocalizationManager.Translate(label);
                }

                // The default of -1 leaves the layout's line settings alone; for example, 3 caps
                // the value at three lines, and 0 turns single-line mode off without setting a
                // cap.
                var multiline = a.GetInteger(Resource.Styleable.InfoRowViewSD_multiline, -1);
                if (multiline > 0)
                {
                    valueTextView.SetMaxLines(multiline);
                }
                else if (multiline == 0) {
                    valueTextView.SetSingleLine(false);
                }

                a.Recycle();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled takes touches away from the child views and routes
            // them to this row, and Android performs no click on a disabled view, so RowClicked is
            // not raised.
            if (!Enabled)
				return true;

            return base.OnInterceptTouchEvent(ev);
        }

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }
    }
}
