// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.PM: PackageManager, PackageInfo,
// ApplicationInfo, Signature, Permission and the manifest enums that the app's attributes name
// (ConfigChanges, ScreenOrientation, LaunchMode, ForegroundService). The device knows one package: the app.
using System;
using System.Reflection;

namespace Android.Content.PM
{
    /// <summary>
    /// Whether a permission is granted.
    /// </summary>
    public enum Permission
    {
        /// <summary>Granted.</summary>
        Granted = 0,
        /// <summary>Denied.</summary>
        Denied = -1,
    }

    /// <summary>
    /// What GetPackageInfo fills in.
    /// </summary>
    [Flags]
    public enum PackageInfoFlags
    {
        /// <summary>The activities.</summary>
        Activities = 1,
        /// <summary>The receivers.</summary>
        Receivers = 2,
        /// <summary>The services.</summary>
        Services = 4,
        /// <summary>The signatures.</summary>
        Signatures = 64,
        /// <summary>The meta-data.</summary>
        MetaData = 128,
        /// <summary>The permissions.</summary>
        Permissions = 4096,
    }

    /// <summary>
    /// The configuration changes an activity handles itself.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        /// <summary>Mobile country code.</summary>
        Mcc = 1,
        /// <summary>Mobile network code.</summary>
        Mnc = 2,
        /// <summary>Locale.</summary>
        Locale = 4,
        /// <summary>Touchscreen.</summary>
        Touchscreen = 8,
        /// <summary>Keyboard.</summary>
        Keyboard = 16,
        /// <summary>Keyboard hidden.</summary>
        KeyboardHidden = 32,
        /// <summary>Navigation.</summary>
        Navigation = 64,
        /// <summary>Orientation.</summary>
        Orientation = 128,
        /// <summary>Screen layout.</summary>
        ScreenLayout = 256,
        /// <summary>UI mode.</summary>
        UiMode = 512,
        /// <summary>Screen size.</summary>
        ScreenSize = 1024,
        /// <summary>Smallest screen size.</summary>
        SmallestScreenSize = 2048,
        /// <summary>Density.</summary>
        Density = 4096,
        /// <summary>Layout direction.</summary>
        LayoutDirection = 8192,
        /// <summary>Font scale.</summary>
        FontScale = 1073741824,
    }

    /// <summary>
    /// The orientation an activity asks for.
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>Not specified.</summary>
        Unspecified = -1,
        /// <summary>Landscape.</summary>
        Landscape = 0,
        /// <summary>Portrait.</summary>
        Portrait = 1,
        /// <summary>As the user prefers.</summary>
        User = 2,
        /// <summary>As the activity below.</summary>
        Behind = 3,
        /// <summary>By the sensor.</summary>
        Sensor = 4,
        /// <summary>Ignore the sensor.</summary>
        Nosensor = 5,
        /// <summary>Landscape either way.</summary>
        SensorLandscape = 6,
        /// <summary>Portrait either way.</summary>
        SensorPortrait = 7,
        /// <summary>Landscape upside down.</summary>
        ReverseLandscape = 8,
        /// <summary>Portrait upside down.</summary>
        ReversePortrait = 9,
        /// <summary>Any of the four.</summary>
        FullSensor = 10,
        /// <summary>Locked to the current one.</summary>
        Locked = 14,
    }

    /// <summary>
    /// How an activity is launched.
    /// </summary>
    public enum LaunchMode
    {
        /// <summary>A new instance every time.</summary>
        Multiple = 0,
        /// <summary>Reuse the instance at the top.</summary>
        SingleTop = 1,
        /// <summary>One instance in its task.</summary>
        SingleTask = 2,
        /// <summary>One instance alone in its task.</summary>
        SingleInstance = 3,
    }

    /// <summary>
    /// The kinds of foreground services.
    /// </summary>
    [Flags]
    public enum ForegroundService
    {
        /// <summary>No type.</summary>
        TypeNone = 0,
        /// <summary>Data sync.</summary>
        TypeDataSync = 1,
        /// <summary>Media playback.</summary>
        TypeMediaPlayback = 2,
        /// <summary>Location.</summary>
        TypeLocation = 8,
        /// <summary>Location (the name the app's attribute uses).</summary>
        Location = 8,
    }

    /// <summary>
    /// A signature of a package.
    /// </summary>
    public partial class Signature : Java.Lang.Object
    {
        private readonly byte[] bytes;

        /// <summary>Creates a signature from its bytes.</summary>
        public Signature(byte[] signature)
        {
            bytes = signature ?? new byte[0];
        }

        /// <summary>The bytes.</summary>
        public byte[] ToByteArray()
        {
            return (byte[])bytes.Clone();
        }

    }

    /// <summary>
    /// Information about the installed application.
    /// </summary>
    public partial class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>The application of the device.</summary>
        internal static ApplicationInfo Current => new ApplicationInfo
        {
            PackageName = Android.App.ApplicationHost.PackageName,
            DataDir = Android.App.ApplicationHost.DataDirectory,
        };

        /// <summary>Creates the information.</summary>
        public ApplicationInfo()
        {
        }

        /// <summary>The user id of the app.</summary>
        public int Uid { get; set; } = 10000;

        /// <summary>The package name.</summary>
        public string PackageName { get; set; }

        /// <summary>The data folder.</summary>
        public string DataDir { get; set; }

        /// <summary>The application class name.</summary>
        public string ClassName => Android.App.ApplicationHost.Application?.GetType().FullName;
    }

    /// <summary>
    /// Information about an installed package.
    /// </summary>
    public partial class PackageInfo : Java.Lang.Object
    {
        /// <summary>Creates the information.</summary>
        public PackageInfo()
        {
        }

        /// <summary>The package name.</summary>
        public string PackageName { get; set; }

        /// <summary>The version name.</summary>
        public string VersionName { get; set; }

        /// <summary>The version code.</summary>
        public int VersionCode { get; set; }

        /// <summary>The signatures (one, of the package name).</summary>
        public System.Collections.Generic.IList<Signature> Signatures { get; set; }

        /// <summary>The application.</summary>
        public ApplicationInfo ApplicationInfo { get; set; }

    }

    /// <summary>
    /// Information about the packages of the device (the app only).
    /// </summary>
    public abstract partial class PackageManager : Java.Lang.Object
    {
        /// <summary>The device has telephony.</summary>
        public const string FeatureTelephony = "android.hardware.telephony";

        internal static PackageManager Instance { get; } = new DevicePackageManager();

        /// <summary>Creates a package manager.</summary>
        protected PackageManager()
        {
        }

        /// <summary>
        /// Information about a package; the app's version is the informational or file version of its
        /// assembly.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.ApplicationHost.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            Assembly app = Android.App.ApplicationHost.AppAssembly ?? Assembly.GetEntryAssembly();
            Version version = app?.GetName().Version ?? new Version(1, 0);
            string name = app?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? version.ToString(3);
            int plus = name.IndexOf('+');
            if (plus >= 0)
            {
                name = name.Substring(0, plus);
            }
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = name,
                VersionCode = version.Major * 10000 + version.Minor * 100 + Math.Max(0, version.Build),
                Signatures = new[] { new Signature(System.Text.Encoding.UTF8.GetBytes(packageName)) },
                ApplicationInfo = ApplicationInfo.Current,
            };
        }

        /// <summary>Whether the device has a feature (a phone: it has camera, GPS and telephony).</summary>
        public virtual bool HasSystemFeature(string name)
        {
            return true;
        }

        /// <summary>
        /// A package was not found.
        /// </summary>
        public partial class NameNotFoundException : Java.Lang.Exception
        {
            /// <summary>Creates the exception.</summary>
            public NameNotFoundException()
            {
            }

            /// <summary>Creates the exception with a message.</summary>
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }

        private sealed class DevicePackageManager : PackageManager
        {
        }
    }
}
