/*
 * Shows and edits the signed-in user's profile, with name, contact data, birth date, country and
 * phone prefix, language, a password change, two next-of-kin entries and a profile picture, all
 * held by the shared ProfileViewModel singleton. OnCreateView finds every widget and then calls
 * Initialize, which copies the profile into them and turns on the profile's Tracking flag. Edits
 * stay in the widgets until SaveButton_Click writes them back, saves, reloads the profile and goes
 * back; Cancel and Backward turn Tracking off and cancel the edit instead. Picking a picture may
 * first ask for permissions, keeping the waiting action in pendingAction for
 * OnRequestPermissionsResult. The chosen image goes to CropperPage through OnActivityResult, and
 * the cropped thumbnail comes back through CropperPage.Thumbl.
 */
using global::Android.App;
using global::Android.Views;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Widget;
using global::Android.OS;
using MidaTo.Android.Managers;
using System.Threading.Tasks;
using MidaTo.Shared;
using MidaTo.Android.Enums;
using Android;
using System.Globalization;

namespace MidaTo.Android
{
    /// <summary>
    /// Besides the page itself, this class receives the birth date chosen in its DatePickerDialog
    /// through OnDateSet and can be asked to refresh the avatar through UpdateUserIcon.
    /// </summary>
    public class UserProfilePage : BasePage, DatePickerDialog.IOnDateSetListener, IUserIconSupport
    {
        #region Fields

        /// <summary>
        /// Widget references below are all set in OnCreateView before Initialize runs; handlers
        /// read them directly and assume they are not null.
        /// </summary>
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
        private MidaToLinearLayoutClickable birthdateField;
        private LinearLayout prefixSection;
        private MidaToDropDown languageDropDown;
        private MidaToDropDown countryDropDown;
        /// <summary>
        /// Built anew on each birth date click; OnDateSet on this page receives the result.
        /// </summary>
        private DatePickerDialog datePickerDialog;
        private MidaToAlertDialog profileImageAlertDialog;
        private MidaToButton cancelButton;
        private MidaToButton saveButton;
        /// <summary>
        /// Culture from Settings, used both to format the birth date for display and to parse it
        /// and the phone prefix back on save, so both directions share one format.
        /// </summary>
        private CultureInfo culture;
        /// <summary>
        /// Which photo action waits on an open permission prompt; set when permissions are
        /// requested and cleared in OnRequestPermissionsResult.
        /// </summary>
        private PendingAction pendingAction;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Always reads the shared singleton, so profile state outlives this page and is shared
        /// with any other user of ProfileViewModel.Instance.
        /// </summary>
        private ProfileViewModel ViewModel { get { return ProfileViewModel.Instance; } }

        #endregion Properties

        #region Events

        /// <summary>
        /// Closes the picture choice dialog, if one is open, before going on to the camera flow.
        /// </summary>
        private void PerformCameraSelected(object sender, EventArgs eventArgs)
        {
            profileImageAlertDialog?.Dismiss();
            OnPerformCameraSelected();
        }

        /// <summary>
        /// When PermissionManager.Instance.MMOrHigher is false the camera intent starts at once
        /// with no permission check. Otherwise only the missing permissions are gathered and
        /// requested, and the method stops until the permission callback re-enters through
        /// PerformCameraSelected.
        /// </summary>
        private void OnPerformCameraSelected()
        {
            if (PermissionManager.Instance.MMOrHigher)
            {
                var permissionsToRequest = new List<string>();

                if (!PermissionManager.Instance.CameraAllowed)
                {
                    permissionsToRequest.Add(Manifest.Permission.Camera);
                }

                // Storage needs read access plus either media location access (when QOrHigher) or
                // write access, so a missing storage grant adds two permissions to the request.
                if (!PermissionManager.Instance.ExternalStorageAllowed)
                {
                    permissionsToRequest.Add(Manifest.Permission.ReadExternalStorage);

                    if (PermissionManager.Instance.QOrHigher)
                    {
                        permissionsToRequest.Add(Manifest.Permission.AccessMediaLocation);
                    }
                    else
                    {
                        permissionsToRequest.Add(Manifest.Permission.WriteExternalStorage);
                    }
                }

                if (permissionsToRequest.Count > 0)
                {
                    PermissionManager.Instance.RequestPermissions(Activity, permissionsToRequest.ToArray(), PermissionManager.CameraRequest);
                    // Set after the request call, so the callback can tell that the camera flow is
                    // waiting on it.
                    pendingAction = PendingAction.Camera;
                    return;
                }
                else
                {
                    // Every permission is already granted, so any older pending action is dropped
                    // and the camera starts straight away.
                    pendingAction = PendingAction.None;
                    PhotoManager.DispatchTakePictureIntent(this.Activity, this.Activity.PackageManager, false);
                }
            }
            else
            {
                PhotoManager.DispatchTakePictureIntent(this.Activity, this.Activity.PackageManager, false);
            }
        }

