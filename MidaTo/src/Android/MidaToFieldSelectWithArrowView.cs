/*
 * A vertical form row with a label, a value text and a tappable row, typically shown with an
 * arrow, that raises RowClicked on tap and can be flagged through Alarm. The value has two looks:
 * the default bold font with the color captured at startup, and a flat look with the regular font
 * and the label's color. Disabling also borrows the label's color, and re-enabling restores the
 * stored color. Constructors that receive XML attributes apply a translated label after the layout
 * is inflated.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Runtime;

namespace MidaTo.Android
{
    public class MidaToFieldSelectWithArrowView : LinearLayout, IValidationField
    {
        private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        private MidaToStackRowView stackRowView;
        /// <summary>
        /// The value color as inflated; used both to undo disabling and for the non-flat look.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;

        public event EventHandler RowClicked;

        private bool isFlatMode;

        public string LabelText
        {
            get { return labelTextView.Text; }
            set { labelTextView.Text = value; }
        }
        public string Value
        {
            get { return valueTextView.Text; }
            set
            {
                valueTextView.Text = value;
            }
        }

        /// <summary>
        /// The color is updated only when the state actually flips. Re-enabling applies the stored
        /// color even while IsFlatMode is true.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                if (base.Enabled != value)
                {
                    if (!value)
                    {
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

        /// <summary>
        /// Each assignment reapplies font and color, even when the mode does not change.
        /// </summary>
        public bool IsFlatMode
        {
            get { return isFlatMode; }
            set
            {
                isFlatMode = value;
                UpdateFlatMode();
            }
        }

        /// <summary>
        /// These two constructors skip ParseAttributes, so the label starts as the layout defines
        /// it.
        /// </summary>
        public MidaToFieldSelectWithArrowView(Context context) : base(context) { Initialize(); }
        public MidaToFieldSelectWithArrowView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public MidaToFieldSelectWithArrowView(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        public MidaToFieldSelectWithArrowView(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            // The inflated views become children of this control, so the lookups below must come
            // after this line.
            var viewLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldSelectWithArrowView, this);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            stackRowView.Click += StackRowView_Click;
        }

        /// <summary>
        /// Must run after Initialize because it writes to the label view. A missing or empty
        /// labelText leaves the label untouched.
        /// </summary>
        protected void ParseAttributes(global::Android.Util.IAttributeSet attrs)
        {
            using (TypedArray styleAttrs = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                string labelText = styleAttrs.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelText);
                if (!string.IsNullOrEmpty(labelText))
                {
                    LabelText = LocalizationManager.Translate(labelText);
                }
                styleAttrs.Recycle();
            }
        }

        /// <summary>
        /// The flat look uses the regular font and the label's current color, and the normal look
        /// uses the bold font and the stored enabled color.
        /// </summary>
        private void UpdateFlatMode()
        {
            if(isFlatMode)
            {
                valueTextView.SetFont(FontsManager.arialName);
                valueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
            }
            else
            {
                valueTextView.SetFont(FontsManager.arialBoldName);
                valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // A disabled view intercepts every touch, so the row's click handler is never reached.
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

        /// <summary>
        /// The alarm state is held by the row view; this call only forwards the flag.
        /// </summary>
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }
    }
}
