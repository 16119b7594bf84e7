/*
 * Runs a landscape activity where the user draws a signature, saves it as an image and returns its
 * URI in a result intent. Its settings come from static properties: SaveCallback,
 * IsSimplifiedVersion, DrawableLable and SkipNamePage. Saving may first request storage
 * permission, and OnRequestPermissionsResult then resumes the save through pendingAction. Unless
 * SkipNamePage is set, a save also opens SignatureDetailsPage with the callback; the activity then
 * finishes and the statics are reset. Leaving with a drawing asks for confirmation, and the first
 * instance restores the orientation it recorded on creation.
 */
using System;
using System.Runtime.CompilerServices;
using AndroidX.Core.App;

using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Runtime;
using global::Android.Widget;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using MidaTo.Android.Enums;
using Signature = MidaTo.Shared.Models.Signature;

namespace MidaTo.Android
{
    [Activity(Label = "Signature", Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class SignatureDrawPage : Activity
    {
        /// <summary>
        /// Records which operation is waiting for a permission answer. Only Signature is set in
        /// this class, while RoadReference is only checked and reset.
        /// </summary>
        private PendingAction pendingAction = PendingAction.None;
        public const string SIGNATURE_URI = "SIGNATURE_URI";
        /// <summary>
        /// SignatureDetailsPage.OnActivityResult matches this request code to read the
        /// SIGNATURE_URI extra.
        /// </summary>
        public const int SIGNATURE_REQUEST_CODE = 2135;
        private FrameLayout crossPanel;
        private MidaToSignatureView signatureView;
        private MidaToButton saveButton;
        private MidaToButton resetButton;
        private SurfaceOrientation startOrientation;
        /// <summary>
        /// Because it is static, it counts OnCreate calls across every instance in the process, and
        /// nothing here decrements it.
        /// </summary>
        private static int count;


        public static Action<Signature> SaveCallback { get; set; }
        public static bool IsSimplifiedVersion { get; set; }
        public static string DrawableLable { get; set; }
        public static bool SkipNamePage { get; set; } = false;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Only the first creation records the display rotation. For that instance count
            // becomes 1, so the count < 2 checks below restore the recorded orientation. A later
            // instance sees count of 2 or more, keeps the default startOrientation and skips those
            // restores.
            if (count == 0)
            {
                startOrientation = WindowManager.DefaultDisplay.Rotation;
            }
            count++;
            RequestedOrientation = ScreenOrientation.SensorLandscape;
            this.SetContentView(Resource.Layout.signature_drow_page);

            crossPanel = FindViewById<FrameLayout>(Resource.Id.crossPanel);
            signatureView = FindViewById<MidaToSignatureView>(Resource.Id.signatureView);
            signatureView.DrawableLabel = DrawableLable;
            saveButton = FindViewById<MidaToButton>(Resource.Id.okPanel);
            resetButton = FindViewById<MidaToButton>(Resource.Id.resetButton);

            Initialize();
        }

        protected void Initialize()
        {
        }

        /// <summary>
        /// Handlers are attached on resume and removed on pause, so they are active only while the
        /// activity is in the foreground and are not added twice.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnassignEvents();
        }

        protected void AssignEvents()
        {
            resetButton.Click += ResetButton_Click;
            crossPanel.Click += CrossPanel_Click;
            saveButton.Click += SaveButton_Click;
        }

        protected void UnassignEvents()
        {
            resetButton.Click -= ResetButton_Click;
            crossPanel.Click -= CrossPanel_Click;
            saveButton.Click -= SaveButton_Click;
        }

        protected void ResetButton_Click(object sender, EventArgs e)
        {
            signatureView.Clear();
        }

        public override async void OnBackPressed()
        {
            // base.OnBackPressed runs only after TryCancel resolves true, so a declined dialog
            // keeps the activity open. Unlike CrossPanel_Click, this path does not clear
            // DrawableLable.
            var canBack = await TryCancel();
            if (canBack)
            {
                SetResult(Result.Canceled);
                base.OnBackPressed();
                if (count < 2)
                {
                    RequestedOrientation = SurfaceOrientationToScreenOrientation(startOrientation);
                }

            }
        }

        /// <summary>
        /// Follows the same confirmation flow as the back button, but it finishes the activity
        /// directly and clears the static label before doing so.
        /// </summary>
        protected async void CrossPanel_Click(object sender, EventArgs e)
        {

            var canBack = await TryCancel();
            if (canBack)
            {
                SetResult(Result.Canceled);
                DrawableLable = string.Empty;
                Finish();
                if (count < 2)
                {
                    RequestedOrientation = SurfaceOrientationToScreenOrientation(startOrientation);
                }

            }
        }

        /// <summary>
        /// Prompts only when the view holds a drawing; an empty canvas lets the caller leave at
        /// once. The TaskCompletionSource turns the alert's two callbacks into a true or false
        /// result.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<bool> TryCancel()
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            if (signatureView.HasSignature)
            {
                AlertManager.Show(
                LocalizationManager.Translate("Warning"),
                LocalizationManager.Translate("RegisterNotSavedAlert"),
                LocalizationManager.Translate("Yes"),
                LocalizationManager.Translate("No"),
                () =>
                {
                    tcs.SetResult(true);
                },
                () =>
                {
                    tcs.SetResult(false);
                });
            }
            else
            {
                tcs.SetResult(true);
            }
            return await tcs.Task;
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            if (signatureView.HasSignature)
            {
                await PerformSaveClickAsync();
            }
            else
            {
                AlertManager.Show(
                    LocalizationManager.Translate("AlertInformation"),
                    LocalizationManager.Translate("EmptyDrawSignatureProcess"),
                    LocalizationManager.Translate("Ok"));
            }

        }

