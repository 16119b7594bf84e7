/*
 * Shows and edits the signed-in user's profile on a tablet. OnCreateView finds every field,
 * Initialize copies the shared ProfileViewModel's UserProfile into them, and SaveButton_Click
 * copies them back, saves and reloads. Choosing a profile picture first requests any missing
 * camera or storage permissions and records the intended step in pendingAction, which
 * OnRequestPermissionsResult resumes once all are granted. A picture path returned to
 * OnActivityResult is stored on CropperPage before navigating there, and on a later rebuild
 * Initialize shows and clears CropperPage's thumbnail. Next-of-kin titles are recomputed as the
 * user types, showing the name or a translated missing-information note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Text;
using global::Android.Runtime;
using MidaTo.Shared.ViewModels;
using global::Android.Graphics;
using Java.IO;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using global::Android.Icu.Text;
using ZXing.Mobile;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class TabletUserProfilePage : BasePage, DatePickerDialog.IOnDateSetListener, IUserIconSupport
    {
        #region Variables

        /// <summary>
        /// Every access returns the shared singleton, so edits made here are the same object other
        /// code reads through ProfileViewModel.Instance.
        /// </summary>
        private ProfileViewModel ViewModel
        {
            get
            {
                return ProfileViewModel.Instance;
            }
        }

        private MidaToTextView pageHeader;

        private MidaToEditText nameEditText;

        private MidaToEditText emailEditText;

        private MidaToEditText mobileEditText;

        private MidaToTextView birthdateTextView;

        private MidaToLinearLayoutClickable profilePictureField;

        private MidaToCircleImageView pictureImageView;

        private MidaToExpandableField passwordField;

        private MidaToExpandableField nextOfKin1Field;

        private MidaToExpandableField nextOfKin2Field;

        private MidaToEditText oldPasswordEditText;

        private MidaToEditText newPasswordEditText;

        private MidaToEditText repeatNewPasswordEditText;

        private MidaToEditText kin1NameEditText;

        private MidaToEditText kin1PhoneEditText;

        private MidaToEditText kin1PhoneWorkEditText;

        private MidaToEditText kin1KinshipEditText;

        private MidaToEditText kin2NameEditText;

        private MidaToEditText kin2PhoneEditText;

        private MidaToEditText kin2PhoneWorkEditText;

        private MidaToEditText kin2KinshipEditText;

        private MidaToEditText prefixEditText;

        private View prefixSectionSeparator;

        private MidaToLinearLayoutClickable birthdateField;

        private LinearLayout prefixSection;

        private MidaToDropDown languageDropDown;

        private MidaToDropDown countryDropDown;

        private MidaToTableRowAutoFocus countrySection;

        private MidaToTableRowAutoFocus languageSection;

        /// <summary>
        /// Rebuilt on each birthdate click, seeded with the date currently shown.
        /// </summary>
        private DatePickerDialog datePickerDialog;

        /// <summary>
        /// Dismissed, when present, before either picture flow starts.
        /// </summary>
        private MidaToAlertDialog profileImageAlertDialog;

        private MidaToButton saveButton;

        private MidaToButton cancelButton;

        /// <summary>
        /// Taken from settings in OnCreateView and used both to format and to parse the birthdate,
        /// and to parse the prefix, so text written by this page reads back the same way.
        /// </summary>
        private CultureInfo culture;

        /// <summary>
        /// Remembers which picture flow is waiting on a permission request so the result callback
        /// can resume it; None means there is nothing to resume.
        /// </summary>
        private PendingAction pendingAction;

        #endregion

        #region Lifecycle

        /// <summary>
        /// The culture is read first because Initialize formats the birthdate with it. The view is
        /// inflated without a parent, all fields are looked up, and Initialize then fills them;
        /// handlers are attached separately in AssignEvents.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            culture = Settings.Instance.Culture;
            View view = null;
            view = inflater.Inflate(Resource.Layout.fragment_tablet_user_profile, null);

            pageHeader = view.FindViewById<MidaToTextView>(Resource.Id.pageHeader);
            nameEditText = view.FindViewById<MidaToEditText>(Resource.Id.nameEditText);
            emailEditText = view.FindViewById<MidaToEditText>(Resource.Id.emailEditText);
            mobileEditText = view.FindViewById<MidaToEditText>(Resource.Id.mobileEditText);
            prefixSection = view.FindViewById<LinearLayout>(Resource.Id.prefixSection);
            prefixEditText = view.FindViewById<MidaToEditText>(Resource.Id.prefixEditText);
            prefixSectionSeparator = view.FindViewById<View>(Resource.Id.prefixSectionSeparator);
            birthdateField = view.FindViewById<MidaToLinearLayoutClickable>(Resource.Id.birthdateField);
            birthdateTextView = view.FindViewById<MidaToTextView>(Resource.Id.birthdateTextView);
            profilePictureField = view.FindViewById<MidaToLinearLayoutClickable>(Resource.Id.profilePictureField);
            pictureImageView = view.FindViewById<MidaToCircleImageView>(Resource.Id.pictureImageView);
            countryDropDown = view.FindViewById<MidaToDropDown>(Resource.Id.countryDropDown);
            languageDropDown = view.FindViewById<MidaToDropDown>(Resource.Id.languageDropDown);
            passwordField = view.FindViewById<MidaToExpandableField>(Resource.Id.passwordField);
            nextOfKin1Field = view.FindViewById<MidaToExpandableField>(Resource.Id.nextOfKin1Field);
            nextOfKin2Field = view.FindViewById<MidaToExpandableField>(Resource.Id.nextOfKin2Field);
            oldPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.oldPasswordEditText);
            newPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.newPasswordEditText);
            repeatNewPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.repeatNewPasswordEditText);
            kin1NameEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin1NameEditText);
            kin1PhoneEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin1PhoneEditText);
            kin1PhoneWorkEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin1PhoneWorkEditText);
            kin1KinshipEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin1KinshipEditText);
            kin2NameEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin2NameEditText);
            kin2PhoneEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin2PhoneEditText);
            kin2PhoneWorkEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin2PhoneWorkEditText);
            kin2KinshipEditText = view.FindViewById<MidaToEditText>(Resource.Id.kin2KinshipEditText);
            countrySection = view.FindViewById<MidaToTableRowAutoFocus>(Resource.Id.countrySection);
            languageSection = view.FindViewById<MidaToTableRowAutoFocus>(Resource.Id.languageSection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);

            Initialize();

            return view;
        }

        /// <summary>
        /// The pending action is re-run only when every permission was granted. A denial ends the
        /// flow instead of leading to another request.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // An empty result array, which occurs when the request is interrupted, also falls to
            // None, so nothing is resumed.
            switch (grantResults.Length > 0 && grantResults.All(r => r == Permission.Granted) ? pendingAction : PendingAction.None)
            {
                case PendingAction.Camera:
                    // Re-entering the normal path checks permissions again; with all now granted,
                    // no permission is missing and the capture is launched.
                    PerformCameraSelected(null, EventArgs.Empty);
                    break;

                case PendingAction.Gallery:
                    PerformGallerySelected(null, EventArgs.Empty);
                    break;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Runs from OnCreateView and again from Cancel. When UserProfile is null the text fields
        /// keep whatever they held, but the picture is refreshed in every case.
        /// </summary>
        protected void Initialize()
        {
            passwordField.Title = LocalizationManager.Translate("NewPassword");
            if (ViewModel.UserProfile != null)
            {
                // Tracking is switched on only when a profile is loaded.
                ViewModel.UserProfile.Tracking = true;
                pageHeader.Text = $" ({LocalizationManager.Translate("Username")} {Settings.Instance.Username})";
                nameEditText.Text = ViewModel.UserProfile.Name;
                emailEditText.Text = ViewModel.UserProfile.Email;
                mobileEditText.Text = ViewModel.UserProfile.PhoneNumber;
                // DateTime.MinValue marks an unknown birth date and shows as an empty field;
                // SaveButton_Click writes MinValue back for an empty or unparsable field, so the
                // round trip is consistent.
                if (ViewModel.UserProfile.ActualBirthDate > DateTime.MinValue)
                {
                    birthdateTextView.Text = ViewModel.UserProfile.ActualBirthDate.ToString("MMMMM dd yyyy", culture);
                }
                else
                {
                    birthdateTextView.Text = string.Empty;
                }
                languageDropDown.Adapter = new DropdownLanguageAdapter(Activity, ViewModel.Languages);
                languageDropDown.SelectedIndex = ViewModel.CurrentLanguageIndex;
                countryDropDown.Adapter = new DropdownCountryAdapter(Activity, ViewModel.Countries);
                countryDropDown.SelectedIndex = ViewModel.CurrentCountryIndex;
                // PhonePrefix is nullable; null shows as an empty field.
                prefixEditText.Text = (ViewModel.UserProfile.PhonePrefix != null) ? ViewModel.UserProfile.PhonePrefix.ToString() : string.Empty;

                // Next of Kin1
                string kin1 = string.Empty;
                // A missing-information flag expands the section so the empty fields are visible;
                // otherwise it starts collapsed and the title carries the name.
                if (!ViewModel.UserProfile.NextOfKinInfoMissing)
                {
                    kin1 = ViewModel.UserProfile.NextOfKinName;
                    nextOfKin1Field.IsExpanded = false;
                }
                else
                {
                    kin1 = LocalizationManager.Translate("InformationMissing");
                    nextOfKin1Field.IsExpanded = true;
                }
                // The translated NextOfKin text is a format whose {0} receives either the name or
                // the missing note; for example, a format "Next of kin: {0}" becomes "Next of kin:
                // " followed by that text.
                nextOfKin1Field.Title = string.Format(LocalizationManager.Translate("NextOfKin"), kin1);
                // When Initialize runs again from Cancel with handlers attached, setting these
                // texts also fires the kin TextChanged handlers, which recompute the title from
                // the fields.
                kin1NameEditText.Text = ViewModel.UserProfile.NextOfKinName;
                kin1PhoneEditText.Text = ViewModel.UserProfile.NextOfKinPhonePrivate;
                kin1PhoneWorkEditText.Text = ViewModel.UserProfile.NextOfKinPhoneWork;
                kin1KinshipEditText.Text = ViewModel.UserProfile.NextOfKinRelation;

                // Next of Kin2
                string kin2 = string.Empty;
                if (!ViewModel.UserProfile.NextOfKin2InfoMissing)
                {
                    kin2 = ViewModel.UserProfile.NextOfKin2Name;
                    nextOfKin2Field.IsExpanded = false;
                }
                else
                {
                    kin2 = LocalizationManager.Translate("InformationMissing");
                    nextOfKin2Field.IsExpanded = true;
                }
                nextOfKin2Field.Title = string.Format(LocalizationManager.Translate("NextOfKin"), kin2);
                kin2NameEditText.Text = ViewModel.UserProfile.NextOfKin2Name;
                kin2PhoneEditText.Text = ViewModel.UserProfile.NextOfKin2PhonePrivate;
                kin2PhoneWorkEditText.Text = ViewModel.UserProfile.NextOfKin2PhoneWork;
                kin2KinshipEditText.Text = ViewModel.UserProfile.NextOfKin2Relation;
            }

            // A thumbnail left by CropperPage takes priority and is cleared after use, so a later
            // rebuild falls back to the stored avatar.
            Bitmap bitmap = CropperPage.Thumbl;
            if ((bitmap) != null)
            {
                pictureImageView.SetImageBitmap(bitmap);
                CropperPage.Thumbl = null;
            }
            else
            {
                UpdateUserIcon();
            }
        }

        #endregion

        #region Events

        protected void CountrySection_Click(object sender, EventArgs e)
        {
            // The whole row acts as the trigger: the keyboard is closed first, then the dropdown
            // opens as if tapped directly.
            KeyboardManager.HideSoftKeyboard(View.WindowToken);
            countryDropDown.PerformClick();
        }

        protected void LanguageSection_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(View.WindowToken);
            languageDropDown.PerformClick();
        }


        protected void CountryDropDown_SelectedItemChanged(object sender, EventArgs e)
        {
            // The last adapter entry is the case that takes a manual phone prefix; for example,
            // with 5 countries, index 4 shows the prefix row and empties it. SaveButton_Click
            // reads the prefix only for that same last index, Countries.Count - 1.
            if (countryDropDown.SelectedIndex == countryDropDown.Adapter.Count - 1)
            {
                prefixSection.Visibility = ViewStates.Visible;
                prefixEditText.Text = null;
                prefixSectionSeparator.Visibility = ViewStates.Visible;
            }
            else
            {
                prefixSection.Visibility = ViewStates.Gone;
                prefixSectionSeparator.Visibility = ViewStates.Gone;
            }
        }

        protected void BirthdateField_Click(object sender, EventArgs e)
        {
            // On a failed parse TryParse leaves MinValue, so an empty or unreadable field opens
            // the picker on today.
            DateTime date = DateTime.MinValue;

            DateTime.TryParse(birthdateTextView.Text, out date);

            if (date == DateTime.MinValue)
                date = DateTime.Today;

            // The picker counts months from zero, so March (Month 3) is passed as 2; this page is
            // the listener, so the chosen date arrives in OnDateSet.
            datePickerDialog = new DatePickerDialog(Activity, DatePickerDialog.ThemeHoloLight, this, date.Year, date.Month - 1, date.Day);
            datePickerDialog.Show();
        }

        protected void ProfilePictureField_Click(object sender, EventArgs e)
        {
            OnPerformCameraSelected();
        }

        private void PerformCameraSelected(object sender, EventArgs eventArgs)
        {
            profileImageAlertDialog?.Dismiss();

            OnPerformCameraSelected();
        }

        /// <summary>
        /// On Android M and above, collects only the missing permissions: camera, plus read storage
        /// and either media location (Q and above) or write storage (below Q). If any are missing
        /// it requests them, records Camera as pending and stops; otherwise it clears the pending
        /// step and launches the capture. Below M it launches the capture directly.
        /// </summary>
        private void OnPerformCameraSelected()
        {
            if (PermissionManager.Instance.MMOrHigher)
            {
                List<string> permissions = new List<string>();

                if (!PermissionManager.Instance.CameraAllowed)
                    permissions.Add(Manifest.Permission.Camera);

                if (!PermissionManager.Instance.ExternalStorageAllowed)
                {
                    permissions.Add(Manifest.Permission.ReadExternalStorage);
                    if (PermissionManager.Instance.QOrHigher)
                        permissions.Add(Manifest.Permission.AccessMediaLocation);
                    else
                        permissions.Add(Manifest.Permission.WriteExternalStorage);
                }

                if (permissions.Count > 0 )
                {
                    PermissionManager.Instance.RequestPermissions(Activity, permissions.ToArray(), PermissionManager.CameraRequest);
                    pendingAction = PendingAction.Camera;
                    return;
                }
                else
                {
                    pendingAction = PendingAction.None;
                    PhotoManager.DispatchTakePictureIntent(Activity, Activity.PackageManager, false, false);
                }
            }
            else
            {
                PhotoManager.DispatchTakePictureIntent(Activity, Activity.PackageManager, false, false);
            }
        }

        /// <summary>
        /// Same pattern for the gallery: storage always requests exactly two permissions, read plus
        /// media location on Q and above or write below Q, and the flow resumes through
        /// OnRequestPermissionsResult with Gallery pending.
        /// </summary>
        private void PerformGallerySelected(object sender, EventArgs eventArgs)
        {
            profileImageAlertDialog?.Dismiss();

            if (PermissionManager.Instance.MMOrHigher)
            {
                if (!PermissionManager.Instance.ExternalStorageAllowed)
                {
                    string[] permissions = new string[2];
                    permissions[0] = Manifest.Permission.ReadExternalStorage;
                    if (PermissionManager.Instance.QOrHigher)
                        permissions[1] = Manifest.Permission.AccessMediaLocation;
                    else
                        permissions[1] = Manifest.Permission.WriteExternalStorage;

                    PermissionManager.Instance.RequestPermissions(Activity, permissions, PermissionManager.ExternalStorageRequest);
                    pendingAction = PendingAction.Gallery;
                    return;
                }

                PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, true);
            }
            else
                PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, true);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds one back to the zero-based month, so 2 becomes March. It formats with the same
            // pattern and culture as Initialize, so SaveButton_Click can parse the text.
            birthdateTextView.Text = new DateTime(year, monthOfYear +1, dayOfMonth).ToString("MMMMM dd yyyy", culture);
        }

        /// <summary>
        /// The title shows the name only when name, private phone and kinship are all filled;
        /// otherwise it shows the missing-information note. The work phone plays no part and is not
        /// wired to this handler. The title is assigned only when it actually changes.
        /// </summary>
        protected void Kin1SomeEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            string kin1 = string.Empty;

            if (!string.IsNullOrEmpty(kin1NameEditText.Text) &&
                !string.IsNullOrEmpty(kin1PhoneEditText.Text) &&
                !string.IsNullOrEmpty(kin1KinshipEditText.Text))
            {
                kin1 = kin1NameEditText.Text;
            }
            else
            {
                kin1 = LocalizationManager.Translate("InformationMissing");
            }
            kin1 = string.Format(LocalizationManager.Translate("NextOfKin"), kin1);
            if (nextOfKin1Field.Title != kin1)
            {
                nextOfKin1Field.Title = kin1;
            }
        }

        /// <summary>
        /// Same rule as the first contact, applied to the second contact's name, private phone and
        /// kinship fields.
        /// </summary>
        protected void Kin2SomeEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            string kin2 = string.Empty;

            if (!string.IsNullOrEmpty(kin2NameEditText.Text) &&
                !string.IsNullOrEmpty(kin2PhoneEditText.Text) && 
                !string.IsNullOrEmpty(kin2KinshipEditText.Text))
            {
                kin2 = kin2NameEditText.Text;
            }
            else
            {
                kin2 = LocalizationManager.Translate("InformationMissing");
            }
            kin2 = string.Format(LocalizationManager.Translate("NextOfKin"), kin2);
            if (nextOfKin2Field.Title != kin2)
            {
                nextOfKin2Field.Title = kin2;
            }

        }

        /// <summary>
        /// Shows a progress message and copies every field into the shared profile. It saves, and
        /// the first non-OK result ends the progress, shows that result's alert and stops. If all
        /// succeed, it reloads the profile and refreshes TabletProfilePage.Current when one exists.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // Loading indicator
            ProgressManager.Message(LocalizationManager.Translate("Saving"), false);

            // Assign the entered values to the profile model
            UserProfile userProfile = ViewModel.UserProfile;
            if (userProfile != null)
            {
                userProfile.Name = nameEditText.Text;
                userProfile.Email = emailEditText.Text;
                userProfile.PhoneNumber = mobileEditText.Text;
                string birthdateText = birthdateTextView.Text;
                if (!string.IsNullOrEmpty(birthdateText))
                {
                    // Parses with the page culture so text produced by Initialize or OnDateSet
                    // reads back; an empty or unparsable field becomes MinValue, which Initialize
                    // shows as empty.
                    if (DateTime.TryParse(birthdateTextView.Text, culture, DateTimeStyles.None, out DateTime date))
                        userProfile.ActualBirthDate = date;
                    else
                        userProfile.ActualBirthDate = DateTime.MinValue;
                }
                else
                {
                    userProfile.ActualBirthDate = DateTime.MinValue;
                }
                ViewModel.CurrentCountryIndex = countryDropDown.SelectedIndex;
                // The prefix is written only for the last country entry; for any other country
                // PhonePrefix keeps its loaded value.
                if (ViewModel.CurrentCountryIndex == ViewModel.Countries.Count - 1)
                {
                    string prefixText = prefixEditText.Text;
                    if (!string.IsNullOrEmpty(prefixText))
                    {
                        // NumberStyles.None accepts digits only, so "34" gives 34, while "+34" or
                        // " 34" fails and stores null.
                        if (int.TryParse(prefixText, NumberStyles.None, culture, out int prefix))
                            userProfile.PhonePrefix = prefix;
                        else
                            userProfile.PhonePrefix = null;
                    }
                    else
                    {
                        userProfile.PhonePrefix = null;
                    }
                }
                ViewModel.CurrentLanguageIndex = languageDropDown.SelectedIndex;

                userProfile.NextOfKinName = kin1NameEditText.Text;
                userProfile.NextOfKinPhonePrivate = kin1PhoneEditText.Text;
                userProfile.NextOfKinPhoneWork = kin1PhoneWorkEditText.Text;
                userProfile.NextOfKinRelation = kin1KinshipEditText.Text;

                userProfile.NextOfKin2Name = kin2NameEditText.Text;
                userProfile.NextOfKin2PhonePrivate = kin2PhoneEditText.Text;
                userProfile.NextOfKin2PhoneWork = kin2PhoneWorkEditText.Text;
                userProfile.NextOfKin2Relation = kin2KinshipEditText.Text;

                // Password fields are copied even when empty; nothing here checks them.
                userProfile.OldPassword = oldPasswordEditText.Text;
                userProfile.NewPassword = newPasswordEditText.Text;
                userProfile.ConfirmNewPassword = repeatNewPasswordEditText.Text;
            }

            // Save UserProfile
            IEnumerable<BaseResult> results = await ViewModel.SaveProfileAsync();
            bool leave = false;
            // Only the first failing result is reported; the loop stops there.
            foreach (BaseResult result in results)
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                    leave = true;
                    break;
                }

            if (leave)
                return;

            // Reloading after a successful save makes the shared profile reflect what the server
            // now holds.
            BaseResult profResult = await ViewModel.GetUserProfileAsync();
            if (profResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(profResult.Title, profResult.Error, LocalizationManager.Translate("Ok"), null);
                return;
            }

            // The static Current is null when that page is not active, in which case no refresh
            // happens.
            TabletProfilePage profile = TabletProfilePage.Current;
            if (profile != null)
                profile.UpdateUserProfile();

            ProgressManager.End();
        }

        protected void CancelButton_Click(object sender, EventArgs e)
        {
            // Tracking is switched off before the view model cancels, and Initialize then refills
            // every field from the view model's profile.
            ViewModel.UserProfile.Tracking = false;
            ViewModel.CancelUserProfileAsync();
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the profile picture from the MediaService
        /// </summary>
        public void UpdateUserIcon()
        {
            // Decodes the stored avatar bytes into the picture view; a decoding exception is
            // swallowed, and a null icon clears the picture.
            byte[] profileIcon = ViewModelBase.MediaService.UserAvatarIcon;
            if (profileIcon != null)
            {
                try
                {
                    pictureImageView.SetImageBitmap(BitmapFactory.DecodeByteArray(profileIcon, 0, profileIcon.Length));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                pictureImageView.SetImageDrawable(null);
            }
        }

        /// <summary>
        /// For the gallery and take-photo request codes, the path comes from the "data" extra split
        /// on '|': exactly one non-empty entry becomes the path, so "a||" gives "a" while "a|b"
        /// leaves it empty. Other codes require Result.Ok and use the photo manager's current path.
        /// Every branch that reaches the end navigates to CropperPage.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            string path = string.Empty;
            string dataString = null;
            string[] dataArray = null;

            switch (requestCode)
            {
                case PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO:
                case PhotoManager.REQUEST_TAKE_PHOTO:

                    if (data == null || data.Data == null)
                        return;

                    dataString = data.GetStringExtra("data");
                    if (string.IsNullOrEmpty(dataString))
                    {
                        return;
                    }

                    dataArray = dataString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (dataArray.Length == 1)
                    {
                        path = dataArray[0];
                    }

                    CropperPage.PicturePath = path;

                    break;

                default:
                    if (resultCode != Result.Ok)
                        return;
                    CropperPage.PicturePath = PhotoManager.CurrentPhotoPath;
                    break;
            }

            NavigationManager.Forward(typeof(CropperPage));
        }

        #endregion

        /// <summary>
        /// The work-phone fields are not attached because the kin titles ignore them.
        /// UnassignEvents must detach exactly the same set, so changes here need a matching change
        /// there.
        /// </summary>
        protected override void AssignEvents()
        {
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
            countrySection.Click += CountrySection_Click;
            languageSection.Click += LanguageSection_Click;
            birthdateField.Click += BirthdateField_Click;
            profilePictureField.Click += ProfilePictureField_Click;
            countryDropDown.SelectedItemChanged += CountryDropDown_SelectedItemChanged;
            kin1NameEditText.TextChanged += Kin1SomeEditText_TextChanged;
            kin1PhoneEditText.TextChanged += Kin1SomeEditText_TextChanged;
            kin1KinshipEditText.TextChanged += Kin1SomeEditText_TextChanged;
            kin2NameEditText.TextChanged += Kin2SomeEditText_TextChanged;
            kin2PhoneEditText.TextChanged += Kin2SomeEditText_TextChanged;
            kin2KinshipEditText.TextChanged += Kin2SomeEditText_TextChanged;
        }

        protected override void UnassignEvents()
        {
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
            countrySection.Click -= CountrySection_Click;
            languageSection.Click -= LanguageSection_Click;
            birthdateField.Click -= BirthdateField_Click;
            profilePictureField.Click -= ProfilePictureField_Click;
            countryDropDown.SelectedItemChanged -= CountryDropDown_SelectedItemChanged;
            kin1NameEditText.TextChanged -= Kin1SomeEditText_TextChanged;
            kin1PhoneEditText.TextChanged -= Kin1SomeEditText_TextChanged;
            kin1KinshipEditText.TextChanged -= Kin1SomeEditText_TextChanged;
            kin2NameEditText.TextChanged -= Kin2SomeEditText_TextChanged;
            kin2PhoneEditText.TextChanged -= Kin2SomeEditText_TextChanged;
            kin2KinshipEditText.TextChanged -= Kin2SomeEditText_TextChanged;
        }
    }
}
