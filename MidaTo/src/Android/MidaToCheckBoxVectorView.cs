/*
 * A tappable row with a text label and two vector images, exactly one of which is visible to show
 * the checked or unchecked state. A tap flips the state, swaps the images and raises ValueChanged
 * with the new value. Setting IsChecked in code swaps the images without raising the event. When
 * the view is built from XML, a localization key attribute, if present, is translated into the
 * label.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android
{
	public class MidaToCheckBoxVectorView : LinearLayout
	{
		MidaToTextView labelTextView;

		SvgImageView chekedImageView;
		SvgImageView unchekedImageView;

		bool isChecked;

		public event EventHandler<CompoundButton.CheckedChangeEventArgs> ValueChanged;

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

		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				isChecked = value;
				SwitchState();
			}
		}

		public MidaToCheckBoxVectorView(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToCheckBoxVectorView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToCheckBoxVectorView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
			// Must run after Initialize, since LabelText writes to the label view that Initialize
			// looks up.
			ParseAttributes(attrs);
		}

		public MidaToCheckBoxVectorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
			ParseAttributes(attrs);
		}

		void Initialize()
		{
			SetGravity(global::Android.Views.GravityFlags.Left | global::Android.Views.GravityFlags.CenterVertical);

			// Inflates the layout with this view as parent, so the label and images become its
			// children and the lookups below can find them.
			LayoutInflater.FromContext(Context).Inflate(Resource.Layout.check_box_vector_layout, this);

			labelTextView = FindViewById<MidaToTextView>(Resource.Id.labelText);

			chekedImageView = FindViewById<SvgImageView>(Resource.Id.checked_image_view);
			unchekedImageView = FindViewById<SvgImageView>(Resource.Id.unchecked_image_view);

			Click += MidaToCheckBoxVectorView_Click;
		}

		private void ParseAttributes(IAttributeSet attrs)
		{
			using (var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization))
			{
				var labelKey = typedArray.GetString(Resource.Styleable.localization_labelTextKey);

				// A missing or empty key leaves the label as the layout defined it.
				if (!string.IsNullOrEmpty(labelKey))
				{
					LabelText = LocalizationManager.Translate(labelKey);
				}
				typedArray.Recycle();
			}
		}

		protected void OnValueChanged(CompoundButton.CheckedChangeEventArgs e)
		{
			var handler = ValueChanged;
			handler?.Invoke(this, e);
		}

		void MidaToCheckBoxVectorView_Click(object sender, EventArgs e)
		{
			// The field is flipped directly rather than through IsChecked, and SwitchState runs
			// before the event so handlers see the images already updated.
			isChecked = !isChecked;
			SwitchState();
			OnValueChanged(new CompoundButton.CheckedChangeEventArgs(isChecked));
		}

		void SwitchState()
		{
			if (isChecked)
			{
				chekedImageView.Visibility = ViewStates.Visible;
				unchekedImageView.Visibility = ViewStates.Gone;
			}

			else
			{
				unchekedImageView.Visibility = ViewStates.Visible;
				chekedImageView.Visibility = ViewStates.Gone;
			}
		}
	}
}
