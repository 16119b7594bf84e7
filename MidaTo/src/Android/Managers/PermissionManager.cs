#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MidaTo.Android.Pages;
using global::Android.OS;
using global::Android.App;
using global::Android.Runtime;
using global::Android.Views;
using MidaTo.Android.Pages.Popups;
using global::Android.Provider;
using global::Android.Net;
using MidaTo.Shared;

#endregion

namespace MidaTo.Android.Managers
{
    /// <summary>
    /// Permission Manager Class. This class is used to Handle all permissions such as <see cref="PERMISSION_CAMERA"/>,<see cref="PERMISSION_READSD"/>, <see cref="PERMISSION_COARSELOCATION"/>
    /// <example>
    /// <code>
    /// bool result=PermissionManager.Instance.RequestPermissionAsync(context,PERMISSION_CAMERA,0);
    /// </code>
    /// </example>
    /// </summary>
    public partial class PermissionManager
    {
        /// <summary>
        /// Lock object for the double-checked creation of the single instance below.
        /// </summary>
        private static readonly object syncRoot = new object();

        private static PermissionManager instance;

        /// <summary>
        /// Gets an instance of <see cref="PermissionManager"/>.
        /// </summary>
        public static PermissionManager Instance
        {
            // Double-checked locking: the outer null test skips the lock once the instance exists,
            // and the inner test stops two threads that both passed the outer test from each
            // creating an instance.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new PermissionManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Callbacks keyed by request code, so a later request with the same code replaces the
        /// earlier callback instead of adding a second one.
        /// </summary>
        Dictionary<int, Action<bool>> pendingPermissionsActions = null;

        #region construtors

        private PermissionManager()
        {
            // Cache of the last answer seen for each permission, refreshed on every
            // IsPermissionAllowed call.
            _permissions = new Dictionary<string, bool>();
        }
        #endregion

        #region Constants

        /// <summary>
        /// Constant for checking about Camera Permission.
        /// </summary>
        public const string PERMISSION_CAMERA = "android.permission.CAMERA";

        /// <summary>
        /// Constant for checking about READ_EXTERNAL_STORAGE Android Permission
        /// </summary>
        public const string PERMISSION_READSD = "android.permission.READ_EXTERNAL_STORAGE";

        /// <summary>
        /// Constant for checking about WRITE_EXTERNAL_STORAGE Android Permission
        /// </summary>
        public const string PERMISSION_WRITESD = "android.permission.WRITE_EXTERNAL_STORAGE";

        /// <summary>
        /// Constant for checking about FineLocation Permission
        /// </summary>
        public const string PERMISSION_FINELOCATION = "android.permission.ACCESS_FINE_LOCATION";

        /// <summary>
        /// Constant for ACCESS_COARSE_LOCATION Permission.WifiCellTower.Cellular Triangulation.
        /// </summary>
        public const string PERMISSION_COARSELOCATION = "android.permission.ACCESS_COARSE_LOCATION";

        /// <summary>
        /// Constant for Background location permission.
        /// </summary>
        public const string PERMISSION_BACKGROUNDLOCATION = "android.permission.ACCESS_BACKGROUND_LOCATION";


        /// <summary>
        /// Constant for ACCESS_MEDIA_LOCATION Permission.GPS.
        /// </summary>
        public const string MEDIA_LOCATION = "android.permission.ACCESS_MEDIA_LOCATION";

        public const string GPS_RATIONALE = "PERMISSION_GPS_RATIONALE";

        public const string STORAGER_RATIONALE = "PERMISSION_STORAGER_RATIONALE";

        public const string CAMERA_RATIONALE = "PERMISSION_CAMERA_RATIONALE";

        public const string BACKGROUNDLOCATION_RATIONALE = "PERMISSION_BACKGROUNDLOCATION_RATIONALE";

        public const string SETTINGS_INVOKE_MESSAGE = "PERMISSION_SETTINGS_INVOKE_MESSAGE";

        public const string PERMISSIONS_RATIONALE = "PERMISSIONS_RATIONALE";

        /// <summary>
        /// Int Constant for Request Code in Request Storage Permission
        /// </summary>
        public const int ExternalStorageRequest = 3;

        /// <summary>
        /// Int Constant for Request Code in Request Camera Permission.
        /// </summary>
        public const int CameraRequest = 2;

        /// <summary>
        /// Int Constant for Request Code in Request Location Permissions.
        /// </summary>
        public const int LocationRequest = 1;

        #endregion

        private Dictionary<string, bool> _permissions;


        /// <summary>
        /// Gets boolen for checking if device version is Android 6.0 marshmallow or higher.
        /// </summary>
        public bool MMOrHigher
        {
            // API level 23 is the first level where dangerous permissions are granted at runtime
            // instead of at install time.
            get {   return Build.VERSION.SdkInt >= BuildVersionCodes.M; }
        }

        public bool QOrHigher
        {
            // API level 29 is where background location became its own permission and where the
            // storage rules change as used below.
            get { return Build.VERSION.SdkInt >= BuildVersionCodes.Q; }
        }

        /// <summary>
        /// Sets if Permission is available.
        /// </summary>
        /// <param name="permission">The <see cref="string"/> permission</param>
        /// <returns>The flag</returns>
        /// <example>
        /// <code>
        /// <![CDATA[
        ///string p1 = PermissionManager.PERMISSION_CAMERA;
        ///							string[] pArray =
        ///							{
        ///								PermissionManager.PERMISSION_WRITESD,
        ///								PermissionManager.PERMISSION_COARSELOCATION,
        ///							};
        ///PermissionManager.Instance.IsPermissionAllowed(pArray)
        /// ]]>
        ///</code>
        ///</example>
        public bool IsPermissionAllowed(String permission)
        {
            bool ret = true;

            // Always asks the system; the cache is written here but never read, so the result
            // never comes from it.
            ret = ContextCompat.CheckSelfPermission(global::Android.App.Application.Context, permission) == Permission.Granted;

            // Adds a missing key or overwrites an existing one, so each permission keeps one entry
            // holding the latest result.
            if(!_permissions.ContainsKey(permission))
            {
                _permissions.Add(permission, ret);
            }
            else
            {
                _permissions[permission] = ret;
            }

            return ret;
        }

        /// <summary>
        /// Sets if Permission is available.
        /// </summary>
        /// <param name="permissions">An  Array of string  of permissions.</param>
        /// <returns>The flag</returns>
        /// <example>
        /// <code>
        /// <![CDATA[
        ///string p1 = PermissionManager.PERMISSION_CAMERA;
        ///						string[] pArray =
        ///						{
        ///							PermissionManager.PERMISSION_WRITESD,
        ///							PermissionManager.PERMISSION_COARSELOCATION,
        ///						};
        ///PermissionManager.Instance.IsPermissionAllowed(pArray)
        ///]]>
        ///</code>
        ///</example>
        public bool IsPermissionAllowed(string[] permissions)
        {
            bool ret = true;

            // A null or empty list counts as allowed, because there is nothing left to refuse.
            if (permissions == null || permissions.Length == 0)
            {
                return ret;
            }
            else
            {
                string permission = string.Empty;

                for (int i = 0; i < permissions.Length; i++)
                {
                    permission = permissions[i];
                   
                    // Every permission is still checked after one fails, so each of them gets its
                    // cache entry refreshed.
                    var currentPermissionAllowed = IsPermissionAllowed(permission);

                    // The result is true only if every permission is granted.
                    ret &= currentPermissionAllowed;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets if <see cref="PERMISSION_CAMERA"/> is available.
        /// </summary>
        public bool CameraAllowed
        {
            get
            {
                return IsPermissionAllowed(PermissionManager.PERMISSION_CAMERA);
            }
        }

        /// <summary>
        /// Gets if <see cref="PERMISSION_COARSELOCATION"/> and <see cref="PERMISSION_FINELOCATION"/>  are available.
        /// </summary>
        public bool LocationAllowed
        {
            get
            {
                // Both coarse and fine location must be granted for this to be true.
                string[] permissions = { PERMISSION_COARSELOCATION, PERMISSION_FINELOCATION};
                return IsPermissionAllowed(permissions);
            }
        }

        /// <summary>
        /// Gets if <see cref="PERMISSION_BACKGROUNDLOCATION"/>.
        /// </summary>
        public bool BackgroundLocationAllowed
        {
            get
            {
                string[] permission = { PERMISSION_BACKGROUNDLOCATION };
                
                // Below API 29 there is no separate background permission, so this counts as
                // allowed there.
                return !QOrHigher || (QOrHigher && IsPermissionAllowed(permission));
            }
        }

        

        /// <summary>
        /// Gets if <see cref="PERMISSION_READSD"/> and <see cref="PERMISSION_WRITESD"/> or <see cref="MEDIA_LOCATION"/> are available.
        /// </summary>
        public bool ExternalStorageAllowed
        {
            get
            {
                // On API 29 and up, media location takes the place of write storage in the pair
                // that must be granted.
                string[] permissions = { PERMISSION_READSD, QOrHigher ? MEDIA_LOCATION : PERMISSION_WRITESD};
                return IsPermissionAllowed(permissions);
            }
        }

        private TwoButtonsPopup permissionsPopup;

        /// <summary>
        /// Method for Request Permission.
        /// </summary>
        /// <param name="context">The <see cref="Context"/> </param>.
        /// <param name="permission"> The <see cref="string"/> permission to request.</param>
        /// <param name="permissionRequestId">
        /// The <see cref="int"/> id of the permission request.Use<see cref="PermissionManager.CameraRequest"/>.
        /// or<see cref="PermissionManager.MMOrHigher"/> to be compatible with different android versions.
        /// </param>
        /// <returns>is it allowed or not<see cref="bool"/></returns>
        public async Task<bool> RequestPermissionAsync(Context context, String permission, int permissionRequestId)
        {
            // Completes with the user's answer, which the activity's permission result callback
            // hands on through OnRequestPermissionsResult.
            var result = new TaskCompletionSource<bool>();
            // The context must be an Activity; if it is not, the cast gives null and is passed on
            // as is.
            RequestPermissions(context, new string[] { permission }, permissionRequestId, result.SetResult);
            return await result.Task;
        }


        public void RequestPermissions(Context context, string[] permissions, int permissionRequestId)
        {
            var activity = context as Activity;

            // A request that includes background location first shows a disclosure dialog. The
            // system request is sent only from its accept action, and dismissing it sends nothing.
            if (permissions.Contains(PERMISSION_BACKGROUNDLOCATION))
            {
                var permissionDisclosure = new MidaTo.Android.Pages.Dialogs.PermissionDisclosureDialog(activity);
                permissionDisclosure.OutsideClickable = false;
                permissionDisclosure.ShowDialogEx(null, -1, () => ActivityCompat.RequestPermissions(activity,permissions, permissionRequestId), () => { });
            }
            else
            {
                ActivityCompat.RequestPermissions(activity, permissions, permissionRequestId);
            }
        }

        /// <summary>
        /// Stores the callback under the request code before asking. OnRequestPermissionsResult
        /// later runs it with the combined result.
        /// </summary>
        public void RequestPermissions(Context context, string[] permissions, int permissionRequestId, Action<bool> pendingPermissionsAction)
        {
            if (pendingPermissionsActions == null)
                pendingPermissionsActions = new Dictionary<int, Action<bool>>();

            if (pendingPermissionsActions.ContainsKey(permissionRequestId))
            {
                pendingPermissionsActions[permissionRequestId] = pendingPermissionsAction;
            }
            else
            {
                pendingPermissionsActions.Add(permissionRequestId, pendingPermissionsAction);
            }

            ActivityCompat.RequestPermissions(context as Activity, permissions, permissionRequestId);
        }


        public void ShowPermissionsRequestPopup(string message, bool centerContent = true)
        {
            permissionsPopup = new TwoButtonsPopup(BaseManager.CurrentActivity, LocalizationManager.Translate("Cancel"), LocalizationManager.Translate("Settings"), null, () => {

                // A "package:" URI opens the system settings page for this app, where the user can
                // grant permissions that were refused before.
                var uri = global::Android.Net.Uri.Parse("package:" + global::Android.App.Application.Context.PackageName);
                var intent = new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings, uri);
                BaseManager.CurrentActivity.StartActivity(intent);
            });

            permissionsPopup.SetTitleTextWithHtml(message);
            permissionsPopup.SetSvgRawIcon(Resource.Raw.ic_location);

            if (!centerContent)
            {
                permissionsPopup.SetTitleGravity(GravityFlags.Left);
            }

            permissionsPopup.Show(false);
        }

        /// <summary>
        /// Must be forwarded from the activity's own permission result callback; otherwise
        /// callbacks stored by RequestPermissions never run.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnumAttribute] Permission[] grantResults)
        {
            if (pendingPermissionsActions == null)
                pendingPermissionsActions = new Dictionary<int, Action<bool>>();

            if (pendingPermissionsActions != null && pendingPermissionsActions.ContainsKey(requestCode))
            {
                // True only if every result is granted. An empty grantResults array counts as
                // false, because the request was interrupted and nothing was granted.
                pendingPermissionsActions[requestCode]?.Invoke(grantResults != null && grantResults.Length > 0 && grantResults.All(t => t == Permission.Granted));
                // Removed after running, so each stored callback fires at most once per request.
                pendingPermissionsActions.Remove(requestCode);
            }
        }

    }
}
