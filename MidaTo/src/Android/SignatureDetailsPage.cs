/*
 * Collects a signer's name and, unless IsSimplifiedVersion is set, an email address, then hands
 * the filled Signature to SaveCallback and navigates back. OnCreateView inflates the layout,
 * caches the views and calls Initialize, which starts a new Signature and shows or hides the email
 * field and the fill-from-user button. The click handlers are attached by AssignEvents and removed
 * by UnassignEvents. They fill the fields, validate and save, or ask before leaving.
 * OnActivityResult stores a drawn signature's URI on CurrentSignature, and TryCancel deletes that
 * image when the user confirms cancelling.
 */
using System;

using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.UserObject;
using Signature = MidaTo.Shared.Models.Signature;

namespace MidaTo.Android
{
    public class SignatureDetailsPage : BaseCancalablePage
    {
        private MidaToFieldSingleLineEditView nameSection;
        private MidaToFieldSingleLineEditView emailSection;
        private global::Android.Widget.FrameLayout crossPanel;
        private MidaToButton saveButton;
        private MidaToButton useMyInformationButton;

        #region Signature

        public Signature CurrentSignature { get; set; }
        public Action<Signature> SaveCallback { get; set; }

        public ScreenOrientation StartOrientation { get; set; }

        public bool IsSimplifiedVersion { get; set; } 
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Only tablets change orientation here. StartOrientation is applied first and then
            // replaced by FullSensor, so the page ends up following the device sensor.
            if (DeviceManager.IsTablet)
            {
                Activity.RequestedOrientation = StartOrientation;
                Activity.RequestedOrientation = ScreenOrientation.FullSensor;

            }

            var root = inflater.Inflate(Resource.Layout.signature_details_page, null);

            nameSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.nameSection);
            emailSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.emailSection);

            // Clearing the sentence-capitalization flag and adding the email variation changes the
            // keyboard for this field: the first letter is not capitalized automatically and an
            // email-style layout is offered.
            emailSection.InputType &= ~global::Android.Text.InputTypes.TextFlagCapSentences;
            emailSection.InputType |= global::Android.Text.InputTypes.TextVariationEmailAddress;

            crossPanel = root.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.crossPanel);
            saveButton = root.FindViewById<MidaToButton>(Resource.Id.okPanel);
            saveButton = root.FindViewById<MidaToButton>(Resource.Id.okPanel);
            useMyInformationButton = root.FindViewById<MidaToButton>(Resource.Id.useMyInformationButton);

            Initialize();

            return root;
        }
        protected void Initialize()
        {
            // Any Signature assigned before the view was created is replaced each time Initialize
            // runs, so the fields start from a newly constructed Signature.
            CurrentSignature = new Signature();
            string translation = LocalizationManager.Translate("Enter");
            nameSection.ValueHint = translation;
            nameSection.Value = CurrentSignature.Name;
            // In the simplified version only the name is collected, and both the email field and
            // the button that copies the current user's details are hidden.
            if (!IsSimplifiedVersion)
            {
                useMyInformationButton.Visibility = ViewStates.Visible;
                emailSection.Visibility = ViewStates.Visible;
                emailSection.ValueHint = translation;
                emailSection.Value = CurrentSignature.Email;
            }
            else
            {
                useMyInformationButton.Visibility = ViewStates.Gone;
                emailSection.Visibility = ViewStates.Gone;
            }
        }

        protected override void AssignEvents()
        {
            crossPanel.Click += CrossPanel_Click;
            saveButton.Click += SaveButton_Click;
            useMyInformationButton.Click += UseMyInformationClick;
        }

        protected override void UnassignEvents()
        {
            crossPanel.Click -= CrossPanel_Click;
            saveButton.Click -= SaveButton_Click;
            useMyInformationButton.Click -= UseMyInformationClick;
        }

        /// <summary>
        /// With no current user nothing changes. The email field is filled even when it is hidden,
        /// but SaveButton_Click reads it only outside the simplified version.
        /// </summary>
        private void UseMyInformationClick(object sender, EventArgs e)
        {
            User user = MidaTo.Shared.Settings.Instance.GetCurrentUser();
            if (user != null)
            {
                nameSection.Value = user.Name;
                emailSection.Value = user.Email;
            }
        }

        protected void CrossPanel_Click(object sender, EventArgs e)
        {
            // The labels are passed as No then Yes, with null in the first callback slot, so only
            // the second slot carries the back navigation. Unlike TryCancel, this path deletes no
            // image.
            AlertManager.Show(
                LocalizationManager.Translate("AlertInformation"),
                LocalizationManager.Translate("CancelSignatureProcess"),
                LocalizationManager.Translate("No"),
                LocalizationManager.Translate("Yes"),
                null,
                () =>
                {
                    NavigationManager.Backward();
                });
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // An empty or null name stops the save with an alarm on the field. The name is stored
            // before the email check, so a failed email check leaves the new name and the invalid
            // email already on CurrentSignature.
            if (string.IsNullOrEmpty(nameSection.Value))
            {
                nameSection.Alarm();
                return;
            }
            CurrentSignature.Name = nameSection.Value;
            if (!IsSimplifiedVersion)
            {
                CurrentSignature.Email = emailSection.Value;
                if (!CurrentSignature.IsEmailValid)
                {
                    emailSection.Alarm();
                    return;
                }
            }
            // When SaveCallback is null the page still navigates back, without reporting the
            // signature.
            SaveCallback?.Invoke(CurrentSignature);
            NavigationManager.Backward();

        }

        /// <summary>
        /// Only a successful result carrying SignatureDrawPage's request code is used. The extra
        /// key read here matches SignatureDrawPage.SIGNATURE_URI, which that page puts on its
        /// result intent.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case SignatureDrawPage.SIGNATURE_REQUEST_CODE:
                        CurrentSignature.Url = data.GetStringExtra("SIGNATURE_URI");
                        break;

                    default:
                        break;
                }
            }
        }

        public override async System.Threading.Tasks.Task<bool> TryCancel(bool showDialog = true)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            if (showDialog)
            {
                // The TaskCompletionSource turns the alert's callback answer into an awaitable
                // result. Confirming deletes the drawn image at the local path of
                // CurrentSignature.Url and allows cancelling, while declining keeps the page.
                AlertManager.Show(LocalizationManager.Translate("AlertInformation"),
                                  LocalizationManager.Translate("CancelSignatureProcess"),
                   LocalizationManager.Translate("Yes"),
                   LocalizationManager.Translate("No"),
                   () =>
                   {
                       PhotoManager.DeleteImage(new Uri(CurrentSignature.Url).AbsolutePath);
                       tcs.SetResult(true);
                   },
                   () =>
                   {
                       tcs.SetResult(false);
                   });
            }
            else
            {
                // Without a dialog this returns false and the page stays. ForceCancel returns true
                // without asking and deletes no image.
                tcs.SetResult(false);
            }

            return await tcs.Task;
        }

        public override System.Threading.Tasks.Task<bool> ForceCancel()
        {
            return System.Threading.Tasks.Task.FromResult(true);
        }
    }
}
