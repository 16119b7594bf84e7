/*
 * Second step of password recovery. It shows the user name from the shared
 * PasswordRecoveryViewModel in a field that cannot be edited, takes the SMS code, and asks the
 * view model for a new password. On success, and also on Cancel or Back, it opens LoginPage with
 * ClearTop and finishes itself. On failure it shows the result's title and error. The reset icon
 * clears Step1Completed and returns to the SMS step. It does this by finishing if
 * RestorePasswordSMSPage's static IsInitialized flag says that activity still exists, or otherwise
 * by starting it.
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
    public class RestorePasswordPage : Activity, View.IOnTouchListener
	{
		private MidaToEditText userNameEditText;
		private MidaToEditText smsCodeEditText;
		private MidaToButton sendNewPasswordButton;
		private MidaToButton cancelButton;
		private XamSvg.SvgImageView resetImageView;

		/// <summary>
		/// Both recovery pages read the same Instance, so the user name set on the SMS page is
		/// already here.
		/// </summary>
		public PasswordRecoveryViewModel ViewModel => PasswordRecoveryViewModel.Instance;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Phones are held in portrait, while tablets may rotate.
			if (!DeviceManager.IsTablet)
			{
				RequestedOrientation = ScreenOrientation.Portrait;
			}

			Window.SetBackgroundDrawableResource(Resource.Drawable.bg);
			SetContentView(Resource.Layout.RestorePassword);

			var contentScrollView = FindViewById<ScrollView>(Resource.Id.contentScrollView);
			if (contentScrollView != null)
			{
				// Only set when the layout has a contentScrollView, because FindViewById returns
				// null otherwise.
				contentScrollView.SetOnTouchListener(this);
			}

			userNameEditText = FindViewById<MidaToEditText>(Resource.Id.userNameEditText);
			userNameEditText.Text = ViewModel.UserName;
			userNameEditText.Enabled = false;

			smsCodeEditText = FindViewById<MidaToEditText>(Resource.Id.smsCodeEditText);
			
			sendNewPasswordButton = FindViewById<MidaToButton>(Resource.Id.sendNewPasswordButton);
			
			cancelButton = FindViewById<MidaToButton>(Resource.Id.cancelButton);

			resetImageView = FindViewById<XamSvg.SvgImageView>(Resource.Id.resetImageView);

			sendNewPasswordButton.Click += SendNewPasswordButton_Click;
			cancelButton.Click += CancelButton_Click;
			resetImageView.Click += ResetImageView_Click;
        }

        protected void ResetImageView_Click(object sender, System.EventArgs e)
        {
			ViewModel.Step1Completed = false;

			// When the SMS page still exists it sits below this one, so finishing is enough to
			// return to it.
			if (RestorePasswordSMSPage.IsInitialized)
			{
				Finish();
			}
			else
			{
				var restorePasswordPageIntent = new Intent(this, typeof(RestorePasswordSMSPage));
				// With ClearTop, if the target is already in the task, the activities above it are
				// closed and the target is brought forward.
				restorePasswordPageIntent.AddFlags(ActivityFlags.ClearTop);
				StartActivity(restorePasswordPageIntent);
				Finish();
            }
        }

        protected void CancelButton_Click(object sender, System.EventArgs e)
        {
			var loginIntent = new Intent(this, typeof(LoginPage));
			loginIntent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(loginIntent);
			Finish();
		}

        /// <summary>
        /// The progress message appears before the request and is ended once the await returns,
        /// whatever the status.
        /// </summary>
        protected async void SendNewPasswordButton_Click(object sender, System.EventArgs e)
        {
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			// The code is copied into the view model before the request because
			// RequestPasswordAsync takes no arguments.
			ViewModel.SMSCode = smsCodeEditText.Text;

			var result = await ViewModel.RequestPasswordAsync();

			ProgressManager.End();

			// Any status other than 200 OK counts as a failure and keeps the user on this page.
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
				var loginIntent = new Intent(this, typeof(LoginPage));
				loginIntent.AddFlags(ActivityFlags.ClearTop);
				StartActivity(loginIntent);
				Finish();
            }
        }

        public override void OnBackPressed()
        {
			// Back goes to LoginPage rather than to the SMS step, the same as Cancel.
			var loginIntent = new Intent(this, typeof(LoginPage));
			loginIntent.AddFlags(ActivityFlags.ClearTop);
			StartActivity(loginIntent);
			Finish();
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			// Any touch on the scroll view hides the keyboard. Returning false lets the scroll view handle the event.
			KeyboardManager.HideSoftKeyboard(v.WindowToken);
			return false;
		}
	}
}
