/*
 * Holds the user-editable settings (font scale, registration reminder and geofencing reminder) as
 * a bindable object seeded from the shared Settings and GeopositioningSettings singletons. Init
 * builds a fresh instance from those stores and Reset reloads an existing one through its setters.
 * Clone takes a snapshot, and SettingsComparer reports which of three settings differ between two
 * instances as combined flags. Setting Scale or IsRegistrationReminded also writes through to
 * shared static state and refreshes the matching display string.
 */
using MidaTo.Shared.Enums;

namespace MidaTo.Shared.Models.Settings
{
    public class SettingsObject : BindableBase, System.ICloneable
    {
        private FontScale scale;
        private bool resetContent;
        private bool isRegistrationReminded;
        private bool allowReminder;
        private bool isGeofencingEnabled;
        private LocationManagerState locationManagerMode;

        /// <summary>
        /// Besides notifying for Scale, the setter raises a change for FontSizeDisplay, which is
        /// derived from scale. It then pushes the value to ColumnHelper.StaticInstance, so setting
        /// Scale in Init, Reset or Clone also changes that shared state.
        /// </summary>
        public FontScale Scale
        {
            get => scale;
            set
            {
                SetProperty(ref scale, value, nameof(Scale));
                OnPropertyChanged(nameof(FontSizeDisplay).ToString());
                Shared.ColumnHelper.StaticInstance.Scale = scale;
            }
        }

        public bool IsResetContent
        {
            get => this.resetContent;
            set =>
                SetProperty(ref resetContent, value, nameof(IsResetContent));
        }

        /// <summary>
        /// Raises a change for RegistrationReminderDisplay and stores the value in
        /// Settings.Instance.RegistrationReminded on every assignment, including when the value is
        /// unchanged.
        /// </summary>
        public bool IsRegistrationReminded
        {
            get => isRegistrationReminded;
            set
            {
                SetProperty(ref isRegistrationReminded, value, nameof(IsRegistrationReminded));
                OnPropertyChanged(nameof(RegistrationReminderDisplay).ToString());
                Shared.Settings.Instance.RegistrationReminded = value;
            }
        }

        public bool AllowRegistrationReminder
        {
            get => allowReminder;
            set => SetProperty(ref allowReminder, value, nameof(AllowRegistrationReminder));
        }

        public LocationManagerState LocationManagerMode
        {
            get => locationManagerMode;
            set => SetProperty(ref locationManagerMode, value, nameof(LocationManagerMode));
        }

        /// <summary>
        /// Backed by isGeofencingEnabled. Init and Reset set it to true exactly when the location
        /// mode is All or GeofencingMode.
        /// </summary>
        public bool IsGeofencingRemindered
        {
            get => isGeofencingEnabled;
            set => SetProperty(ref isGeofencingEnabled, value, nameof(IsGeofencingRemindered));
        }

        /// <summary>
        /// The registration reminder is allowed only when a user exists, has a WorkhourSuggestion
        /// and the company options define Workhours. For example, a user with WorkhourSuggestion
        /// set but Workhours null gives AllowRegistrationReminder false.
        /// </summary>
        public static SettingsObject Init()
        {
            bool allowReminder = false;

            UserObject.UserObject user = Shared.Settings.Instance.UserObject;
            if (user != null && user.WorkhourSuggestion != null && user.Company.Options.Workhours != null)
            {
                allowReminder = true;
            }

            var locationManager = GeopositioningSettings.Instance.LocationManagerMode;
            // Only the All and GeofencingMode location modes enable the geofencing reminder; any
            // other mode gives false.
            bool shouldRemindGeofence = locationManager == LocationManagerState.All || locationManager == LocationManagerState.GeofencingMode;

            SettingsObject _default = new SettingsObject()
            {
                Scale = (FontScale)Shared.Settings.Instance.FontScale,
                IsResetContent = false,
                IsRegistrationReminded = Shared.Settings.Instance.RegistrationReminded,
                AllowRegistrationReminder = allowReminder,

                LocationManagerMode = GeopositioningSettings.Instance.LocationManagerMode,
                IsGeofencingRemindered = shouldRemindGeofence
            };

            return _default;
        }

        /// <summary>
        /// Reloads every value from the same sources as Init, but through the property setters.
        /// Bound views therefore get change notifications, and Scale and the reminder flag are
        /// written back to their shared stores.
        /// </summary>
        public void Reset()
        {
            this.Scale = (FontScale)Shared.Settings.Instance.FontScale;
            this.IsResetContent = false;
            IsRegistrationReminded = Shared.Settings.Instance.RegistrationReminded;

            bool allowReminder = false;

            UserObject.UserObject user = Shared.Settings.Instance.UserObject;
            if (user != null && user.WorkhourSuggestion != null && user.Company.Options.Workhours != null)
            {
                allowReminder = true;
            }
            AllowRegistrationReminder = allowReminder;

            LocationManagerState locationMode = GeopositioningSettings.Instance.LocationManagerMode;
            bool shouldRemindGeofence = locationMode == LocationManagerState.All || locationMode == LocationManagerState.GeofencingMode;

            LocationManagerMode = GeopositioningSettings.Instance.LocationManagerMode;
            IsGeofencingRemindered = shouldRemindGeofence;
        }

        public object Clone()
        {
            if (this == null)
            {
                return null;
            }

            // The copy takes scale, resetContent, isRegistrationReminded, locationManagerMode and
            // the geofencing flag. AllowRegistrationReminder is not set, so it stays at its
            // default of false on the copy.
            return new SettingsObject()
            {
                Scale = scale,
                IsResetContent = resetContent,
                IsRegistrationReminded = isRegistrationReminded,
                LocationManagerMode = locationManagerMode,
                IsGeofencingRemindered = IsGeofencingRemindered
            };
        }

        /// <summary>
        /// Large gives the Large text followed by the lowercased FontSize text. Any other scale
        /// uses the MediumStandard text instead.
        /// </summary>
        public string FontSizeDisplay =>
            $"{(scale == FontScale.Large ? ViewModels.ViewModelBase.StringService.Large : ViewModels.ViewModelBase.StringService.MediumStandard)} {ViewModels.ViewModelBase.StringService.FontSize.ToLower()}";

        public string RegistrationReminderDisplay =>
            $"{ViewModels.ViewModelBase.StringService.RegistrationReminder} {(isRegistrationReminded ? ViewModels.ViewModelBase.StringService.On : ViewModels.ViewModelBase.StringService.Off)}";

        /// <summary>
        /// Returns SettingsDiffFlags value representing which settings have changed.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>SettingsDiffFlags.</returns>
        public SettingsDiffFlags SettingsComparer(SettingsObject other)
        {
            // Only scale, the registration reminder and the geofencing flag are compared, and each
            // difference adds its own flag. If only scale differs the result is ScaleState alone;
            // with no differences it stays None.
            SettingsDiffFlags flags = SettingsDiffFlags.None;
            if (scale != other.scale)
            {
                flags |= SettingsDiffFlags.ScaleState;
            }
            if (isRegistrationReminded != other.isRegistrationReminded)
            {
                flags |= SettingsDiffFlags.ReminderState;
            }
            if (isGeofencingEnabled != other.isGeofencingEnabled)
            {
                flags |= SettingsDiffFlags.GeofenceState;
            }

            return flags;
        }
    }
}
