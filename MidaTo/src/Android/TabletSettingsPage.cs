/*
 * Loads the shared profile settings into font-size, registration-reminder, reset-content and
 * geofencing controls, writes each control change back into ViewModel.Settings, and on save
 * persists them and starts or stops geofence monitoring. Before the geofence switch can stay on,
 * the device location service must be enabled (through a location dialog) and then runtime
 * location permissions must be granted. The pendingAction field carries a permission request over
 * to OnRequestPermissionsResult. HandleGeofenceToggleButton is the one method here that keeps the
 * switch and the settings' LocationManagerMode in step. Handlers are attached and detached through
 * the AssignEvents and UnassignEvents overrides.
 */
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Content.Res;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Settings;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models.Results;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared.Models;
using MidaTo.Android.Managers;
using System.Linq;
using MidaTo.Android.Enums;
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using Com.Wootric.Androidsdk;

namespace MidaTo.Android
{
    public class TabletSettingsPage : BasePage
    {
        #region Variables

        RadioGroup fontSizeRadioGroup;

        FrameLayout registrationReminderView;

        MidaToToggleButtonView registrationReminderSwitchButton;

        MidaToButton saveButton;

        MidaToCrossToggleButton resetContentCrossToggleButton;

        MidaToToggleButtonView geofencingEnableSwitchButton;

        MidaToTextView geofencingEnableTitle;

        FrameLayout geofenceSwitchHost;

        TextView txtVersion;

        TextView txtVersionExtended;

        /// <summary>
        /// Set to Geofencing right after a location permission request and reset to None when the
        /// next permission result arrives, so only that result can turn the switch back on.
        /// </summary>
        PendingAction pendingAction;
        #endregion

        #region Properties

        /// <summary>
        /// Resolves to the shared ProfileViewModel singleton on each access, so this page edits the
        /// same Settings object that TabletProfilePage is told to refresh after a save.
        /// </summary>
        MidaTo.Shared.ViewModels.ProfileViewModel ViewModel
        {
            get { return ProfileViewModel.Instance; }
        }
        #endregion

        #region Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.page_setting, null);

            fontSizeRadioGroup = rootView.FindViewById<RadioGroup>(Resource.Id.fontSizeRadioGroup);

            registrationReminderSwitchButton = rootView.FindViewById<MidaToToggleButtonView>(Resource.Id.registrationReminderSwitchButton);

            resetContentCrossToggleButton = rootView.FindViewById<MidaToCrossToggleButton>(Resource.Id.resetContentCrossToggleButton);

            registrationReminderView = rootView.FindViewById<FrameLayout>(Resource.Id.registrationReminderContainer);

            geofencingEnableSwitchButton = rootView.FindViewById<MidaToToggleButtonView>(Resource.Id.geofencingEnableSwitchButton);

            geofencingEnableTitle = rootView.FindViewById<MidaToTextView>(Resource.Id.geofencingEnableTitle);

            geofenceSwitchHost = rootView.FindViewById<FrameLayout>(Resource.Id.geofenceSwitchHost);

            saveButton = rootView.FindViewById<MidaToButton>(Resource.Id.saveButton);

            txtVersion = rootView.FindViewById<TextView>(Resource.Id.txtVersion);

            txtVersionExtended = rootView.FindViewById<TextView>(Resource.Id.txtVersionExtended);

            // Initialize dereferences every field assigned above without null checks, so all
            // lookups must happen first.
            Initialize();

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Redraws the geofence switch so its drawn state matches IsChecked when the page comes
            // back to the foreground, for example after a permission dialog.
            geofencingEnableSwitchButton.Invalidate();

        }

