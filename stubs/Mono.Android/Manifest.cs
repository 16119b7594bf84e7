// Stand-in for the Android platform (Xamarin.Android binding): android.Manifest (permission names)
// and android.R (Android.Resource: the framework's resource ids the code names).
using System;

namespace Android
{
    /// <summary>
    /// <c>android.Manifest</c>.
    /// </summary>
    public sealed partial class Manifest
    {
        /// <summary>
        /// <c>android.Manifest.permission</c>.
        /// </summary>
        public sealed partial class Permission
        {
            /// <summary>Location in the background.</summary>
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";

            /// <summary>Precise location.</summary>
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";

            /// <summary>Locations in the media collection.</summary>
            public const string AccessMediaLocation = "android.permission.ACCESS_MEDIA_LOCATION";

            /// <summary>Binding a job service.</summary>
            public const string BindJobService = "android.permission.BIND_JOB_SERVICE";

            /// <summary>The camera.</summary>
            public const string Camera = "android.permission.CAMERA";

            /// <summary>Reading shared storage.</summary>
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";

            /// <summary>Writing shared storage.</summary>
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>
    /// <c>android.R</c>: the framework's resources.
    /// </summary>
    public sealed partial class Resource
    {
        /// <summary>
        /// <c>android.R.id</c>.
        /// </summary>
        public sealed partial class Id
        {
            /// <summary>The content view of an activity's window.</summary>
            public const int Content = 16908290;
        }

        /// <summary>
        /// <c>android.R.style</c>.
        /// </summary>
        public sealed partial class Style
        {
            /// <summary>The translucent theme.</summary>
            public const int ThemeTranslucent = 16973840;
        }
    }
}