        /// <summary>
        /// Same shape as the camera flow but checks storage access only; the gallery intent is
        /// dispatched with true where the camera one passes false.
        /// </summary>
        private void PerformGallerySelected(object sender, EventArgs eventArgs)
        {
            profileImageAlertDialog?.Dismiss();

            if (PermissionManager.Instance.MMOrHigher)
            {
                if (!PermissionManager.Instance.ExternalStorageAllowed)
                {
                    // Always requests both storage permissions, since this branch runs only when
                    // storage access is missing.
                    var permissions = new[]
                    {
                        Manifest.Permission.ReadExternalStorage,
                        PermissionManager.Instance.QOrHigher ? Manifest.Permission.AccessMediaLocation : Manifest.Permission.WriteExternalStorage,
                    };
                    PermissionManager.Instance.RequestPermissions(Activity, permissions, PermissionManager.ExternalStorageRequest);
                    pendingAction = PendingAction.Gallery;
                }
                else
                {
                    PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, true);
                }
            }
            else
            {
                PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, true);
            }
        }
        #endregion Events

        #region OnCreateView

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Read before Initialize so the birth date it shows is formatted with this culture.
            culture = Settings.Instance.Culture;

            // Inflated with no parent; the base page is left to attach the returned view.
            var view = inflater.Inflate(Resource.Layout.CustomViewPages_UserProfilePage, null);

            pageHeader = view.FindViewById<MidaToTextView>(Resource.Id.User_Profile_Page_Header);

            nameEditText = view.FindViewById<MidaToEditText>(Resource.Id.Name_Edit);

            emailEditText = view.FindViewById<MidaToEditText>(Resource.Id.Email_Edit);
            // Clears only the sentence capitalization flag from the input type and keeps every
            // other flag the layout set.
            emailEditText.InputType &= ~global::Android.Text.InputTypes.TextFlagCapSentences;
            mobileEditText = view.FindViewById<MidaToEditText>(Resource.Id.Mobile_Edit);

            prefixSection = view.FindViewById<LinearLayout>(Resource.Id.User_Profile_Page_Prefix_Section);
            prefixEditText = view.FindViewById<MidaToEditText>(Resource.Id.Prefix_Edit);

            birthdateField = view.FindViewById<MidaToLinearLayoutClickable>(Resource.Id.User_Profile_Page_Birthdate_Field);
            birthdateTextView = view.FindViewById<MidaToTextView>(Resource.Id.Birthdate_TextView);
            profilePictureField = view.FindViewById<MidaToLinearLayoutClickable>(Resource.Id.User_Profile_Image_Entry_Field);
            pictureImageView = view.FindViewById<MidaToCircleImageView>(Resource.Id.Profile_Image);

            countryDropDown = view.FindViewById<MidaToDropDown>(Resource.Id.Country_Dropdown_Spinner);
            languageDropDown = view.FindViewById<MidaToDropDown>(Resource.Id.Language_Dropdown_Spinner);

            passwordField = view.FindViewById<MidaToExpandableField>(Resource.Id.User_Profile_Page_Password);
            nextOfKin1Field = view.FindViewById<MidaToExpandableField>(Resource.Id.User_Profile_Page_Kin_1);
            nextOfKin2Field = view.FindViewById<MidaToExpandableField>(Resource.Id.User_Profile_Page_Kin_2);

            oldPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.OldPassword_Edit);
            newPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.NewPassword_Edit);
            repeatNewPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.ConfirmNewPassword_Edit);

            kin1NameEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_1_Name_Edit);
            kin1PhoneEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_1_Phone_Edit);
            kin1PhoneWorkEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_1_Phone_Work_Edit);
            kin1KinshipEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_1_Kinship_Edit);

            kin2NameEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_2_Name_Edit);
            kin2PhoneEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_2_Phone_Edit);
            kin2PhoneWorkEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_2_Phone_Work_Edit);
            kin2KinshipEditText = view.FindViewById<MidaToEditText>(Resource.Id.Kin_2_Kinship_Edit);

            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.CancelButton);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            // Must come after every FindViewById above, because Initialize writes into these
            // widgets.
            Initialize();
            return view;
        }

        #endregion OnCreateView

        #region Initialize
       
        /// <summary>
        /// Re-runs whichever photo action was waiting on this permission prompt, once every
        /// requested permission was granted. The Perform
        /// methods check the permissions again, so they either start the camera or gallery intent,
        /// or ask again.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // The pending action is read and cleared first, so a denied or cancelled prompt leaves
            // nothing waiting; a later grant after re-entry sets it again if still needed.
            var action = pendingAction;
            pendingAction = PendingAction.None;

            // An empty or null result array counts as not granted, which covers a prompt that was
            // interrupted.
            var allGranted = grantResults != null && grantResults.Length > 0 && grantResults.All(r => r == global::Android.Content.PM.Permission.Granted);

            if (allGranted)
            {
                switch (action)
                {
                    case PendingAction.Camera:
                        PerformCameraSelected(null, EventArgs.Empty);
                        break;
                    case PendingAction.Gallery:
                        PerformGallerySelected(null, EventArgs.Empty);
                        break;
                }
            }

            // The base handler runs in every case, after any photo action has been started.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Fills the widgets from ViewModel.UserProfile; if the profile is null, only the password
        /// title and the picture are set.
        /// </summary>
        protected void Initialize()
        {
            passwordField.Title = LocalizationManager.Translate("NewPassword");

            var userProfile = ViewModel.UserProfile;

            if (userProfile != null)
            {
                // Tracking is turned on here and off again in CancelButton_Click and Backward.
                userProfile.Tracking = true;
                pageHeader.Text = $" ({LocalizationManager.Translate("Username")} {Settings.Instance.Username})";
                nameEditText.Text = userProfile.Name;
                emailEditText.Text = userProfile.Email;
                mobileEditText.Text = userProfile.PhoneNumber;

                // DateTime.MinValue marks an unset birth date; it shows as empty text, and save
                // turns empty text back into MinValue.
                if(userProfile.ActualBirthDate > DateTime.MinValue)
                {
                    birthdateTextView.Text = userProfile.ActualBirthDate.ToString("MMMMM dd yyyy", culture);
                }
                else
                {
                    birthdateTextView.Text = string.Empty;
                }

                languageDropDown.Adapter = new DropdownLanguageAdapter(Activity, ViewModel.Languages);
                // Each adapter is set before its index, so the index points into the newly bound
                // list.
                languageDropDown.SelectedIndex = ViewModel.CurrentLanguageIndex;
                countryDropDown.Adapter = new DropdownCountryAdapter(Activity, ViewModel.Countries);
                countryDropDown.SelectedIndex = ViewModel.CurrentCountryIndex;
                // A null prefix shows as an empty field; save treats empty text as null again.
                prefixEditText.Text = userProfile.PhonePrefix.HasValue ? userProfile.PhonePrefix.ToString() : string.Empty;

                var title = string.Empty;

                // A kin entry with complete data starts collapsed, titled with the kin name;
                // missing data opens it and uses the translated missing text instead.
                if (!userProfile.NextOfKinInfoMissing)
                {
                    title = userProfile.NextOfKinName;
                    nextOfKin1Field.IsExpanded = false;
                }
                else
                {
                    title = LocalizationManager.Translate("InformationMissing");
                    nextOfKin1Field.IsExpanded = true;
                }

                // The translated NextOfKin text is used as a format string with the name or
                // missing text as its first argument.
                nextOfKin1Field.Title = string.Format(LocalizationManager.Translate("NextOfKin"), title);

                kin1NameEditText.Text = userProfile.NextOfKinName;
                kin1PhoneEditText.Text = userProfile.NextOfKinPhonePrivate;
                kin1PhoneWorkEditText.Text = userProfile.NextOfKinPhoneWork;
                kin1KinshipEditText.Text = userProfile.NextOfKinRelation;

                if (!userProfile.NextOfKin2InfoMissing)
                {
                    title = userProfile.NextOfKin2Name;
                    nextOfKin2Field.IsExpanded = false;
                }
                else
                {
                    title = LocalizationManager.Translate("InformationMissing");
                    nextOfKin2Field.IsExpanded = true;
                }

                nextOfKin2Field.Title = string.Format(LocalizationManager.Translate("NextOfKin"), title);

                kin2NameEditText.Text = userProfile.NextOfKin2Name;
                kin2PhoneEditText.Text = userProfile.NextOfKin2PhonePrivate;
                kin2PhoneWorkEditText.Text = userProfile.NextOfKin2PhoneWork;
                kin2KinshipEditText.Text = userProfile.NextOfKin2Relation;
            }

            // A thumbnail left by CropperPage after cropping takes priority; it is cleared once
            // shown, so a later Initialize loads the stored avatar through UpdateUserIcon again.
            var bitmap = CropperPage.Thumbl;

            if (bitmap != null)
            {
                pictureImageView.SetImageBitmap(bitmap);
                CropperPage.Thumbl = null;
            }
            else
            {
                UpdateUserIcon();
            }
        }
        #endregion Initialize

        #region Protected Events

        /// <summary>
        /// The last country entry stands for a country typed in by prefix: choosing it shows the
        /// prefix field and clears it, and any other entry hides it. With 5 countries, only index 4
        /// shows the field.
        /// </summary>
        protected void CountryDropDown_SelectedItemChanged(object sender, EventArgs e)
        {
            if (countryDropDown.SelectedIndex == countryDropDown.Adapter.Count - 1)
            {
                prefixSection.Visibility = ViewStates.Visible;
                prefixEditText.Text = null;
            }
            else
            {
                prefixSection.Visibility = ViewStates.Gone;
            }
        }

        protected void BirthdateField_Click(object sender, EventArgs e)
        {
            // The picker opens at the saved profile date, not at text picked since the last save,
            // and at today when no date is stored.
            var date = ViewModel.UserProfile.ActualBirthDate;

            if (date == DateTime.MinValue)
            {
                date = DateTime.Today;
            }

            // Android date pickers count months from zero, so a March date is passed as 2.
            datePickerDialog = new DatePickerDialog(Activity, global::Android.App.AlertDialog.ThemeHoloLight, this, date.Year, date.Month - 1, date.Day);
            datePickerDialog.Show();
        }

        protected void ProfilePictureField_Click(object sender, EventArgs e)
        {
            OnPerformCameraSelected();
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds one to the zero-based month, so a picked 2 becomes March; only the text changes
            // here, and save parses this text back into the profile.
            birthdateTextView.Text = new DateTime(year, monthOfYear + 1, dayOfMonth).ToString("MMMMM dd yyyy", culture);
        }

        /// <summary>
        /// Rebuilds the first kin title as the user types. Name, private phone and kinship must all
        /// be filled for the name to show, while the work phone is not needed; the title is only
        /// assigned when it differs.
        /// </summary>
        protected void Kin1SomeEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            var title = string.Empty;

            if (!string.IsNullOrEmpty(kin1NameEditText.Text) &&
                !string.IsNullOrEmpty(kin1PhoneEditText.Text) &&
                !string.IsNullOrEmpty(kin1KinshipEditText.Text))
            {
                title = kin1NameEditText.Text;
            }
            else
            {
                title = LocalizationManager.Translate("InformationMissing");
            }

            title = string.Format(LocalizationManager.Translate("NextOfKin"), title);

            if (nextOfKin1Field.Title != title)
            {
                nextOfKin1Field.Title = title;
            }
        }

        /// <summary>
        /// Same rule as the first kin entry, applied to the second kin fields and title.
        /// </summary>
        protected void Kin2SomeEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            var title = string.Empty;

            if (!string.IsNullOrEmpty(kin2NameEditText.Text) &&
                !string.IsNullOrEmpty(kin2PhoneEditText.Text) &&
                !string.IsNullOrEmpty(kin2KinshipEditText.Text))
            {
                title = kin2NameEditText.Text;
            }
            else
            {
                title = LocalizationManager.Translate("InformationMissing");
            }

            title = string.Format(LocalizationManager.Translate("NextOfKin"), title);

            if (nextOfKin2Field.Title != title)
            {
                nextOfKin2Field.Title = title;
            }
        }

        /// <summary>
        /// Copies every widget into the profile, saves, stops at the first result that is not OK
        /// with an alert, then refreshes the menu and reloads the profile before going back. The
        /// progress message is ended on every path that returns.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Saving"));

            // When the profile is null nothing is copied, but the save and reload below still run.
            if(ViewModel.UserProfile != null)
            {
                ViewModel.UserProfile.Name = nameEditText.Text;
                ViewModel.UserProfile.Email = emailEditText.Text;
                ViewModel.UserProfile.PhoneNumber = mobileEditText.Text;

                string birthDateText = birthdateTextView.Text;

                if (!string.IsNullOrEmpty(birthDateText))
                {
                    // Text that no longer parses with the page culture is stored as MinValue, the
                    // same as an empty date.
                    if (DateTime.TryParse(birthDateText, culture, System.Globalization.DateTimeStyles.None, out DateTime value))
                    {
                        ViewModel.UserProfile.ActualBirthDate = value;
                    }
                    else
                    {
                        ViewModel.UserProfile.ActualBirthDate = DateTime.MinValue;
                    }
                }
                else
                {
                    ViewModel.UserProfile.ActualBirthDate = DateTime.MinValue;
                }

                ViewModel.CurrentCountryIndex = countryDropDown.SelectedIndex;

                // The prefix is only written for the last country entry; for any other country the
                // stored prefix is left as it was.
                if(ViewModel.CurrentCountryIndex == ViewModel.Countries.Count - 1)
                {
                    string prefixText = prefixEditText.Text;

                    if (!string.IsNullOrEmpty(prefixText))
                    {
                        // NumberStyles.None accepts digits only, so "47" gives 47, while "+47" or
                        // " 47" fail and store null.
                        if (int.TryParse(prefixText, System.Globalization.NumberStyles.None, culture, out int value))
                        {
                            ViewModel.UserProfile.PhonePrefix = value;
                        }
                        else
                        {
                            ViewModel.UserProfile.PhonePrefix = null;
                        }
                    }
                    else
                    {

                        ViewModel.UserProfile.PhonePrefix = null;
                    }
                }

                ViewModel.CurrentLanguageIndex = languageDropDown.SelectedIndex;
                ViewModel.UserProfile.NextOfKinName = kin1NameEditText.Text;
                ViewModel.UserProfile.NextOfKinPhonePrivate = kin1PhoneEditText.Text;
                ViewModel.UserProfile.NextOfKinPhoneWork = kin1PhoneWorkEditText.Text;
                ViewModel.UserProfile.NextOfKinRelation = kin1KinshipEditText.Text;
                ViewModel.UserProfile.NextOfKin2Name = kin2NameEditText.Text;
                ViewModel.UserProfile.NextOfKin2PhonePrivate = kin2PhoneEditText.Text;
                ViewModel.UserProfile.NextOfKin2PhoneWork = kin2PhoneWorkEditText.Text;
                ViewModel.UserProfile.NextOfKin2Relation = kin2KinshipEditText.Text;
                ViewModel.UserProfile.OldPassword = oldPasswordEditText.Text;
                ViewModel.UserProfile.NewPassword = newPasswordEditText.Text;
                ViewModel.UserProfile.ConfirmNewPassword = repeatNewPasswordEditText.Text;
            }

            // Each result of the save is checked in order; the first one without HTTP OK ends the
            // progress message, shows its title and error, and leaves the page open.
            var results = await ViewModel.SaveProfileAsync();

            foreach (BaseResult result in results)
            {
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                    return;
                }
            }

            // Runs only after every save result was OK.
            MainPage.Instance.UpdateMenu();

            // Reloads the profile from the view model after saving; a failure here also keeps the
            // page open with an alert.
            var profileResult = await ViewModel.GetUserProfileAsync();

            if(profileResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(profileResult.Title, profileResult.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            ProgressManager.End();

            NavigationManager.Backward(false);
        }

        /// <summary>
        /// The cancel call is not awaited, so navigation goes back without waiting for it to
        /// finish.
        /// </summary>
        protected void CancelButton_Click(object sender, EventArgs e)
        {
            ViewModel.UserProfile.Tracking = false;
            ViewModel.CancelUserProfileAsync();
            NavigationManager.Backward(false);
        }

        #endregion Protected Events

        #region Public Methods

        /// <summary>
        /// Decodes the avatar bytes from the media service into the image view. Bytes that fail to
        /// decode are ignored and the current image stays; null bytes clear the image.
        /// </summary>
        public void UpdateUserIcon()
        {
            var imageBytes = ViewModelBase.MediaService.UserAvatarIcon;

            if (imageBytes != null)
            {
                try
                {
                    pictureImageView.SetImageBitmap(global::Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length));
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

        #endregion Public Methods

        /// <summary>
        /// Only successful activity results act here; the gallery and camera request codes read
        /// file paths from the "data" extra, and any other code sends PhotoManager.CurrentPhotoPath
        /// to the cropper.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, global::Android.Content.Intent data)
        {
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO:
                    case PhotoManager.REQUEST_TAKE_PHOTO:
                        {
                            if (data == null)
                            {
                                return;
                            }

                            // Missing intent data or an empty "data" extra ends the handler
                            // without opening the cropper.
                            var dataExtra = data.GetStringExtra("data");

                            if (string.IsNullOrEmpty(dataExtra))
                            {
                                return;
                            }

                            var picturePath = string.Empty;
                            // The extra may hold several paths separated by '|'; only a single
                            // path is taken, so "a.jpg" gives "a.jpg", while "a.jpg|b.jpg" leaves
                            // the path empty for the cropper.
                            var images = dataExtra.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                            if (images.Length == 1)
                            {
                                picturePath = images[0];
                            }

                            CropperPage.PicturePath = picturePath;
                            NavigationManager.Forward(typeof(CropperPage), false, null, true);
                        }
                        break;
                    default:
                        {
                            CropperPage.PicturePath = PhotoManager.CurrentPhotoPath;
                            NavigationManager.Forward(typeof(CropperPage), false, null, true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Used for any backward navigation; it ends tracking and cancels the profile edit like the
        /// cancel button, then defers to the base page with the given dialog flag.
        /// </summary>
        public override Task<bool> Backward(bool showCancelDialog = true)
        {
            ViewModel.UserProfile.Tracking = false;
            ViewModel.CancelUserProfileAsync();
            return base.Backward(showCancelDialog);
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnassignEvents; keep the two lists in
        /// step when adding a handler. Work phone fields are not subscribed because they do not
        /// affect the kin title.
        /// </summary>
        protected override void AssignEvents()
        {
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;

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

        /// <summary>
        /// Removes the same handlers AssignEvents added, field for field.
        /// </summary>
        protected override void UnassignEvents()
        {
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;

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
