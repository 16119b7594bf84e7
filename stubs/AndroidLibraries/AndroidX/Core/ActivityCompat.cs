// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.app.ActivityCompat.
// Permission requests go to the activity, whose answer comes from the device through
// OnRequestPermissionsResult.
using Android.App;
using Android.Runtime;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Activity helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/app/ActivityCompat", DoNotGenerateAcw = true)]
    public partial class ActivityCompat : Java.Lang.Object
    {
        /// <summary>
        /// Asks for <paramref name="permissions"/>; the answer arrives in the activity's
        /// OnRequestPermissionsResult with <paramref name="requestCode"/>.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }

        /// <summary>
        /// Whether the app should explain why it needs <paramref name="permission"/>.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return activity.ShouldShowRequestPermissionRationale(permission);
        }
    }

    /// <summary>
    /// Notification helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/app/NotificationManagerCompat", DoNotGenerateAcw = true)]
    public partial class NotificationManagerCompat : Java.Lang.Object
    {
        private NotificationManagerCompat()
        {
        }

        /// <summary>
        /// The helper for <paramref name="context"/>.
        /// </summary>
        public static NotificationManagerCompat From(Android.Content.Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Whether the user lets the app show notifications; this device does.
        /// </summary>
        public bool AreNotificationsEnabled()
        {
            return true;
        }
    }
}
