/*
 * Builds a vertical row by inflating its layout into itself, then looks up the label, value, icon
 * and stack-row child views that every property and handler reaches through. Each constructor runs
 * Initialize first, and the two that take an attribute set then call ParseAttributes.
 * ParseAttributes translates a labelText attribute through LocalizationManager and sets the icon
 * from an SVG resource attribute. A click on the stack row is passed on as RowClicked, and Alarm
 * is handed to the stack row. Disabling recolours the value and makes the view intercept all
 * touches.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Runtime;
using XamSvg;

namespace MidaTo.Android
{
	/// <summary>
	/// Row with a label, a value and an SVG icon chosen through a layout attribute.
	/// </summary>
	public class MidaToFieldIconView : LinearLayout, IValidationField
	{
		private MidaToTextView labelTextView;
		private MidaToTextView valueTextView;
		private SvgImageView iconImageView;
		private MidaToStackRowView stackRowView;
		private FieldValueStyleInfo enabledFieldValueStyleInfo;

		public event EventHandler RowClicked;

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

		public override bool Enabled
		{
			get => base.Enabled;
			set
			{
				// The colour changes only when the state actually flips, so repeated calls with
				// the same value leave the text colour untouched.
				if (base.Enabled != value)
				{
					if (!value)
					{
						// When disabled, the value text takes the label's colour; enabling
						// restores the colour captured in Initialize.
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
		/// The context-only and JNI-handle constructors skip ParseAttributes, so the label and icon
		/// keep what the layout gives them.
		/// </summary>
		public MidaToFieldIconView(Context context) : base(context) { Initialize(); }
		public MidaToFieldIconView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
		public MidaToFieldIconView(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
			// ParseAttributes must follow Initialize because it writes to the label and icon
			// views.
			ParseAttributes(attrs);
		}
		public MidaToFieldIconView(Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		protected void Initialize()
		{
			Orientation = global::Android.Widget.Orientation.Vertical;
			var viewLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldIconView, this);
			labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelTextView);
			iconImageView = FindViewById<SvgImageView>(Resource.Id.iconImageView);
			valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);
			enabledFieldValueStyleInfo = new FieldValueStyleInfo();
			// Captured straight after inflation, before anything recolours the text; this is the
			// colour the Enabled setter restores.
			enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

			stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stackRowView);
			stackRowView.Click += StackRowView_Click;
		}

		protected void ParseAttributes(global::Android.Util.IAttributeSet attrs)
		{
			using (TypedArray styleAttrs = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
			{
				string labelText = styleAttrs.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelText);
				// A missing or empty labelText leaves the layout's label as it is; any other value
				// is used as a localization key.
				if (!string.IsNullOrEmpty(labelText))
				{
					LabelText = LocalizationManager.Translate(labelText);
				}
				styleAttrs.Recycle();
			}

			// The icon comes from a second styleable set, so it is read in a separate
			// styled-attributes pass.
			using (TypedArray styleAttrs = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldIconViewAttributes))
			{
				// If the attribute is missing the resource id passed is 0.
				iconImageView.SetSvg(Context, styleAttrs.GetResourceId(Resource.Styleable.MidaToStackFieldIconViewAttributes_iconImageView, 0));
				styleAttrs.Recycle();
			}
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// Returning true while disabled takes every touch from the children, so the stack row
			// gets no click and RowClicked is not raised.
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
		/// Calling with no argument shows the alarm; the flag is passed to the stack row unchanged.
		/// </summary>
		public void Alarm(bool show = true)
		{
			stackRowView.Alarm(show);
		}
	}
}
