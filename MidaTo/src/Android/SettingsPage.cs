/*
 * Runs the settings screen: it binds controls from the Settings layout, fills them from the shared
 * ProfileViewModel, and lets the user edit font size, registration reminder, content reset and
 * geofence reminder. Handlers write into ViewModel.Settings, and Save passes them to
 * ViewModel.SaveSettings along with ProcessGeofenceState, which starts or stops geofence
 * monitoring. Turning geofencing on may first ask the user to enable location services and then
 * request location permissions; pendingAction carries that request to OnRequestPermissionsResult.
 * After saving, the font scale is broadcast and Initialize reloads every control.
 */
using System;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Core.App;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Settings;
using LocationManager = MidaTo.Android.LocationManager;
using Math = System.Math;

namespace MidaTo.Android
{
    public class SettingsPage : BasePage
    {
        #region Fields
        private RadioGroup fontSizeRadioGroup;
        private FrameLayout registrationReminderView;

        private MidaToToggleButtonView registrationReminderSwitchButton;
        private MidaToToggleButtonView geofencingEnableSwitchButton;
        private MidaToTextView geofencingEnableTitle;
        private FrameLayout geofenceSwitchHost;

        private LinearLayout pushNotificationsHost;
        private MidaToToggleButtonView pushNotificationsSwitchButton;

        private MidaToButton saveButton;

        private MidaToCrossToggleButton resetContentCrossToggleButton;
        private TextView txtVersion;
        private TextView txtVersionExtended;

        /// <summary>
        /// Geofencing while a location permission request started by HandleLocationPermissions is
        /// outstanding, None otherwise.
        /// </summary>
        private PendingAction pendingAction;
        #endregion

        #region Properties
        /// <summary>
        /// Returns ProfileViewModel.Instance on each access; this page keeps no copy of its own.
        /// </summary>
        private MidaTo.Shared.ViewModels.ProfileViewModel ViewModel
        {
            get { return MidaTo.Shared.ViewModels.ProfileViewModel.Instance; }
        }
        #endregion

        #region Events
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Settings, null);

            fontSizeRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.fontSizeRadioGroup);

            registrationReminderView = view.FindViewById<FrameLayout>(Resource.Id.registrationReminderView);
            registrationReminderSwitchButton = view.FindViewById<MidaToToggleButtonView>(Resource.Id.registrationReminderSwitchButton);

            resetContentCrossToggleButton = view.FindViewById<MidaToCrossToggleButton>(Resource.Id.resetContentCrossToggleButton);

            geofencingEnableSwitchButton = view.FindViewById<MidaToToggleButtonView>(Resource.Id.geofencingEnableSwitchButton);
            geofencingEnableTitle = view.FindViewById<MidaToTextView>(Resource.Id.geofencingEnableTitle);
            geofenceSwitchHost = view.FindViewById<FrameLayout>(Resource.Id.geofence_switch_host);

            // The push-notification row is found under the settings_version_container id.
            pushNotificationsHost = view.FindViewById<LinearLayout>(Resource.Id.settings_version_container);
            pushNotificationsSwitchButton = view.FindViewById<MidaToToggleButtonView>(Resource.Id.settings_notifications_switch_button);

            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            txtVersion = view.FindViewById<TextView>(Resource.Id.settings_version_value);
            txtVersionExtended = view.FindViewById<TextView>(Resource.Id.settings_version_extended);


            // Runs after every FindViewById above because it dereferences those fields.
            Initialize();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Re-evaluated on each resume, since notifications can be switched on in the system
            // settings screen that the push switch opens.
            geofencingEnableSwitchButton.Invalidate();
            SetPushNotificationsSection();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Any permission result while a geofencing request is pending turns the switch back
            // on, whatever requestCode and grantResults contain. It then clears the marker so
            // later results skip this branch.
            if (pendingAction == PendingAction.Geofencing)
            {
                HandleGeofenceToggleButton(turnOn: true);
                pendingAction = PendingAction.None;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion

        #region UI methods
        protected void Initialize()
        {
            // Controls are filled from this reference, taken before CloneSettings runs.
            SettingsObject settings = ViewModel.Settings;
            ViewModel.CloneSettings();

        // Any scale other than Normal selects the large radio button.
        if (settings.Scale == FontScale.Normal)
                fontSizeRadioGroup.Check(Resource.Id.font_size_normal_radio_button);
            else
                fontSizeRadioGroup.Check(Resource.Id.font_size_large_radio_button);

            // Role 7 hides the reminder row; its switch is still set below.
            if (Shared.Settings.Instance.UserObject.User.Role == 7)
                registrationReminderView.Visibility = ViewStates.Gone;

            //set registration reminder 
            if (settings.AllowRegistrationReminder)
            {
                registrationReminderSwitchButton.Enabled = true;
                registrationReminderSwitchButton.IsChecked = settings.IsRegistrationReminded;
            }
            else
            {
                // When reminders are not allowed, the switch is disabled and shown off whatever
                // IsRegistrationReminded holds.
                registrationReminderSwitchButton.Enabled = false;
                registrationReminderSwitchButton.IsChecked = false;
            }
            registrationReminderSwitchButton.Invalidate();

            // The geofence row is shown only when the shared settings allow it;
            // ProcessGeofenceState checks the same flag before touching monitoring.
            geofenceSwitchHost.Visibility = Shared.Settings.Instance.ShowGeofenceSwitch ? ViewStates.Visible : ViewStates.Gone;
            geofencingEnableTitle.Text = LocalizationManager.Translate("GeofenceReminder");

            // On when the live location mode includes geofencing, either GeofencingMode or All;
            // None and TrackingMode show it off.
            geofencingEnableSwitchButton.IsChecked = (MidaTo.Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.GeofencingMode
                                                        || Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.All);
            geofencingEnableSwitchButton.Invalidate();

            // The version name comes from the package manager and the extended text from
            // MainApplication.
            var appVersion = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0);
            txtVersion.Text = appVersion.VersionName;
            txtVersionExtended.Text = MainApplication.GetAppVersionInfo();
        }

        private void SetPushNotificationsSection()
        {
            var notificationsEnabled = NotificationManagerCompat.From(Context).AreNotificationsEnabled();
            // The row is visible only while notifications are disabled, and then its switch is
            // off.
            pushNotificationsHost.Visibility = notificationsEnabled ? ViewStates.Gone : ViewStates.Visible;
            pushNotificationsSwitchButton.IsChecked = notificationsEnabled;
        }
        #endregion

        #region Events
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // CheckIfLocationEnabled returns false only when geofencing is switched on and
            // location services are off, and by then it has already turned the switch off. The
            // dialog callback saves only if the user turned location on, so declining saves
            // nothing. The return stops the save below from also running.
            if (CheckIfLocationEnabled() == false)
            {
                Action<bool> handleDialogResult = (turnedOn) =>
                {
                    HandleGeofenceToggleButton(turnedOn);
                    if (turnedOn)
                    {
                        SaveChanges();
                    }
                };

                await LocationManager.Instance.RequestLocationDialog(302, handleDialogResult);
                return;
            }

            SaveChanges();
        }

        private async void SaveChanges()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // Handed to SaveSettings as a delegate; ProcessGeofenceState starts or stops
            // monitoring according to the switch.
            Func<System.Threading.Tasks.Task<BaseResult>> executeAfterSave = ProcessGeofenceState;
            BaseResult result = await ViewModel.SaveSettings(executeAfterSave);

            ProgressManager.End();

            // A null result also takes the alarm branch.
            if (result?.StatusCode != System.Net.HttpStatusCode.OK)
                ToasterManager.Show(ToasterType.Alarm, result?.Error);
            else
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("SettingsSaved"));

            // Runs whether or not the save succeeded: Normal maps to Normal and any other scale to
            // Large. Initialize then refills the controls and clones the settings again.
            FontScaleManager.OnFontScaleChanged(ViewModel.Settings.Scale == FontScale.Normal ? FontScaleType.Normal : FontScaleType.Large);
            Initialize();
        }

        private async System.Threading.Tasks.Task<BaseResult> ProcessGeofenceState()
        {
            // Starts as OK, so a hidden geofence row or a switched-off geofence returns success.
            GeofencesResult result = new GeofencesResult();
            result.StatusCode = System.Net.HttpStatusCode.OK;


            if (Shared.Settings.Instance.ShowGeofenceSwitch)
            {
                if (geofencingEnableSwitchButton.IsChecked)
                {
                    // Monitoring starts and stored fences are registered only if they were fetched
                    // with status OK. Otherwise the switch is turned off and the failed result is
                    // returned.
                    result = await GeoDataManager.Instance.GetStoredGeofencesAsync();
                    if (result?.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        LocationManager.Instance.StartGeofenceMonitoring();
                        await LocationManager.Instance.RegisterFenceForMonitoring(result.Geofences);
                    }
                    else
                        HandleGeofenceToggleButton(turnOn: false);
                }
                else
                {
                    LocationManager.Instance.StopGeofenceMonitoring(saveState: true);
                }

            }

            return result;
        }

        protected void RegistrationReminderSwitchButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only updates the view-model settings; SaveChanges passes them on.
            ViewModel.Settings.IsRegistrationReminded = registrationReminderSwitchButton.IsChecked;
        }

        private async void GeofencingEnableSwitchButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only switching on triggers the location checks. Switching off just records the flag
            // below and leaves LocationManagerMode in settings as it was.
            if (geofencingEnableSwitchButton.IsChecked)
            {
                if (CheckIfLocationEnabled() == false)
                {
                    Action<bool> handleDialogResult = (turnedOn) =>
                    {
                        HandleGeofenceToggleButton(turnedOn);
                        if (turnedOn)
                        {
                            HandleLocationPermissions();
                        }
                    };

                    // This path uses request code 301 and the save path uses 302. The callback
                    // re-enables the switch and checks permissions only if the user turned
                    // location on.
                    await LocationManager.Instance.RequestLocationDialog(301, handleDialogResult);
                }
                else
                {
                    HandleLocationPermissions();
                }
            }

            // Reads the switch after the location and permission handling above may have turned it
            // off.
            ViewModel.Settings.IsGeofencingRemindered = geofencingEnableSwitchButton.IsChecked;
        }

        protected void FontSizeRadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var settings = ViewModel.Settings;
            // Any checked id other than the normal button, including -1 when the group is cleared,
            // means Large.
            if (e.CheckedId == Resource.Id.font_size_normal_radio_button)
                settings.Scale = FontScale.Normal;
            else
                settings.Scale = FontScale.Large;
        }

        private void HandleLocationPermissions()
        {
            // Below Android M, or with both permissions already granted, nothing happens and the
            // switch stays on. Otherwise the switch is turned off until OnRequestPermissionsResult
            // turns it back on. Background location is requested only on Q or later.
            if (PermissionManager.Instance.MMOrHigher && (!PermissionManager.Instance.LocationAllowed ||
                                                          !PermissionManager.Instance.BackgroundLocationAllowed))
            {
                HandleGeofenceToggleButton(turnOn: false);
                var permissions = new System.Collections.Generic.List<string>() { global::Android.Manifest.Permission.AccessFineLocation };
                if (PermissionManager.Instance.QOrHigher)
                {
                    permissions.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                }
                PermissionManager.Instance.RequestPermissions(Activity, permissions.ToArray(), PermissionManager.LocationRequest);
                pendingAction = PendingAction.Geofencing;
            }
        }

        protected void ResetContentCrossToggleButton_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Taken from the event args rather than by re-reading the button.
            ViewModel.Settings.IsResetContent = e.IsChecked;
        }

        private void PushNotificationsSwitchButtonOnCheckedChanged(object sender, EventArgs e)
        {
            // Acts as a shortcut: the switch snaps back off and the app's notification settings
            // screen opens. SetPushNotificationsSection updates the row on the next resume.
            pushNotificationsSwitchButton.IsChecked = false;

            String action = "android.settings.APP_NOTIFICATION_SETTINGS";
            global::Android.Content.Intent intent = new global::Android.Content.Intent();

            intent.SetAction(action);
            // Below Lollipop the intent is replaced with the application details screen addressed
            // by a package: URI. The extras below are put on whichever intent is used.
            if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                action = "android.settings.APPLICATION_DETAILS_SETTINGS";
                intent = new global::Android.Content.Intent(action, global::Android.Net.Uri.Parse("package:" + Context.PackageName));
            }
            intent.PutExtra("app_package", Context.PackageName);
            intent.PutExtra("app_uid", Context.ApplicationInfo.Uid);
            intent.PutExtra("android.provider.extra.APP_PACKAGE", Context.PackageName);

            StartActivity(intent);
        }

        private void ViewModel_MessageReceived(string message, string title)
        {
            // Message and title are ignored; any message just reloads the controls.
            Initialize();
            geofencingEnableSwitchButton.Invalidate();
        }
        #endregion

        #region Geofencing methods
        /// <summary>
        /// Sets the switch and the reminder flag, then moves the pending LocationManagerMode one
        /// step from the live mode in GeopositioningSettings. Example: live TrackingMode with
        /// turnOn becomes All, and live All with turnOn false becomes TrackingMode. When the live
        /// mode already matches the request, settings are left as they are.
        /// </summary>
        private void HandleGeofenceToggleButton(bool turnOn)
        {
            geofencingEnableSwitchButton.IsChecked = turnOn;
            geofencingEnableSwitchButton.Invalidate();

            ViewModel.Settings.IsGeofencingRemindered = geofencingEnableSwitchButton.IsChecked;

            var settings = ViewModel.Settings;
            switch (MidaTo.Shared.GeopositioningSettings.Instance.LocationManagerMode)
            {
                case Shared.Enums.LocationManagerState.None:
                    if (turnOn)
                    {
                        settings.LocationManagerMode = Shared.Enums.LocationManagerState.GeofencingMode;
                    }
                    break;
                case Shared.Enums.LocationManagerState.TrackingMode:
                    if (turnOn)
                    {
                        settings.LocationManagerMode = Shared.Enums.LocationManagerState.All;
                    }
                    break;
                case Shared.Enums.LocationManagerState.GeofencingMode:
                    if (turnOn == false)
                    {
                        settings.LocationManagerMode = Shared.Enums.LocationManagerState.None;
                    }
                    break;
                case Shared.Enums.LocationManagerState.All:
                    if (turnOn == false)
                    {
                        settings.LocationManagerMode = Shared.Enums.LocationManagerState.TrackingMode;
                    }
                    break;
            }
        }

        private bool CheckIfLocationEnabled()
        {
            // False only when the switch is on and location services are off; that case also turns
            // the switch off. With the switch off, the result is true whatever the location state.
            bool locationUnavailable = (geofencingEnableSwitchButton.IsChecked && !LocationManager.Instance.IsEnabled);
            if (locationUnavailable)
                HandleGeofenceToggleButton(turnOn: false);

            return !locationUnavailable;
        }
        #endregion

        protected override void AssignEvents()
        {
            // Named methods are used rather than lambdas so UnassignEvents can remove the same
            // delegates; each of the seven subscriptions here has a matching removal.
            fontSizeRadioGroup.CheckedChange += FontSizeRadioGroup_CheckedChange;
            registrationReminderSwitchButton.CheckedChanged += RegistrationReminderSwitchButton_CheckedChanged;
            geofencingEnableSwitchButton.CheckedChanged += GeofencingEnableSwitchButton_CheckedChanged;
            resetContentCrossToggleButton.CheckedChange += ResetContentCrossToggleButton_CheckedChanged;
            pushNotificationsSwitchButton.CheckedChanged += PushNotificationsSwitchButtonOnCheckedChanged;
            saveButton.Click += SaveButton_Click;
            ViewModel.MessageReceived += ViewModel_MessageReceived;
        }

        protected override void UnassignEvents()
        {
            fontSizeRadioGroup.CheckedChange -= FontSizeRadioGroup_CheckedChange;
            registrationReminderSwitchButton.CheckedChanged -= RegistrationReminderSwitchButton_CheckedChanged;
            geofencingEnableSwitchButton.CheckedChanged -= GeofencingEnableSwitchButton_CheckedChanged;
            resetContentCrossToggleButton.CheckedChange -= ResetContentCrossToggleButton_CheckedChanged;
            pushNotificationsSwitchButton.CheckedChanged -= PushNotificationsSwitchButtonOnCheckedChanged;
            saveButton.Click -= SaveButton_Click;
            ViewModel.MessageReceived -= ViewModel_MessageReceived;
        }
    }
}
