/*
 * A public, vertical form row for picking one value, inflated from its own layout, with a value
 * text, a hint, an optional erase area and a tappable row. Taps are turned into RowClicked and
 * EraseClicked events, and the subscribers own the value changes. The text color captured at
 * startup is the reference that Enabled and FakeDisable return to. IsErasable and the Value setter
 * together keep the erase area visible only for a non-empty, erasable value.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Runtime;
using AndroidX.Core.Content;

namespace MidaTo.Android
{
    public class MidaToFieldSelectViewForms : LinearLayout, IValidationField
    {
		private bool isMultiLine;
		/// <summary>
		/// True lets the text wrap with a wrap_content height, and false keeps one line at a fixed
		/// 24 dp. The setter does nothing to the layout until the text view has been found.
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
					// Height is changed on the existing parameters and then reassigned so the
					// layout is requested again.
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
        /// The value color as inflated, kept for restoring after graying; ValueColor leaves it
        /// unchanged.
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
				// The erase area is touched only when erasing is enabled; for example, setting
				// null or "" hides it and any other text shows it.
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
                // An unchanged value leaves the color alone, while the base state is always
                // written.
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
		/// Grays the value without disabling, so touches still reach the row and erase area.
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
        /// <summary>
        /// Turning erasing on shows the erase area only if Value has text, and turning it off hides
        /// it regardless.
        /// </summary>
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

        protected MidaToFieldSelectViewForms(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldSelectViewForms(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFieldSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToFieldSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MidaToFieldSelectViewForms(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        public void Alarm(bool show = true) { }

        protected void Initialize()
        {
            Orientation = Orientation.Vertical;
            // The layout is attached to this view, which is why FindViewById on this finds the
            // text view, erase area and row.
            var viewLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldSelectViewForms, this);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);

			// isMultiLine is still its default false here, so a new instance starts single-line.
			valueTextView.SetSingleLine(!isMultiLine);

			eraseFrameLayout = FindViewById<FrameLayout>(Resource.Id.eraseFrameLayout);
			enabledFieldValueStyleInfo = new FieldValueStyleInfo();
			// The color is read before any disabling, so it is the layout's own color.
			enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

			stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            stackRowView.Click += StackRowView_Click;

            eraseFrameLayout.Click += EraseFrameLayout_Click;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // A disabled view consumes each touch itself, so the child views never see a click.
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
        /// Raising the event is all that happens; clearing the value is left to handlers or an
        /// override.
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
