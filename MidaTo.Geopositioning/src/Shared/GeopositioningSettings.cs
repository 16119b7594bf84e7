/*
 * Keeps configuration in the Android shared preferences file "AppConfig": the server URL, two
 * tokens, a JSON copy of geofences waiting to be stored, a flag marking that copy as new, and the
 * location manager mode. String properties cache the first non-empty value they read and write
 * through to preferences when set. The bool and enum properties read preferences on every access.
 * The typed GetValue and SetValue overloads wrap the preferences API, and each SetValue opens a
 * new editor and commits at once.
 */
using System;
using global::Android.App;
using global::Android.Content;
using MidaTo.Shared.Enums;

namespace MidaTo.Shared
{
    public class GeopositioningSettings
    {
        /// <summary>
        /// Created during type initialization, so Application.Context must already be available the
        /// first time the class is touched.
        /// </summary>
        private static GeopositioningSettings instance = new GeopositioningSettings();
        private static object syncRoot = new object();
        private ISharedPreferencesEditor editor;
        private ISharedPreferences preferences;

        private string mainUrl;
        private string token;
        private string temporaryStoredGeofences;
        private string integrationToken;

        public static GeopositioningSettings Instance
        {
            get
            {
                // The lock only covers handing out the reference; property reads and writes take
                // no lock.
                lock (syncRoot)
                {
                    return instance;
                }
            }
        }

        private GeopositioningSettings()
        {
            this.preferences = new ContextWrapper(Application.Context).GetSharedPreferences("AppConfig", FileCreationMode.Private);
            this.editor = preferences.Edit();
            // Commits an editor with no changes; each SetValue replaces this editor with a new
            // one.
            this.editor.Commit();
        }

        public string MainUrl
        {
            get
            {
                // The cache only reloads while it is empty, so a change made to the preference
                // directly through SetValue after a non-empty read is not seen here. After MainUrl
                // = "", the next get reads preferences again.
                if (string.IsNullOrEmpty(mainUrl))
                {
                    mainUrl = this.GetValue("BaseUrl", string.Empty);
                }
                return mainUrl;
            }

            set
            {
                mainUrl = value;
                SetValue("BaseUrl", mainUrl);
            }
        }

        public string Token
        {
            get
            {
                if (string.IsNullOrEmpty(token))
                {
                    token = this.GetValue("Token", string.Empty);
                }
                return token;
            }
            set
            {
                token = value;

                SetValue("Token", token);
            }
        }

        public string TemporaryStoredGeofences
        {
            get
            {
                if (string.IsNullOrEmpty(temporaryStoredGeofences))
                {
                    temporaryStoredGeofences = this.GetValue("TemporaryStoredGeofences", string.Empty);
                }
                return temporaryStoredGeofences;
            }

            set
            {
                temporaryStoredGeofences = value;
                SetValue("TemporaryStoredGeofences", temporaryStoredGeofences);
            }
        }

        public bool IsUpdatedGeofences
        {
            get
            {
                return this.GetValue("IsUpdatedGeofences", false);
            }

            set
            {
                SetValue("IsUpdatedGeofences", value);
            }
        }

        public string IntegrationToken
        {
            get
            {
                if (string.IsNullOrEmpty(integrationToken))
                {
                    integrationToken = this.GetValue("IntegrationToken", string.Empty);
                }
                return integrationToken;
            }

            set
            {
                integrationToken = value;
                SetValue("IntegrationToken", integrationToken);
            }
        }

        public LocationManagerState LocationManagerMode
        {
            get
            {
                // A missing key reads as -1, which casts to LocationManagerState.None.
                return (LocationManagerState)this.GetValue("locationManagerMode", Convert.ToInt32(LocationManagerState.None));
            }

            set
            {
                SetValue("locationManagerMode", Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// An empty stored string and a missing key give the same result. For example, with ""
        /// stored and defVal "x", the method returns "x".
        /// </summary>
        public string GetValue(string key, string defVal = "")
        {
            string retValue = defVal;

            retValue = preferences.GetString(key, defVal);

            if (string.IsNullOrEmpty(retValue))
            {
                retValue = defVal;
            }

            return retValue;
        }

        public bool GetValue(string key, bool defVal = false)
        {
            return preferences.GetBoolean(key, defVal);
        }

        public int GetValue(string key, int defVal = -1)
        {
            return preferences.GetInt(key, defVal);
        }

        /// <summary>
        /// Returns true when the key already existed before this write, and false when the write
        /// creates it. The value is written with PutString and committed with Commit. The int and
        /// bool overloads below follow the same pattern.
        /// </summary>
        public bool SetValue(string key, string stringValue)
        {
            bool isUpdate = false;
            this.editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                isUpdate = true;
            }
            this.editor.PutString(key, stringValue);
            this.editor.Commit();

            return isUpdate;
        }

        public bool SetValue(string key, int intValue)
        {
            bool isUpdate = false;
            this.editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                isUpdate = true;
            }

            this.editor.PutInt(key, intValue);
            this.editor.Commit();

            return isUpdate;
        }

        public bool SetValue(string key, bool boolValue)
        {
            bool isUpdate = false;
            this.editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                isUpdate = true;
            }

            this.editor.PutBoolean(key, boolValue);
            this.editor.Commit();

            return isUpdate;
        }
    }
}
