/*
 * A vertical form row with a label, a value text, an optional side button and a tappable row that
 * can be flagged through Alarm. Row taps and button taps become RowClicked and ButtonClicked.
 * Constructors that receive XML attributes first inflate the layout in Initialize, then apply the
 * translated label and the separator setting in ParseAttributes, which needs the inflated views.
 * While disabled or fake-disabled, the value takes on the label's current color, and the color
 * stored at startup brings it back.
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
    public class MidaToFieldSelectViewWithButton : LinearLayout, IValidationField
    {
        private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        private MidaToButton fieldButton;
        private MidaToStackRowView stackRowView;
        private View separatoView;
        /// <summary>
        /// The value color as inflated, captured in Initialize and used to undo graying.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;
		private bool fakeDisable;

		public event EventHandler RowClicked;
        public event EventHandler ButtonClicked;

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

        public string ValueHint
        {
            get { return valueTextView.Hint; }
            set { valueTextView.Hint = value; }
        }

        /// <summary>
        /// Reads false when the button view is missing. Hiding uses Gone, so the button takes no
        /// space.
        /// </summary>
        public bool IsShownFieldButton
        {
            get { return fieldButton?.Visibility == ViewStates.Visible; }
            set
            {
                if (fieldButton != null)
                {
                    fieldButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The getter casts the value view's layout parameters to the margin type, and the setter
        /// replaces them as a whole.
        /// </summary>
        public ViewGroup.MarginLayoutParams ValueMarginLayoutParams
        {
            get { return (ViewGroup.MarginLayoutParams)valueTextView.LayoutParameters; }
            set { valueTextView.LayoutParameters = value; }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // A repeated value does not recolor. Disabling copies the label's current color,
                // so the value matches the label.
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
		/// Uses the same label-color graying as Enabled, but touch handling is not affected and
		/// both click events can still fire.
		/// </summary>
		public bool FakeDisable
		{
			get
			{
				return fakeDisable;
			}
			set
			{
				fakeDisable = value;
				if (value)
				{
					valueTextView.SetTextColor(new Color(labelTextView.CurrentTextColor));
				}
				else
				{
					valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
				}
				fakeDisable = value;
			}
		}
        /// <summary>
        /// Without an attribute set, only Initialize runs, so the label stays empty and the
        /// separator keeps its layout visibility.
        /// </summary>
        public MidaToFieldSelectViewWithButton(Context context) : base(context) { Initialize(); }
        public MidaToFieldSelectViewWithButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public MidaToFieldSelectViewWithButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }
        public MidaToFieldSelectViewWithButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            // Inflating into this view must come before the FindViewById calls, since they search
            // its children.
            var viewLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldSelectViewWithButton, this);
            labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
            fieldButton = FindViewById<MidaToButton>(Resource.Id.fieldButton);
            enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            separatoView = FindViewById<View>(Resource.Id.separatoView);
            stackRowView.Click += StackRowView_Click;
            // The button click is routed through OnButtonClicked, which subclasses may override.
            fieldButton.Click += fieldButtonClick;
        }

        /// <summary>
        /// An empty or missing labelText leaves the label unchanged, and a present one is passed
        /// through LocalizationManager. hideSeparator defaults to false, so the separator is only
        /// hidden when the attribute is true.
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
                var hideSeparator = styleAttrs.GetBoolean(Resource.Styleable.MidaToStackFieldAttributes_hideSeparator, false);
                if (hideSeparator)
                {
                    separatoView.Visibility = ViewStates.Gone;
                }
                styleAttrs.Recycle();
            }
        }

        /// <summary>
        /// The key is translated before display, so callers pass a localization key rather than
        /// visible text.
        /// </summary>
        public void SetButtonTitleLocalizationKey(string key)
        {
            fieldButton.Text = LocalizationManager.Translate(key);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled takes touches from the row and the button alike.
            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }
        
        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnButtonClicked()
        {
            ButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        protected void fieldButtonClick(object sender, EventArgs e)
        {
            OnButtonClicked();
        }

        /// <summary>
        /// The alarm state is kept by the row view; this control only forwards the flag.
        /// </summary>
        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }
    }
}
