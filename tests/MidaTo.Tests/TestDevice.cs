namespace MidaTo.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using MidaTo.Shared;
    using MidaTo.Shared.Localization;
    using MidaTo.Shared.Services;
    using MidaTo.Shared.ViewModels;

    /// <summary>
    /// What the app's start-up gives the shared code before any rule runs: a data folder for the
    /// preferences and databases, the application context, the texts, the device details, the
    /// culture (en-GB) and the SQLite database. Tests that use it belong to the "Device"
    /// collection, since all of it is static. The data folder is removed when the test run ends.
    /// </summary>
    internal static class TestDevice
    {
        private static readonly object Gate = new object();
        private static string folder;

        /// <summary>
        /// The data folder of this test run, made once.
        /// </summary>
        public static string Folder
        {
            get
            {
                Prepare();
                return folder;
            }
        }

        /// <summary>
        /// Sets the data folder, the application context, the string service, the system info, the
        /// culture and the database once.
        /// </summary>
        public static void Prepare()
        {
            lock (Gate)
            {
                if (folder != null)
                {
                    return;
                }
                folder = Path.Combine(Path.GetTempPath(), "midato-tests-" + Guid.NewGuid().ToString("N"));
                global::Android.App.ApplicationHost.DataDirectory = folder;
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteFolder();
                if (global::Android.App.Application.Context == null)
                {
                    new global::Android.App.Application();
                }
                ViewModelBase.SystemInfo = new TestSystemInfo();
                ViewModelBase.StringService = new KeyStringService();
                Settings.Instance.SetApplicationCulture("en-GB");
                ViewModelBase.DBService = new MidaTo.Android.DBService();
            }
        }

        private static void DeleteFolder()
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Each text is its own key with the first letter in upper case (noInternet is
        /// "NoInternet"), as the app's string service gives a key that has no resource.
        /// </summary>
        private sealed class KeyStringService : StringServiceBase
        {
            public override void Init()
            {
                foreach (FieldInfo field in typeof(StringServiceBase).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (field.FieldType == typeof(string))
                    {
                        field.SetValue(this, char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1));
                    }
                }
            }
        }

        /// <summary>
        /// A device with a known app version.
        /// </summary>
        private sealed class TestSystemInfo : SystemInfoBase
        {
            protected override void Init()
            {
                ApplicationVersion = "1.0";
                SystemVersion = "14";
                DeviceModel = "test";
            }
        }
    }
}
