/*
 * Prompts the user to install an app update from the Play Store, with an optional Later button.
 * Every constructor except the Java-handle one calls Initialize, which inflates the layout, sets
 * the icon and translated texts, and wires both buttons. ShowLaterButton decides whether the
 * dialog can be closed: when false, Later is hidden, cancelling and outside taps are turned off,
 * and Dismiss does nothing. A permitted Dismiss stores the current UTC time in
 * Settings.LastUpdateCheck before closing.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android.Pages.Popups
{
    public class UpdateAppPopup : Dialog
	{
        private SvgImageView iconPopup;
        private MidaToTextView captionMessageTxt;
        private MidaToTextView messageTxt;
        private MidaToButton btnGet;
        private MidaToButton btnLater;

		/// <summary>
		/// Setting it to false hides Later and turns off cancelling; setting it back to true turns
		/// cancelling on again but leaves the button hidden. It touches btnLater, so Initialize
		/// must have run.
		/// </summary>
		public bool ShowLaterButton
        {

            get { return _showLaterButton; }
            set { 
                _showLaterButton = value;

                if (!_showLaterButton)
                {
                    btnLater.Visibility = ViewStates.Gone;
                }

                SetCancelable(_showLaterButton);
                SetCanceledOnTouchOutside(_showLaterButton);
            }
        }

        /// <summary>
        /// Defaults to true, so a new popup shows Later and can be dismissed until told otherwise.
        /// </summary>
        private bool _showLaterButton = true;

        public UpdateAppPopup(Context context, bool cancelable, EventHandler cancelHandler) : 
            base(context, cancelable, cancelHandler)
		{
            Initialize(context);
		}

        public UpdateAppPopup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public UpdateAppPopup(Context context) : base(context, Resource.Style.Dialog_MidaTo_BaseTheme)
        {
            Initialize(context);
        }

        public UpdateAppPopup(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context, cancelable, cancelListener)
        {
            Initialize(context);
        }

        public UpdateAppPopup(Context context, int themeResId) : base(context, Resource.Style.Dialog_MidaTo_BaseTheme)
        {
            Initialize(context);
        }

        protected void Initialize(Context context)
		{
			var view = LayoutInflater.FromContext(context).Inflate(Resource.Layout.updateApp_Popup, null);

            SetContentView(view);

			iconPopup = view.FindViewById<SvgImageView>(Resource.Id.appUpdatePopup_Icon);
			captionMessageTxt = view.FindViewById<MidaToTextView>(Resource.Id.appUpdatePopup_CaptionMessage);
			messageTxt = view.FindViewById<MidaToTextView>(Resource.Id.appUpdatePopup_Message);
			btnGet = view.FindViewById<MidaToButton>(Resource.Id.appUpdatePopup_BtnGetUpdate);
			btnLater = view.FindViewById<MidaToButton>(Resource.Id.appUpdatePopup_BtnGetLater);

			iconPopup.SetSvg(context, Resource.Raw.updateIconSVG, @"FFDC59=78b55c;4b4c4c=ffffff", null);

			view.SetLayerType(LayerType.Software, null);

			captionMessageTxt.Text = LocalizationManager.Translate("WeHaveUpdateCaption");
			messageTxt.Text = LocalizationManager.Translate("WeHaveUpdateMessage");
			btnGet.Text = LocalizationManager.Translate("GetUpdate");
			btnLater.Text = LocalizationManager.Translate("Later");

			// Later closes through the Dismiss override, which records the check time, and then
			// disposes the dialog.
			btnLater.Click += (sender, args) => {
					Dismiss();
					Dispose();
			};

			// Get only opens the store; the dialog stays open.
			btnGet.Click += (sender, args) => {
				NavigateToPlayMarket();
			}; 
		}

        /// <summary>
        /// Tries the store app's market: URI first; if no activity handles it, falls back to the
        /// Play Store web page.
        /// </summary>
        private void NavigateToPlayMarket()
		{
			var appPackageName = "no.midato"; // package name
            try
            {
                Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                // NewTask is needed because the intent is started from the application context,
                // not from an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(intent);
            }
        }

        public override void Dismiss()
        {
            // With Later hidden, Dismiss returns without closing and without recording the check
            // time, so the popup stays on screen.
            if (!_showLaterButton)
            {
                return;
            }
            // Set before closing, so every dismissal that gets this far records when the prompt
            // was last seen.
            Shared.Settings.Instance.LastUpdateCheck = DateTime.UtcNow;
            base.Dismiss();
        }
    }
}