        /// <summary>
        /// Every permission result in which all permissions were granted is treated as a reason to
        /// turn geofencing back on while a geofence request is pending, regardless of request code.
        /// The pending flag is cleared so a later unrelated result does not re-enable it.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            if (this.pendingAction == PendingAction.Geofencing)
            {
                if (grantResults.Length > 0 && grantResults.All(r => r == global::Android.Content.PM.Permission.Granted))
                {
                    this.HandleGeofenceToggleButton(true);
                }

                this.pendingAction = PendingAction.None;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected void Initialize()
        {
            var settings = ViewModel.Settings;
            ViewModel.CloneSettings();

            if (settings.Scale == FontScale.Normal)
            {
                fontSizeRadioGroup.Check(Resource.Id.fontSizeNormalRadioButton);
            }
            else
            {
                fontSizeRadioGroup.Check(Resource.Id.fontSizeLargeRadioButton);
            }

            // When the user's role value is 7, the whole reminder row is hidden, but the switch
            // state below is still set.
            if (Shared.Settings.Instance.UserObject.User.Role == 7)
            {
                registrationReminderView.Visibility = ViewStates.Gone;
            }
            // This value is overwritten by one of the two branches below in every case.
            registrationReminderSwitchButton.IsChecked = settings.IsRegistrationReminded;

            // When reminders are not allowed, the switch is disabled and shown off whatever
            // IsRegistrationReminded holds, but the stored value is not changed here.
            if (settings.AllowRegistrationReminder)
            {
                registrationReminderSwitchButton.Enabled = true;
                registrationReminderSwitchButton.IsChecked = settings.IsRegistrationReminded;
            }
            else
            {
                registrationReminderSwitchButton.Enabled = false;
                registrationReminderSwitchButton.IsChecked = false;
            }


            geofenceSwitchHost.Visibility = Shared.Settings.Instance.ShowGeofenceSwitch ? ViewStates.Visible : ViewStates.Gone;
            geofencingEnableTitle.Text = LocalizationManager.Translate("GeofenceReminder"); // set the translation text

            // The switch is on when the mode includes geofencing: GeofencingMode or All shows on,
            // while None or TrackingMode shows off. The mode is read from GeopositioningSettings,
            // not from the page's settings.
            geofencingEnableSwitchButton.IsChecked = GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.GeofencingMode || GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.All;
            geofencingEnableSwitchButton.Invalidate();

            // Set the version
            var context = Activity;
            // Flags of 0 request only basic package info, which is enough for VersionName.
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            txtVersion.Text = packageInfo.VersionName;
            txtVersionExtended.Text = MainApplication.GetAppVersionInfo();
        }

        /// <summary>
        /// If the switch is on but device location is off, CheckIfLocationEnabled has already
        /// turned the switch off. The dialog with request code 302 then decides what happens. If
        /// the user turns location on, the switch goes back on and the save runs. Otherwise nothing
        /// is saved.
        /// </summary>
        protected async void SaveButton_Click(object sender, System.EventArgs e)
        {
            if (!CheckIfLocationEnabled())
            {
                System.Action<bool> listener = (turnedOn) =>
                {
                    HandleGeofenceToggleButton(turnedOn);
                    if (turnedOn)
                    {
                        SaveChanges();
                    }
                };

                await LocationManager.Instance.RequestLocationDialog(302, listener);
                return;
            }

            SaveChanges();
        }

        /// <summary>
        /// Passes SaveSettings a delegate that immediately yields a BaseResult with status OK.
        /// </summary>
        private async void SaveChanges()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            await ViewModel.SaveSettings(() => System.Threading.Tasks.Task.FromResult(new BaseResult { StatusCode = System.Net.HttpStatusCode.OK }));

            // Refreshes the profile page only if one is currently set.
            TabletProfilePage.Current?.UpdateSettings();

            // Normal maps to Normal, and any other scale value maps to Large.
            if (ViewModel.Settings.Scale == FontScale.Normal)
            {
                FontScaleManager.OnFontScaleChanged(FontScaleType.Normal);
            }
            else
            {
                FontScaleManager.OnFontScaleChanged(FontScaleType.Large);
            }

            // Decides from the switch, not from the settings mode. Monitoring starts only when the
            // stored-geofence fetch returns a non-null OK response. A null or failed fetch leaves
            // monitoring untouched, yet the progress still ends and the saved alert is still
            // shown.
            if (this.geofencingEnableSwitchButton.IsChecked)
            {
                GeofencesResult response = await GeoDataManager.Instance.GetStoredGeofencesAsync();
                if (response != null)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        LocationManager.Instance.StartGeofenceMonitoring();
                        await LocationManager.Instance.RegisterFenceForMonitoring(response.Geofences);
                    }
                }
            }
            else
            {
                LocationManager.Instance.StopGeofenceMonitoring(true);
            }

            ProgressManager.End();

            AlertManager.Show("Information", LocalizationManager.Translate("SettingsSaved"), LocalizationManager.Translate("Ok"), null, false);
        }

        protected void RegistrationReminderSwitchButton_CheckedChanged(object sender, System.EventArgs e)
        {
            ViewModel.Settings.IsRegistrationReminded = registrationReminderSwitchButton.IsChecked;
        }

        /// <summary>
        /// Acts only when the switch turns on. Turning it off does nothing here, and SaveChanges
        /// stops monitoring based on the switch. Request code 301 tells this location prompt apart
        /// from the 302 prompt used by the save button.
        /// </summary>
        private async void GeofencingEnableSwitchButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.geofencingEnableSwitchButton.IsChecked)
            {
                if (!CheckIfLocationEnabled())
                {
                    System.Action<bool> listener = (turnedOn) =>
                    {
                        HandleGeofenceToggleButton(turnedOn);
                        if (turnedOn)
                        {
                            HandleLocationPermissions();
                        }
                    };

                    await LocationManager.Instance.RequestLocationDialog(301, listener);
                }
                else
                {
                    HandleLocationPermissions();
                }
            }
        }

        /// <summary>
        /// Any checked id other than the normal button maps to Large, including -1, which
        /// RadioGroup reports when the selection is cleared.
        /// </summary>
        protected void FontSizeRadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var settings = ViewModel.Settings;

            if (e.CheckedId == Resource.Id.fontSizeNormalRadioButton)
            {
                settings.Scale = FontScale.Normal;
            }
            else
            {
                settings.Scale = FontScale.Large;
            }
        }

        /// <summary>
        /// Below Android M no runtime request is made and the switch keeps its state. On M or
        /// higher, if either fine or background location is missing, the switch is turned off and a
        /// request is sent. For example, on an Android 9 device only AccessFineLocation is
        /// requested, while on Q or higher background location is added.
        /// </summary>
        void HandleLocationPermissions()
        {
            if (PermissionManager.Instance.MMOrHigher)
            {
                if (!PermissionManager.Instance.LocationAllowed || !PermissionManager.Instance.BackgroundLocationAllowed)
                {
                    // Turn off switch until we get permission
                    this.HandleGeofenceToggleButton(false);

                    var permissions = new List<string> { global::Android.Manifest.Permission.AccessFineLocation };
                    if (PermissionManager.Instance.QOrHigher)
                    {
                        permissions.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                    }
                    PermissionManager.Instance.RequestPermissions(Activity, permissions.ToArray(), PermissionManager.LocationRequest);
                    // The result comes back later through OnRequestPermissionsResult, which reads
                    // this flag.
                    this.pendingAction = PendingAction.Geofencing;
                }
            }
        }

        protected void ResetContentCrossToggleButton_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ViewModel.Settings.IsResetContent = e.IsChecked;
        }

        /// <summary>
        /// Any message from the view model reloads every control from the settings. The message and
        /// title are ignored.
        /// </summary>
        void ViewModel_MessageReceived(string message, string title)
        {
            Initialize();
            geofencingEnableSwitchButton.Invalidate();
        }

        /// <summary>
        /// Flips only the geofencing part of the mode and keeps tracking as it is. None turned on
        /// becomes GeofencingMode, TrackingMode turned on becomes All, GeofencingMode turned off
        /// becomes None, and All turned off becomes TrackingMode. Any other combination leaves the
        /// mode unchanged. The current mode is read from GeopositioningSettings, but the new one is
        /// written into the page's settings object.
        /// </summary>
        void HandleGeofenceToggleButton(bool turnOn)
        {
            this.geofencingEnableSwitchButton.IsChecked = turnOn;
            this.geofencingEnableSwitchButton.Invalidate();

            var settings = this.ViewModel.Settings;

            var currentMode = GeopositioningSettings.Instance.LocationManagerMode;
            switch (currentMode)
            {
                case LocationManagerState.None:
                    if (turnOn)
                    {
                        settings.LocationManagerMode = LocationManagerState.GeofencingMode;
                    }
                    break;

                case LocationManagerState.TrackingMode:
                    if (turnOn)
                    {
                        settings.LocationManagerMode = LocationManagerState.All;
                    }
                    break;

                case LocationManagerState.GeofencingMode:
                    if (!turnOn)
                    {
                        settings.LocationManagerMode = LocationManagerState.None;
                    }
                    break;

                case LocationManagerState.All:
                    if (!turnOn)
                    {
                        settings.LocationManagerMode = LocationManagerState.TrackingMode;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false only when the switch is on and the location service is disabled, and in
        /// that case it also turns the switch off. With the switch off it returns true whatever the
        /// location state is.
        /// </summary>
        bool CheckIfLocationEnabled()
        {
            bool ok = this.geofencingEnableSwitchButton.IsChecked && !LocationManager.Instance.IsEnabled;
            if (ok)
            {
                this.HandleGeofenceToggleButton(false);
            }

            return !ok;
        }

        protected override void AssignEvents()
        {
            fontSizeRadioGroup.CheckedChange += FontSizeRadioGroup_CheckedChange;

            registrationReminderSwitchButton.CheckedChanged += RegistrationReminderSwitchButton_CheckedChanged;

            geofencingEnableSwitchButton.CheckedChanged += GeofencingEnableSwitchButton_CheckedChanged; ;

            resetContentCrossToggleButton.CheckedChange += ResetContentCrossToggleButton_CheckedChanged;

            saveButton.Click += SaveButton_Click;

            // The view model is a singleton, so without the matching removal in UnassignEvents it
            // would keep holding and calling this page's handler.
            ViewModel.MessageReceived += ViewModel_MessageReceived;

        }

        protected override void UnassignEvents()
        {
            fontSizeRadioGroup.CheckedChange -= FontSizeRadioGroup_CheckedChange;

            registrationReminderSwitchButton.CheckedChanged -= RegistrationReminderSwitchButton_CheckedChanged;

            geofencingEnableSwitchButton.CheckedChanged -= GeofencingEnableSwitchButton_CheckedChanged ;

            resetContentCrossToggleButton.CheckedChange -= ResetContentCrossToggleButton_CheckedChanged;

            saveButton.Click -= SaveButton_Click;

            ViewModel.MessageReceived -= ViewModel_MessageReceived;

        }
        #endregion
    }
}