        private async System.Threading.Tasks.Task PerformSaveClickAsync()
        {
            // When MMOrHigher is true and storage access is missing, the save is parked. It
            // requests read storage plus AccessMediaLocation when QOrHigher is true, or
            // WriteExternalStorage otherwise, sets pendingAction and returns so that
            // OnRequestPermissionsResult can call this method again.
            if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.ExternalStorageAllowed)
            {
                PermissionManager.Instance.RequestPermissions(
                    this,
                    new[]
                    {
                global::Android.Manifest.Permission.ReadExternalStorage,
                PermissionManager.Instance.QOrHigher
                    ? global::Android.Manifest.Permission.AccessMediaLocation
                    : global::Android.Manifest.Permission.WriteExternalStorage
                    },
                    PermissionManager.ExternalStorageRequest);
                pendingAction = PendingAction.Signature;
                return;
            }
            // When FileManager reports that a signature picture cannot be saved, the method stops
            // without setting a result or finishing.
            if (!FileManager.CanSavePicture(FileManager.PictureType.Signature))
            {
                return;
            }
            ProgressManager.Message("Loading");
            // The progress message covers only the asynchronous save of the drawing, and the
            // returned uri becomes the result extra.
            var uri = await this.signatureView.Save();
            ProgressManager.End();

            // With the name page enabled, the details page gets the callback and an orientation to
            // restore. The first instance passes its recorded start orientation; later ones pass
            // the current display rotation. SurfaceOrientationToScreenOrientation maps either one.
            if (!SkipNamePage)
            {
                NavigationManager.ForwardToSignatureDetailsPage(
                SaveCallback,
                IsSimplifiedVersion,
                count < 2 ? SurfaceOrientationToScreenOrientation(startOrientation) :
                SurfaceOrientationToScreenOrientation(WindowManager.DefaultDisplay.Rotation));

            }
            // The static callback, label and SkipNamePage flag are reset after the result is set,
            // so each launch has to set them again.
            var resultIntent = new Intent();
            resultIntent.PutExtra(SIGNATURE_URI, uri);
            SetResult(Result.Ok, resultIntent);
            SaveCallback = null;
            DrawableLable = string.Empty;
            SkipNamePage = false;
            Finish();


        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The save resumes only when a signature save is pending, the request code matches and
            // the first grant result is granted. That first result is the ReadExternalStorage
            // entry in the request above.
            if (pendingAction == PendingAction.Signature && requestCode == PermissionManager.ExternalStorageRequest && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                pendingAction = PendingAction.None;
                await PerformSaveClickAsync();
            }
            else
            {
                // Otherwise each denied permission for which ShouldShowRequestPermissionRationale
                // returns false adds a localized list item. The joined items fill the
                // PERMISSIONS_RATIONALE text, and the settings message is appended.
                string rationalesHTML = string.Empty;
                for (int i = 0; i < permissions.Length; i++)
                {
                    if (grantResults[i] != Permission.Granted)
                    {
                        // A pending RoadReference action is cleared and its progress indicator
                        // ended on the first denied permission.
                        if (pendingAction == PendingAction.RoadReference)
                        {
                            pendingAction = PendingAction.None;
                            ProgressManager.End();
                        }
                        if (!ActivityCompat.ShouldShowRequestPermissionRationale(this, permissions[i]))
                        {
                            switch (permissions[i])
                            {
                                case global::Android.Manifest.Permission.AccessFineLocation:
                                    rationalesHTML += $"<li><p>{LocalizationManager.Translate("PERMISSION_GPS_RATIONALE")}</p></li>";
                                    break;
                                case global::Android.Manifest.Permission.ReadExternalStorage:
                                case global::Android.Manifest.Permission.WriteExternalStorage:
                                    // A denied WriteExternalStorage is skipped when QOrHigher is
                                    // true, while a denied ReadExternalStorage still adds the
                                    // storage item.
                                    if (PermissionManager.Instance.QOrHigher && !(permissions[i] == global::Android.Manifest.Permission.ReadExternalStorage))
                                    {
                                        //on Q+ we should dont ask about WRITE_EXTERNAL_STORAGE
                                        break;
                                    }
                                    rationalesHTML += $"<li><p>{LocalizationManager.Translate("PERMISSION_STORAGER_RATIONALE")}</p></li>";
                                    break;
                                case global::Android.Manifest.Permission.Camera:
                                    rationalesHTML += $"<li><p>{LocalizationManager.Translate("PERMISSION_CAMERA_RATIONALE")}</p></li>";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // No popup appears when no item was added, for example when the system may still
                // show its own prompt for every denied permission.
                if (!string.IsNullOrEmpty(rationalesHTML))
                {
                    string message = string.Format(LocalizationManager.Translate("PERMISSIONS_RATIONALE"), rationalesHTML) +
                                                    LocalizationManager.Translate("PERMISSION_SETTINGS_INVOKE_MESSAGE");
                    PermissionManager.Instance.ShowPermissionsRequestPopup(message);
                }
            }
        }

        /// <summary>
        /// Maps a display rotation to a fixed orientation: Rotation90 to Landscape, Rotation180 to
        /// ReversePortrait, Rotation270 to ReverseLandscape, and Rotation0 or any other value to
        /// Portrait.
        /// </summary>
        private ScreenOrientation SurfaceOrientationToScreenOrientation(SurfaceOrientation exifOrientation)
        {
            switch (exifOrientation)
            {
                case SurfaceOrientation.Rotation90:
                    return ScreenOrientation.Landscape;
                case SurfaceOrientation.Rotation180:
                    return ScreenOrientation.ReversePortrait;
                case SurfaceOrientation.Rotation270:
                    return ScreenOrientation.ReverseLandscape;
                default:
                    return ScreenOrientation.Portrait;
            }
        }
    }
}
