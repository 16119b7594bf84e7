/*
 * Shows a signature field built from an SDSignature model: the signature's name as text, an erase
 * button that is visible only while there is a name, and a tappable section that opens the
 * signature drawing page. SetSource copies the model's fields into the view and wires three
 * callbacks that keep the model's Name and Url and the displayed Value in step. Taps reach the
 * public callbacks through the private click handlers and the overridable On… methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	public class DynamicFieldDef10View : Controls.Fields.Dynamic.V2.FormControlBaseView, IValidationField
	{
		/// <summary>
		/// Raised when the section is tapped. SetSource sets it to open the drawing page, and when
		/// it is null a tap does nothing.
		/// </summary>
		public Action InputValueCallback;
		public Action EraseCallback;

		private MidaToTextView valueTextView;
		private FrameLayout eraseFrameLayout;
		private MidaToFrameLayout mainFrameLayout;

		public string Value
		{
			get
			{
				return valueTextView.Text;
			}
			// Also toggles the erase button: it is Gone for null or empty text and Visible
			// otherwise, so setting null (as erase does) hides it.
			set
			{
				valueTextView.Text = value;

				if (string.IsNullOrEmpty(valueTextView.Text))
					eraseFrameLayout.Visibility = ViewStates.Gone;
				else
					eraseFrameLayout.Visibility = ViewStates.Visible;
			}
		}

		public DynamicFieldDef10View(Context context, MidaTo.Shared.Models.Forms.Controls.SDSignature source) : base(context)
		{
			// SetSource assigns Value, so valueTextView and eraseFrameLayout must already have
			// been found by InitializeContainer.
			SetSource(source);
		}

		public DynamicFieldDef10View(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public DynamicFieldDef10View(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public DynamicFieldDef10View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		protected override void InitializeContainer(int id)
		{
			// Always inflates the signature layout, so the views looked up below come from that
			// layout.
			base.InitializeContainer(Resource.Layout.dynamic_field_signature_layout);

			this.mainFrameLayout = this.FindViewById<MidaToFrameLayout>(Resource.Id.mainFrameLayout);

			this.valueTextView = this.FindViewById<MidaToTextView>(Resource.Id.valueTextView);
			this.eraseFrameLayout = this.FindViewById<FrameLayout>(Resource.Id.eraseFrameLayout);
			this.eraseFrameLayout.Click += EraseFrameLayout_Click;

			var sectionLinearLayout = this.FindViewById<LinearLayout>(Resource.Id.sectionLinearLayout);
			sectionLinearLayout.Click += SectionLinearLayout_Click;

			// Adds a 250-character limit on the title while keeping any filters already set.
			// GetFilters may return null, and then the list starts empty.
			var filters = titleTextView.GetFilters()?.ToList();
			if (filters is null)
				filters = new List<IInputFilter>();

			filters.Add(new InputFilterLengthFilter(250));

			titleTextView.SetFilters(filters.ToArray());
		}

		private void EraseFrameLayout_Click(object sender, EventArgs e)
		{
			OnEraseCallback();
		}

		private void SectionLinearLayout_Click(object sender, EventArgs e)
		{
			OnInputValueCallback();
		}

		protected virtual void OnInputValueCallback() => InputValueCallback?.Invoke();
		protected virtual void OnEraseCallback() => EraseCallback?.Invoke();

		private void SetSource(MidaTo.Shared.Models.Forms.Controls.SDSignature source)
		{
			this.FieldId = source.Id;
			this.Title = source.Label;
			this.Pictures = source.Images;
			this.InfoMessage = source.Information;
			this.Value = source.Name;

			// The drawing page reports back through this callback, which writes the new name and
			// url into the source model and updates Value.
			Action<Shared.Models.Signature> saveCallback = (signature) =>
			{
				source.Name = signature.Name;
				source.Url = signature.Url;
				this.Value = signature.Name;
			};

			// Erasing clears both the display and the model's Name and Url, so nothing is left in
			// the model after an erase.
			this.EraseCallback = () =>
			{
				this.Value = null;
				source.Name = null;
				source.Url = null;
			};

			this.InputValueCallback = () =>
			{
				// Passes saveCallback so the drawing page can write the drawn signature back into
				// this field and its model.
				NavigationManager.ForwardToSignatureDrawPage(saveCallback);
			};
		}

		public void Alarm(bool show = true)
		{
			mainFrameLayout.Alarm(show);
		}
	}
}
