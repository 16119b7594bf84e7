/*
 * A vertical form row that shows a selectable value with an optional hint and an erase area, and
 * raises RowClicked or EraseClicked when either is tapped. The value itself is never changed by a
 * tap; subscribers decide what to do. Enabled and FakeDisable both gray the value text and restore
 * the color captured in Initialize, but only Enabled blocks touches. IsErasable and the Value
 * setter share one rule: the erase area shows only when erasing is on and the text is non-empty.
 */
using System;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Runtime;
using global::Android.Graphics;
using AndroidX.Core.Content;

namespace MidaTo.Android
{
	internal class MidaToFieldMultiSelectViewForms : LinearLayout, IValidationField
    {
		private bool isMultiLine;
		/// <summary>
		/// Single-line mode fixes the text height at 24 dp, and multi-line mode lets it wrap. The
		/// null check skips the layout change while the text view is not yet looked up. Initialize
		/// applies the still-false flag, so a new instance starts single-line.
		/// </summary>
		public bool IsMultiLine
        {
            get { return isMultiLine; }
            set
            {
				isMultiLine = value;
				if (valueTextView != null)
                {
					valueTextView.SetSingleLine(!isMultiLine);
					// The parameters are edited and assigned back so the view picks up the new
					// height.
					var viewLayout = valueTextView.LayoutParameters;
					if (isMultiLine)
					{
						viewLayout.Height = ViewGroup.LayoutParams.WrapContent;
					}
					else
					{
						viewLayout.Height = ValueConverterManager.DpToPx(24);
					}
					valueTextView.LayoutParameters = viewLayout;
				}
            }
        }

        private MidaToTextView valueTextView;
        private FrameLayout eraseFrameLayout;
        private MidaToStackRowView stackRowView;
        /// <summary>
        /// Holds the layout's original value color, which Enabled and FakeDisable restore.
        /// ValueColor does not update it.
        /// </summary>
        private FieldValueStyleInfo enabledFieldValueStyleInfo;
		private bool fakeDisable;

		public event EventHandler RowClicked;
        public event EventHandler EraseClicked;

        public string Value
        {
            get { return valueTextView.Text; }
            set
            {
                valueTextView.Text = value;
				// With erasing off, the erase visibility is left as is. With erasing on, Value =
				// "" hides it and Value = "x" shows it.
				if (IsErasable)
				{
					if (!string.IsNullOrEmpty(value))
						eraseFrameLayout.Visibility = ViewStates.Visible;
					else
						eraseFrameLayout.Visibility = ViewStates.Gone;
				}
			}
        }

        public string ValueHint
        {
            get { return valueTextView.Hint; }
            set { valueTextView.Hint = value; }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // Recoloring happens only on a real state change, so repeating the same value
                // keeps a color set through ValueColor; base.Enabled is assigned either way.
                if (base.Enabled != value)
                {
                    if (!value)
                    {
                        valueTextView.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.SdGrayLight)));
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
		/// Only the text color changes; Enabled and touch handling stay as they were, so clicks
		/// still fire.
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
					valueTextView.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.SdGrayLight)));
				}
				else
				{
					valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
				}
				fakeDisable = value;
			}
		}

        private bool _isErasable;
        public bool IsErasable
        {
            get { return _isErasable; }
            set
            {
                _isErasable = value;
                if (_isErasable)
                {
                    if (!string.IsNullOrEmpty(Value))
                        eraseFrameLayout.Visibility = ViewStates.Visible;
                    else
                        eraseFrameLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    eraseFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Every constructor runs Initialize, so the child views exist once construction returns.
        /// </summary>
        protected MidaToFieldMultiSelectViewForms(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldMultiSelectViewForms(Context context) : base(context)
        {
            Initialize();
        }

		public MidaToFieldMultiSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
        }

		public MidaToFieldMultiSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
        }

		public MidaToFieldMultiSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
        }

        public void Alarm(bool show = true) { }

        protected void Initialize()
        {
			Orientation = Orientation.Vertical;
			// Inflating with this as root attaches the layout to this control, so the lookups
			// below must follow this line.
			var viewLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldMultiSelectViewForms, this);
			valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);

			valueTextView.SetSingleLine(!isMultiLine);

			eraseFrameLayout = FindViewById<FrameLayout>(Resource.Id.eraseFrameLayout);
			enabledFieldValueStyleInfo = new FieldValueStyleInfo();
            enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

			stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            stackRowView.Click += StackRowView_Click;

            eraseFrameLayout.Click += EraseFrameLayout_Click;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled keeps every touch from the children, so neither click
            // event can fire.
            if (!Enabled)
                return true;

            return base.OnInterceptTouchEvent(ev);
        }

        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        protected void EraseFrameLayout_Click(object sender, EventArgs e)
        {
            OnEraseClicked();
        }

        /// <summary>
        /// Only raises the event; the text is not cleared here.
        /// </summary>
        protected virtual void OnEraseClicked()
        {
            EraseClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

		public Color ValueColor
		{
			set
			{
				valueTextView.SetTextColor(value);
			}
		}
	}
}
