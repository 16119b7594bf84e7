/*
 * Shows a signature field: a tappable row with the signer's name, a hint and an erase button,
 * backed by a SignatureFormControl model. Tapping the row opens the signature viewer when the
 * model has a Url, and otherwise the drawing page, whose save callback stores the new name and Url
 * in the model. The erase button blanks the shown name and clears the model's data.
 * InitializeContainer runs during the base constructor, while data is assigned later in SetSource;
 * the Value setter and the DisableContent override both read data, so they need it assigned first.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;


namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class SignatureFormControlView : FormControlBaseView
	{
		#region Fields

		MidaToTextView valueTextView;
		FrameLayout eraseFrameLayout;

		MidaToFrameLayout mainFrameLayout;

		MidaTo.Shared.Models.Forms.ControlsV2.SignatureFormControl data;

		#endregion

		#region Properties

		public string Value
		{
			get { return valueTextView.Text; }
			set
			{
				valueTextView.Text = value;
				// The erase button shows only while a name is displayed and the form is not
				// submitted; a non-empty name on an open form shows it, and an empty one hides it.
				eraseFrameLayout.Visibility = !String.IsNullOrEmpty(valueTextView.Text) && !data.IsParentSubmitted ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		public string Hint
		{
			get { return valueTextView.Hint; }
			set
			{
				// The regular face is applied only when no value is shown, so the hint looks
				// different from a real name.
				if (string.IsNullOrEmpty(Value))
				{
					valueTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
				}

				valueTextView.Hint = value;
			}
		}

		#endregion

		#region Life Cycle

		public SignatureFormControlView(Context context, MidaTo.Shared.Models.Forms.ControlsV2.SignatureFormControl source) : base(context)
		{
			SetSource(source);
		}

		protected override void InitializeContainer(int id)
		{
			base.InitializeContainer(Resource.Layout.SignatureFormControl);

			mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.mainFrameLayout);
			valueTextView = FindViewById<MidaToTextView>(Resource.Id.value);
			eraseFrameLayout = FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.eraseSection);

			eraseFrameLayout.Click += EraseFrameLayout_Click;

			var field = FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.field);

			field.Click += SectionLinearLayout_Click;

			// Keeps the title's existing filters and appends a 250-character cap.
			var titleFilters = titleTextView.GetFilters().ToList();

			if (titleFilters == null)
			{
				titleFilters = new List<IInputFilter>();
			}

			titleFilters.Add(new InputFilterLengthFilter(250));
			titleTextView.SetFilters(titleFilters.ToArray());
		}

		#endregion

		#region SectionClicked

        private void EraseFrameLayout_Click(object sender, EventArgs e)
        {
            OnEraseCallback();
        }

		private void SectionLinearLayout_Click(object sender, EventArgs e)
		{
			// On a submitted form with no signature there is nothing to view or draw, so the tap
			// is ignored; a submitted but signed field still opens the viewer.
			if (!data.IsFilled && data.IsParentSubmitted)
			{
				return;
			}

			OnInputValueCallback();
        }

		#endregion

		#region EventCallbacks

		public System.Action InputValueCallback;

		protected virtual void OnInputValueCallback()
		{
			InputValueCallback?.Invoke();
		}

        public Action EraseCallback;

        protected virtual void OnEraseCallback()
        {
            EraseCallback?.Invoke();
        }

		#endregion

		void SetSource(MidaTo.Shared.Models.Forms.ControlsV2.SignatureFormControl source)
		{
			SetModel(source);

			// Must be assigned before Value, because the Value setter reads
			// data.IsParentSubmitted.
			data = source;
            
			Value = source.Name;

			// The tap-to-sign hint appears only while the form is still editable.
			Hint = source.IsParentSubmitted ? string.Empty : LocalizationManager.Translate("SignatureTapToSign");

			Action<Shared.Models.Signature> saveCallback = (signature) =>
			{
				// Stores the drawn signature's name and Url in the model; it does not update the
				// displayed Value.
				source.SetData(signature.Name, signature.Url);
			};

		    EraseCallback = () =>
		    {
		        // Assigning null through the setter also hides the erase button.
		        Value = null;

		        source.ClearData();
            };

			InputValueCallback = () =>
			{
				// An existing Url opens the stored signature for viewing; without one the user
				// draws a new signature.
				if (!string.IsNullOrEmpty(source.Url))
				{
					NavigationManager.ForwardToSignatureViewPage(source.Url, source.Name);
				}
				else
				{
					NavigationManager.ForwardToSignatureDrawPage(saveCallback, true, false);
				}
			};
		}

	    public override bool DisableContent
	    {
	        get => !containerSection.Enabled;

	        set
	        {
	            // Ignores the assigned value for the enabled flag: the container stays enabled
	            // while a signature exists or the form is open, so a signed field can still be
	            // tapped to view it. The value only decides the photo button's visibility, and the
	            // getter reports the state this rule produced.
	            containerSection.Enabled = !string.IsNullOrEmpty(data.Url) || !data.IsParentSubmitted;

	            if (value)
	            {
	                if (pictures != null && pictures.Count > 0)
	                {
	                    photosSection.Visibility = ViewStates.Visible;
	                }
	                else
	                {
	                    photosSection.Visibility = ViewStates.Gone;
	                }
	            }
            }
	    }
    }
}
