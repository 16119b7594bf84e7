using System;
using global::Android.Content;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Dialogs
{
    /// <summary>
    /// Asks for a user name and password and logs in against the given mobile API address: when
    /// the server refuses, the address that was in use before is put back, and the dialog stays
    /// open. A good login keeps the session made there and closes the dialog with OK.
    /// </summary>
    public class LoginDialog : DialogBase
    {
        private readonly string mobileApiUrl;

        private MidaToEditText usernameEditText;
        private MidaToEditText passwordEditText;
        private MidaToButton okButton;
        private MidaToButton cancelButton;

        public LoginDialog(Context context, string mobileApiUrl) : base(context)
        {
            this.mobileApiUrl = mobileApiUrl;
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.LoginDialog, null);

            this.usernameEditText = dialogView.FindViewById<MidaToEditText>(Resource.Id.usernameEditText);
            this.passwordEditText = dialogView.FindViewById<MidaToEditText>(Resource.Id.passwordEditText);
            this.okButton = dialogView.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.cancelButton = dialogView.FindViewById<MidaToButton>(Resource.Id.cancelButton);

            this.Title = LocalizationManager.Translate("LogIn");
            this.usernameEditText.Hint = LocalizationManager.Translate("Username");
            this.passwordEditText.Hint = LocalizationManager.Translate("Password");
            this.okButton.Text = LocalizationManager.Translate("LogIn");
            this.cancelButton.Text = LocalizationManager.Translate("Cancel");

            this.content.AddView(dialogView);
        }

        public override void ShowDialog(global::Android.Views.View parent = null, int resourceId = -1)
        {
            base.ShowDialog(parent, resourceId);

            this.okButton.Click += OkButton_Click;
            this.cancelButton.Click += CancelButton_Click;
        }

        private async void OkButton_Click(object sender, EventArgs e)
        {
            var previousUrl = Settings.Instance.MainUrl;
            Settings.Instance.MainUrl = mobileApiUrl;

            ProgressManager.Message(LocalizationManager.Translate("LoggingIn"));
            // The login goes to this address only, without the lookup of the fixed servers (as
            // RerouteAuthAsync), and its session is the one kept.
            Settings.Instance.SuppressUrlLookup = true;
            var result = await ViewModelBase.DataManager.LoginAsync(usernameEditText.Text, passwordEditText.Text, false);
            ProgressManager.End();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                Settings.Instance.MainUrl = previousUrl;
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            Close(DialogResult.OK);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close(DialogResult.Cancel);
        }

        protected override void Close(DialogResult result)
        {
            this.okButton.Click -= OkButton_Click;
            this.cancelButton.Click -= CancelButton_Click;

            base.Close(result);
        }
    }
}
