/*
 * First step of password recovery. It takes a user name, stores it in the shared view model, and
 * requests an SMS code. On success it opens RestorePasswordPage, and on failure it shows the
 * result's title and error. A static IsInitialized flag is set in OnCreate and cleared in
 * OnDestroy, which lets RestorePasswordPage know whether this activity still exists.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	[Activity(
		Icon = "@drawable/icon",
		Theme = "@style/SplashTheme",
		Label = "Restore Password",
		ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation
    )]
    public class RestorePasswordSMSPage : Activity, View.IOnTouchListener
	{
		/// <summary>
		/// Static, so it is shared by all instances and readable without a reference to the
		/// activity.
		/// </summary>
		public static bool IsInitialized { get; set; }

		private MidaToButton sendSMSButton;
		private MidaToEditText userNameEditText;
		private MidaToButton cancelButton;

		public PasswordRecoveryViewModel ViewModel => PasswordRecoveryViewModel.Instance;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			IsInitialized = true;

			if (!DeviceManager.IsTablet)
			{
				RequestedOrientation = ScreenOrientation.Portrait;
			}

			Window.SetBackgroundDrawableResource(Resource.Drawable.bg);
			SetContentView(Resource.Layout.RestorePasswordSMS);

			var contentScrollView = FindViewById<ScrollView>(Resource.Id.contentScrollView);
			if (contentScrollView != null)
			{
				contentScrollView.SetOnTouchListener(this);
			}

			sendSMSButton = FindViewById<MidaToButton>(Resource.Id.sendSMSButton);
			userNameEditText = FindViewById<MidaToEditText>(Resource.Id.userNameEditText);
			userNameEditText.Text = ViewModel.UserName;
			cancelButton = FindViewById<MidaToButton>(Resource.Id.cancelButton);

			cancelButton.Click += CancelButton_Click;
			sendSMSButton.Click += SendSMSButton_Click;
        }

		protected void CancelButton_Click(object sender, System.EventArgs e)
        {
			// Finishing returns to the activity that started this one.
			Finish();
		}

        protected async void SendSMSButton_Click(object sender, System.EventArgs e)
        {
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			// The typed name is written back before the request, so RestorePasswordPage shows the
			// same name.
			ViewModel.UserName = userNameEditText.Text;

			var result = await ViewModel.RequestSMSAsync();

			ProgressManager.End();

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(
					result.Title,
					result.Error,
					LocalizationManager.Translate("Ok"),
					null
				);
			}
			else
			{
				// This page is not finished here, so it stays below RestorePasswordPage for that
				// page's reset icon to return to.
				StartActivity(typeof(RestorePasswordPage));
			}
        }

		protected override void OnDestroy()
		{
			// Cleared before base teardown so that RestorePasswordPage no longer finishes back to
			// a destroyed page.
			IsInitialized = false;

			base.OnDestroy();
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			// Any touch on the scroll view hides the keyboard. Returning false lets the scroll view handle the event.
			KeyboardManager.HideSoftKeyboard(v.WindowToken);
			return false;
		}
	}
}
