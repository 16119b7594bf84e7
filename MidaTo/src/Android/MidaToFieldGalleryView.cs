/*
 * A form field that shows a label, a value row and an add-photos button, and implements
 * IValidationField through Alarm. Setting Value, Enabled or ButtonVisible changes the button's
 * visibility; the first two decide it through UpdateState, using the value text, the enabled state
 * and the buttonVisible flag. Taps on the row and on the button raise the same RowClicked event.
 * While disabled, the control intercepts touches before its children see them.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToFieldGalleryView : LinearLayout, IValidationField
	{
		private MidaToTextView labelTextView;
        private MidaToTextView valueTextView;
        private MidaToStackRowView stackRowView;
        /// <summary>
        /// The caller's choice to allow the add button. It defaults to true and is combined with
        /// Enabled in UpdateState.
        /// </summary>
        private bool buttonVisible = true;
        private MidaToButton addPhotosButton;
        private View addPhotosButtonLayout;

        public event EventHandler RowClicked;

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

        public string ButtonText
        {
            get
            {
                return addPhotosButton.Text;
            }
            set
            {
                addPhotosButton.Text = value;
            }
        }

		public string Value
		{
			get
			{
				return valueTextView.Text;
			}

			set
			{
                // UpdateState must follow, because the button and the hint depend on whether the
                // new text is empty.
                valueTextView.Text = value;
                UpdateState();
            }
		}

        private void UpdateState()
        {
            // A non-empty value always hides the button. For an empty value, an enabled control
            // with the button allowed shows the button and no hint; otherwise the button is hidden
            // and the hint "0" fills the field. For example, an empty Value with Enabled false
            // leaves the button gone and shows the hint 0.
            if (!string.IsNullOrEmpty(valueTextView.Text))
            {
                addPhotosButtonLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                if (Enabled && buttonVisible)
                {
                    addPhotosButtonLayout.Visibility = ViewStates.Visible;
                    valueTextView.Hint = null;
                }
                else
                {
                    addPhotosButtonLayout.Visibility = ViewStates.Gone;
                    valueTextView.Hint = "0";
                }
            }
        }

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}

			set
			{
                // The base flag is set first so that UpdateState reads the new Enabled value.
                base.Enabled = value;
                UpdateState();
            }
		}

        public bool ButtonVisible
        {
            get
            {
                return buttonVisible;
            }

            set
            {
                // Visibility here follows only the flag, ignoring Value and Enabled. The next
                // Value or Enabled change runs UpdateState and applies those rules again.
                buttonVisible = value;
                addPhotosButtonLayout.Visibility = buttonVisible ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public MidaToFieldGalleryView(Context context) : base (context)
		{
			Initialize ();
		}
        
		public MidaToFieldGalleryView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize ();
		}

		public MidaToFieldGalleryView(Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
			ParseAttributes (attrs);
		}

		public MidaToFieldGalleryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize ();
			ParseAttributes (attrs);
		}

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning true while disabled intercepts every touch, so the row and the button
            // never receive clicks.
            if (!Enabled)
            {
                return true;
            }
            else
            {
                return base.OnInterceptTouchEvent(ev);
            }
        }

        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }

        protected void Initialize()
		{
            Orientation = global::Android.Widget.Orientation.Vertical;
            // The layout is inflated into this view for the lookups below. The button's visibility
            // stays as inflated until Value, Enabled or ButtonVisible is set.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.view_field_gallery, this);

            labelTextView = FindViewById<MidaToTextView>(Resource.Id.label);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.value);
            addPhotosButton = FindViewById<MidaToButton>(Resource.Id.addPhotosButton);
            addPhotosButtonLayout = FindViewById<View>(Resource.Id.addPhotosButtonLayout);
            stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
            stackRowView.Click += StackRowView_Click;
            addPhotosButton.Click += AddPhotosButton_Click;
        }

		protected void ParseAttributes(IAttributeSet attrs)
		{
			using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
			{
				// The attribute holds a localization key. An empty or missing key keeps the label
				// from the layout.
				string textResourceKey = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_TextResource);
                if (!string.IsNullOrEmpty(textResourceKey))
                {
                    LabelText = LocalizationManager.Translate(textResourceKey);
                }

                a.Recycle();
			}
		}

        protected void OnRowClicked()
        {
            RowClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The row and the add button both route through OnRowClicked, so subscribers cannot tell
        /// which one was tapped.
        /// </summary>
        protected void StackRowView_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }

        protected void AddPhotosButton_Click(object sender, EventArgs e)
        {
            OnRowClicked();
        }
    }
}
