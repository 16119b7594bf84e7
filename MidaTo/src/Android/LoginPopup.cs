/*
 * Popup that collects a username, a password and, for custom or story endpoints, a server value,
 * then asks the shared view model to authenticate. The constructors set the fields before
 * Initialize inflates the layout and wires the button, since Initialize reads the endpoint type. A
 * failed login shows an alert and leaves the popup open; a successful one closes it.
 */
using System;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Helpers;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class LoginPopup : MobileBasePopup
	{
		private MidaToFieldSingleLineEditView serverSection;
		private MidaToFieldSingleLineEditView usernameSection;
		private MidaToFieldSingleLineEditView passwordSection;
		private MidaToButton logInButton;

		private EndPointType endPointType;
		private int position;
		private bool isCutom;


		/// <summary>
		/// This overload never sets endPointType, which keeps its default value, so isCustom only
		/// sets the flag and does not reveal the server field.
		/// </summary>
		public LoginPopup(Context context, int position, bool isCustom = false)
			: base(context)
		{
			this.position = position;
			this.isCutom = isCustom;

			Initialize();
		}

		public LoginPopup(Context context, int position, EndPointType type)
			: base(context)
		{
			endPointType = type;
			this.position = position;
			this.isCutom = endPointType == EndPointType.Custom;

			Initialize();
		}


		protected override void Initialize()
		{
			((ViewGroup)content).RemoveAllViews();

			View view = inflater.Inflate(Resource.Layout.login_popup, null);

			serverSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.loginPopup_server_fieldSingleLineEditView);

			// Only these two types reveal the server field; other types leave its visibility as
			// the layout defines it.
			if (endPointType == EndPointType.Custom || endPointType == EndPointType.Story)
			{
				serverSection.Visibility = ViewStates.Visible;

				if (endPointType == EndPointType.Story)
					serverSection.LabelText = LocalizationManager.Translate("Story");
			}

			usernameSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.loginPopup_username_fieldSingleLineEditView);
			passwordSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.loginPopup_password_fieldSingleLineEditView);
			passwordSection.InputType = global::Android.Text.InputTypes.TextVariationPassword | global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagNoSuggestions;
			logInButton = view.FindViewById<MidaToButton>(Resource.Id.loginPopup_loginButton_button);

			((ViewGroup)content).AddView(view);

			Title = LocalizationManager.Translate("LogIn");

			logInButton.Click += LogInButton_Click;
		}

		private async void LogInButton_Click(object sender, EventArgs e)
		{
			MainViewModel viewModel = MainViewModel.Instance;

			ProgressManager.Message(LocalizationManager.Translate("LoggingIn"), false);

			string server = null;

			switch (endPointType)
			{
				case EndPointType.Custom:
					server = serverSection.Value;
					break;
				case EndPointType.Story:
					server = string.Format("https://{0}-mobileapi.example", serverSection.Value);
					break;
			}

			// The position given to the constructor is passed through unchanged.
			LoginResult res = await viewModel.RerouteAuthAsync(usernameSection.Value, passwordSection.Value, position, server);

			// The progress indicator is ended on both paths before the alert or the dismissal.
			if (res.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();

				AlertManager.Show(res.Title, res.Error, LocalizationManager.Translate("Ok"), null, false);

				return;
			}

			ProgressManager.End();

			Dismiss();
		}
	}
}
