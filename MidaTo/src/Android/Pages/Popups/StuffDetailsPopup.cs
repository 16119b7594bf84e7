/*
 * Shows one staff record as a dialog of labelled rows: last and first name, mobile number, birth
 * date, registration time, employer and organisation number. The constructor stores the record and
 * calls Initialize, which inflates the layout, fills every row and wires the close button. The
 * close button and direct Dismiss calls are both routed through the overridable OnClose before the
 * base dialog closes.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android.Pages.Popups
{
    public class StuffDetailsPopup : Dialog
    {
        /// <summary>
        /// The record shown. It is read only during Initialize, so later changes to it don't reach
        /// the rows.
        /// </summary>
        private MidaTo.Shared.Models.EmergencyStaffList.Staff item;
		protected Context context;
		protected LayoutInflater inflater;
		private MidaToTextView titleTextView;
		private FrameLayout closeButton;
		private InfoRowViewSD lastName;
		private InfoRowViewSD firstName;
		private InfoRowViewSD mobileNumber;
		private InfoRowViewSD birthDate;
		private InfoRowViewSD registrationDate;
		private InfoRowViewSD employerName;
		private InfoRowViewSD orgNumber;

		/// <summary>
		/// Hides Dialog.Title and uses the layout's own title view instead, so it works only after
		/// Initialize has found that view.
		/// </summary>
		public new string Title
		{
			get
			{
				return this.titleTextView.Text;
			}
			set
			{
				this.titleTextView.Text = value;
			}
		}

        /// <summary>
        /// Initialize runs from this constructor, so a subclass override of it runs before the
        /// subclass's own constructor body.
        /// </summary>
        public StuffDetailsPopup(Activity context, MidaTo.Shared.Models.EmergencyStaffList.Staff item) : base(context, Resource.Style.Dialog_MidaTo_BaseTheme)
        {
            this.item = item;
			this.context = context;
			this.inflater = LayoutInflater.FromContext(context);
			this.Initialize();
        }

        /// <summary>
        /// Overridable; the base version needs item to be set, which the constructor does just
        /// before calling it.
        /// </summary>
        protected virtual void Initialize()
		{
			View view = this.inflater.Inflate(Resource.Layout.stuff_detailsPopup, null);
			this.SetContentView(view);
			this.titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.detailsPopupTitle);
			this.closeButton = view.FindViewById<FrameLayout>(Resource.Id.detailsPopupCloseButton);

            this.lastName = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupLastName);
            this.firstName = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupFirstName);
            this.mobileNumber = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupStaffMobileNumber);
            this.birthDate = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupBirthDate);
            this.registrationDate = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopuptRegisterDate);
            this.employerName = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupCompanyName);
            this.orgNumber = view.FindViewById<InfoRowViewSD>(Resource.Id.detailsPopupOrgNumber);

            this.Title = LocalizationManager.Translate("Details");
            this.closeButton.Click += this.CloseButton_Click;

			//Last Name
			this.lastName.LabelText = LocalizationManager.Translate("LastName");
            this.lastName.Value = this.item.LastName;

            //First name
            this.firstName.LabelText = LocalizationManager.Translate("FirstName");
            this.firstName.Value = this.item.Name;

            //Mobile number
            this.mobileNumber.LinkMatchOptions = global::Android.Text.Util.MatchOptions.PhoneNumbers;
            this.mobileNumber.LabelText = LocalizationManager.Translate("Mobile");
            // Spaces are removed before display, and the row is set to match phone numbers.
            // MobilePhone must not be null, since Replace is called on it.
            this.mobileNumber.Value = this.item.MobilePhone.Replace(" ", "");

            //Birth date
            this.birthDate.LabelText = LocalizationManager.Translate("Birthdate");
            // A missing birth date shows an empty value instead of a formatted default.
            if (this.item.BirthDate.HasValue)
            {
                this.birthDate.Value = MidaTo.Shared.Helpers.TimeHelper.DisplayDateFormat(this.item.BirthDate.Value);
            } else
            {
                this.birthDate.Value = string.Empty;
            }

            //Registration Date
            this.registrationDate.LabelText = LocalizationManager.Translate("RegisteredIn");
            // RegistrationDate is formatted directly, with no null branch like the birth date's.
            this.registrationDate.Value = MidaTo.Shared.Helpers.TimeHelper.DisplayDateFormatWithTimeWithSeconds(this.item.RegistrationDate);

            //Employer/Company
            this.employerName.LabelText = LocalizationManager.Translate("Employer");
            this.employerName.Value = this.item.CompanyName;

            //Org. NO
            this.orgNumber.LabelText = LocalizationManager.Translate("OrgNo");
            this.orgNumber.Value = this.item.OrgNumber;

            // Besides the close button, a tap outside the dialog cancels it.
            this.SetCanceledOnTouchOutside(true);
        }

        /// <summary>
        /// Hook for subclasses. It calls base.Dismiss, not this.Dismiss, so it doesn't loop back
        /// through the override below.
        /// </summary>
        protected virtual void OnClose(object sender, EventArgs e)
		{
			base.Dismiss();
		}

        /// <summary>
        /// Sends every Dismiss call through OnClose so subclasses can intercept closing.
        /// </summary>
        public override void Dismiss()
		{
			this.OnClose(null, EventArgs.Empty);
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Dismiss();
		}
    }
}
