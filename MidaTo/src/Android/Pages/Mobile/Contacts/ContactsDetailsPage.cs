/*
 * Shows the contact currently held in the shared ContactsViewModel, read-only, and offers buttons
 * that hand its phone number or email to other apps. OnCreateView finds every control and then
 * runs Initialize, which fills the fields from viewModel.CurrentItem and then enables the buttons;
 * CurrentItem must therefore be set before this page is created, as the overview page does before
 * navigating here. Each click handler builds an Android intent from the same current item and
 * shows a short error toast if starting it throws. AssignEvents and UnassignEvents add and remove
 * the same four handlers as a matched pair.
 */
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Android.Pages.Mobile.Contacts
{
	public class ContactsDetailsPage : BasePage
	{
		#region Controls

		/// <summary>
		/// Display-only field rows; Initialize sets a value on each and disables it, so they never
		/// act as inputs here.
		/// </summary>
		private MidaToFieldSelectView RoleSection;
		private MidaToFieldSelectView PhoneSection;
		private MidaToFieldSelectView EmailSection;
		private MidaToFieldSelectView DepartmentSection;
		private MidaToFieldSelectView GroupSection;

		private MidaToButton ListButton;

		private MidaToButton CallButton;
		private MidaToButton SMSButton;
		private MidaToButton EmailButton;

		// The images are loaded with glide through and binding so when changing the image type this should be taken into account //

		private XamSvg.SvgImageView ProfilePictureImageViewStub;
		/// <summary>
		/// Filled through Glide with a circle crop; when ProfileImage is blank it is left as the
		/// layout defines it.
		/// </summary>
		private ImageView ProfilePictureImageView;

		private MidaToTextView NameTextView;

		#endregion

		#region Properties

		/// <summary>
		/// Both properties are read again on every access, so each handler uses whatever item is
		/// current when it runs, not when the page was built.
		/// </summary>
		private ContactsViewModel viewModel => ContactsViewModel.Instance;
		private Shared.Models.Contacts.Contact source => viewModel.CurrentItem;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// With a null root, layout parameters from the container are not applied to the
			// inflated root view.
			var view = inflater.Inflate(Resource.Layout.ContactsDetailsLayout, null);

			// Binding controls //
			RoleSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsDetailsRoleFieldSelectView);
			PhoneSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsDetailsPhoneFieldSelectView);
			EmailSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsDetailsEmailFieldSelectView);
			DepartmentSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsDetailsDepartmentFieldSelectView);
			GroupSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsDetailsGroupFieldSelectView);

			ListButton = view.FindViewById<MidaToButton>(Resource.Id.ContactsDetailsListButton);

			CallButton = view.FindViewById<MidaToButton>(Resource.Id.ContactsDetailsCallButton);
			SMSButton = view.FindViewById<MidaToButton>(Resource.Id.ContactsDetailsSmsButton);
			EmailButton = view.FindViewById<MidaToButton>(Resource.Id.ContactsDetailsEmailButton);

			// Binding name & image view
			NameTextView = view.FindViewById<MidaToTextView>(Resource.Id.NameTextView);
			ProfilePictureImageView = view.FindViewById<ImageView>(Resource.Id.ContactsDetailsImageView);

			// Initialize dereferences every control found above, so it must stay after all the
			// lookups.
			Initialize();

			return view;
		}

		private void Initialize()
		{
			NameTextView.Text = source.Name;

			RoleSection.Value = LocalizationManager.Translate(source.RoleDisplayKey);
			RoleSection.Enabled = false;

			// A blank or whitespace-only display number falls back to the translated "None" label.
			PhoneSection.Value = !string.IsNullOrWhiteSpace(source.PhoneDisplayFormatted) ? source.PhoneDisplayFormatted : LocalizationManager.Translate("None");
			PhoneSection.Enabled = false;

			EmailSection.Value = source.Email;
			EmailSection.Enabled = false;

			// The department name is shown only when the id exists and is above 1; for example,
			// null or 1 gives "None" and 2 gives DepartmentName. The group check below uses 0
			// instead, so GroupId 1 already shows GroupName.
			DepartmentSection.Value = source.DepartmentId.HasValue && source.DepartmentId.Value > 1 ? source.DepartmentName : LocalizationManager.Translate("None");
			DepartmentSection.Enabled = false;

			GroupSection.Value = source.GroupId.HasValue && source.GroupId.Value > 0 ? source.GroupName : LocalizationManager.Translate("None");
			GroupSection.Enabled = false;

			if (!string.IsNullOrWhiteSpace(source.ProfileImage))
			{
				// Glide.With(Activity) ties the image request to the hosting activity's lifecycle.
				Glide.With(Activity)
				.Load(source.ProfileImage)
				.Apply(RequestOptions.CircleCropTransform())
				.Into(ProfilePictureImageView);
			}

			InitializeButtons();
		}

		/// <summary>
		/// Call and SMS depend on PhoneUsageFormatted, not the display number shown above, so the
		/// phone row can show a value while both buttons stay disabled.
		/// </summary>
		private void InitializeButtons()
		{
			CallButton.Enabled = !string.IsNullOrWhiteSpace(source.PhoneUsageFormatted);
			SMSButton.Enabled = !string.IsNullOrWhiteSpace(source.PhoneUsageFormatted);

			EmailButton.Enabled = !string.IsNullOrWhiteSpace(source.Email);
		}

		protected override void AssignEvents()
		{
			ListButton.Click += ListButton_Click;

			CallButton.Click += CallButton_Click;
			SMSButton.Click += SMSButton_Click;
			EmailButton.Click += EmailButton_Click;
		}

		protected override void UnassignEvents()
		{
			ListButton.Click -= ListButton_Click;

			CallButton.Click -= CallButton_Click;
			SMSButton.Click -= SMSButton_Click;
			EmailButton.Click -= EmailButton_Click;
		}

		private void EmailButton_Click(object sender, EventArgs e)
		{
			try
			{
				// ACTION_SENDTO with a mailto URI limits the chooser to email apps; any exception,
				// such as no app able to handle it, ends in the toast below.
				var emailIntent = new Intent(Intent.ActionSendto);
				emailIntent.SetData(global::Android.Net.Uri.Parse(string.Format("mailto:{0}", source.Email)));

				StartActivity(Intent.CreateChooser(emailIntent, LocalizationManager.Translate("SendEmail")));
			}
			catch (Exception)
			{
				Toast.MakeText(global::Android.App.Application.Context, ViewModelBase.StringService.UnexpectedError, ToastLength.Short).Show();
			}
		}

		private void SMSButton_Click(object sender, EventArgs e)
		{
			try
			{
				// ACTION_VIEW with an sms: URI opens a messaging app with the number filled in.
				var smsIntent = new Intent(Intent.ActionView);
				smsIntent.SetData(global::Android.Net.Uri.Parse(string.Format("sms:{0}", source.PhoneUsageFormatted)));

				StartActivity(smsIntent);
			}
			catch (Exception)
			{
				Toast.MakeText(global::Android.App.Application.Context, ViewModelBase.StringService.UnexpectedError, ToastLength.Short).Show();
			}
		}

		private void CallButton_Click(object sender, EventArgs e)
		{
			try
			{
				// ACTION_DIAL only opens the dialer with the number entered; it does not place the
				// call.
				var callIntent = new Intent(Intent.ActionDial);
				callIntent.SetData(global::Android.Net.Uri.Parse(string.Format("tel:{0}", source.PhoneUsageFormatted)));

				StartActivity(callIntent);
			}
			catch (Exception)
			{
				Toast.MakeText(global::Android.App.Application.Context, ViewModelBase.StringService.UnexpectedError, ToastLength.Short).Show();
			}
		}

		private void ListButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Backward(false, 1);
		}
	}
}
