/*
 * Screen shown after a crash. It plays an animated image through Glide and offers two choices. Yes
 * clears view models, the collection cache and the user object, then opens LoginPage and closes
 * this screen. No and the back button end the whole process. Wiring the buttons also resets
 * AppCrashManager's alert flag, so a later crash can raise the alert again.
 */
using global::Android.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using System;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using global::Android.Text.Method;
using global::Android.Util;
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Android.Managers.ExceptionHandler
{
	[Activity(Label = "MidaTo", Icon = "@drawable/icon")]

    public class ExceptionHandlerActivity : Activity
    {
        private MidaToButton yesButton;
		private MidaToButton noButton;
		private ImageView gifContentImageView;

		protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ExceptionHandlerLayout);

            yesButton = FindViewById<MidaToButton>(Resource.Id.relive_yes_button);
			noButton = FindViewById<MidaToButton>(Resource.Id.relive_no_button);
			gifContentImageView = FindViewById<ImageView>(Resource.Id.gif_content_imageview);
		
			Bumptech.Glide.Glide.With(this).AsGif().Load(Resource.Drawable.exception_img_large).Into(gifContentImageView);

			AssignEvents();
        }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Detaches the handlers attached in AssignEvents.
			UnAssignEvents();
		}

		private void AssignEvents()
		{
			// Allows a later crash to raise the alert again.
			AppCrashManager.AlertWasSet = false;
			yesButton.Click += YesButton_Click;
			noButton.Click += NoButton_Click;
		}

		private void NoButton_Click(object sender, EventArgs e)
		{			
			ExitApp();
		}

		private void ExitApp()
		{
			// Ends the whole process with status 0, not just this activity.
			Java.Lang.JavaSystem.Exit(0);
		}

		/// <summary>
		/// Back exits the app instead of returning to the previous screen.
		/// </summary>
		public override void OnBackPressed()
		{
			ExitApp();
		}

		private void YesButton_Click(object sender, EventArgs e)
		{
			// Shared state is cleared before LoginPage starts, so the new session begins empty.
			// Finish then removes this screen from the back stack.
			MidaTo.Shared.Settings.Instance.ClearViewModels();
			MidaTo.Shared.LocalCache.CollectionCache.Instance.Clear();
			MidaTo.Shared.Settings.Instance.ResetUserObject();

			StartActivity(typeof(LoginPage));
			Finish();
		}

		private void UnAssignEvents()
		{
			yesButton.Click -= YesButton_Click;
			noButton.Click -= NoButton_Click;
		}
    }
}
