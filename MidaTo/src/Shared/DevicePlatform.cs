namespace MidaTo.Shared
{
    /// <summary>
    /// The platform the app runs on: its name, and the entry point that must set the view models'
    /// static services.
    /// </summary>
    public class DevicePlatform
    {
        private static DevicePlatform android;

        private DevicePlatform(string platformName, string entryPointName)
        {
            PlatformName = platformName;
            EntryPointName = entryPointName;
        }

        /// <summary>
        /// Android, set up in MainApplication.OnCreate.
        /// </summary>
        public static DevicePlatform Android
        {
            get
            {
                if (android == null)
                {
                    android = new DevicePlatform("Android", "MainApplication.OnCreate()");
                }
                return android;
            }
        }

        /// <summary>
        /// The platform's name, e.g. "Android"; sent upper-cased in the road registry's User-Agent.
        /// </summary>
        public string PlatformName { get; }

        /// <summary>
        /// Where the platform assigns the view models' services, named in their errors.
        /// </summary>
        public string EntryPointName { get; }
    }
}
