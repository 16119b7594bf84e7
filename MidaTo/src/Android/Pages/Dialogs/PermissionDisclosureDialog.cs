using System;
using global::Android.Content;
using global::Android.Views;

namespace MidaTo.Android.Pages.Dialogs
{
    /// <summary>
    /// Tells the user why the app asks for the location in the background before the system asks
    /// for it. Accept runs the accept action, which sends the request; deny and back run the
    /// dismiss action. Either way the dialog closes.
    /// </summary>
    public class PermissionDisclosureDialog : DialogBase
    {
        private MidaToTextView messageTextView;
        private MidaToButton okButton;
        private MidaToButton cancelButton;

        private Action acceptAction;
        private Action dismissAction;

        public PermissionDisclosureDialog(Context context) : base(context)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.PermissionDisclosureDialog, null);

            this.messageTextView = dialogView.FindViewById<MidaToTextView>(Resource.Id.messageTextView);
            this.okButton = dialogView.FindViewById<MidaToButton>(Resource.Id.okButton);
            this.cancelButton = dialogView.FindViewById<MidaToButton>(Resource.Id.cancelButton);

            this.Title = LocalizationManager.Translate("LocationDisclosureTitle");
            this.messageTextView.Text = LocalizationManager.Translate("LocationDisclosureMessage");
            this.okButton.Text = LocalizationManager.Translate("Accept");
            this.cancelButton.Text = LocalizationManager.Translate("Deny");

            this.content.AddView(dialogView);
        }

        /// <summary>
        /// Shows the dialog; acceptAction runs when the user accepts, dismissAction when the user
        /// denies or goes back.
        /// </summary>
        public void ShowDialogEx(View parent, int resourceId, Action acceptAction, Action dismissAction)
        {
            this.acceptAction = acceptAction;
            this.dismissAction = dismissAction;

            ShowDialog(parent, resourceId);

            this.okButton.Click += OkButton_Click;
            this.cancelButton.Click += CancelButton_Click;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            Close(DialogResult.OK);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close(DialogResult.Cancel);
        }

        /// <summary>
        /// Runs the action that belongs to the result after the dialog closes.
        /// </summary>
        protected override void Close(DialogResult result)
        {
            this.okButton.Click -= OkButton_Click;
            this.cancelButton.Click -= CancelButton_Click;

            base.Close(result);

            if (result == DialogResult.OK)
            {
                acceptAction?.Invoke();
            }
            else
            {
                dismissAction?.Invoke();
            }
        }
    }
}
