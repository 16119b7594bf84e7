// Stand-in for Google Play Services Base (Xamarin.GooglePlayServices.Base binding): the types of
// com.google.android.gms.common and com.google.android.gms.common.api that the app uses. The Play
// services are taken as present: a client connects, on the UI thread, as soon as it is asked to. A status
// that needs resolving opens Play services' location dialog for a result.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common
{
    /// <summary>
    /// The outcome of a failed connection to the Play services.
    /// </summary>
    [Register("com/google/android/gms/common/ConnectionResult", DoNotGenerateAcw = true)]
    public sealed partial class ConnectionResult : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Common.Apis
{
    /// <summary>
    /// An API of the Play services that a client can use.
    /// </summary>
    [Register("com/google/android/gms/common/api/Api", DoNotGenerateAcw = true)]
    public sealed partial class Api : Java.Lang.Object
    {
        internal Api()
        {
        }
    }

    /// <summary>
    /// Status codes shared by the Play services APIs.
    /// </summary>
    [Register("com/google/android/gms/common/api/CommonStatusCodes", DoNotGenerateAcw = true)]
    public partial class CommonStatusCodes : Java.Lang.Object
    {
        /// <summary>The call succeeded.</summary>
        public const int Success = 0;

        /// <summary>The call needs the user to resolve something first.</summary>
        public const int ResolutionRequired = 6;
    }

    /// <summary>
    /// The status of a Play services call (com.google.android.gms.common.api.Status).
    /// </summary>
    [Register("com/google/android/gms/common/api/Status", DoNotGenerateAcw = true)]
    public sealed partial class Statuses : Java.Lang.Object
    {
        /// <summary>
        /// Creates a status with <paramref name="statusCode"/>.
        /// </summary>
        public Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        /// <summary>
        /// The status code; CommonStatusCodes.Success on success.
        /// </summary>
        public int StatusCode { get; private set; }

        /// <summary>
        /// Whether the call succeeded.
        /// </summary>
        public bool IsSuccess
        {
            get { return StatusCode <= CommonStatusCodes.Success; }
        }

        /// <summary>
        /// The status itself, as the result of a call.
        /// </summary>
        public Statuses Status
        {
            get { return this; }
        }

        /// <summary>
        /// Shows the dialog that resolves the status (Play services' dialog that asks to turn location on); its
        /// answer comes back to the activity's OnActivityResult with <paramref name="requestCode"/>. A successful
        /// status needs none.
        /// </summary>
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
            if (StatusCode == CommonStatusCodes.ResolutionRequired)
            {
                activity.StartActivityForResult(new Intent(activity, typeof(LocationSettingsResolutionActivity)), requestCode);
            }
        }
    }

    /// <summary>
    /// Play services' dialog that asks to turn the device's location on: OK turns it on (the system then sends
    /// PROVIDERS_CHANGED) and answers Ok, No thanks answers Canceled.
    /// </summary>
    internal sealed class LocationSettingsResolutionActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            new AlertDialog.Builder(this)
                .SetMessage("For a better experience, turn on device location, which uses Google's location service.")
                .SetPositiveButton("OK", (sender, e) =>
                {
                    Android.Locations.LocationManager.SetLocationEnabled(true);
                    Answer(Result.Ok);
                })
                .SetNegativeButton("No thanks", (sender, e) => Answer(Result.Canceled))
                .SetCancelable(false)
                .Show();
        }

        private void Answer(Result result)
        {
            SetResult(result);
            Finish();
        }
    }

    /// <summary>
    /// The failure of a Play services call.
    /// </summary>
    [Register("com/google/android/gms/common/api/ApiException", DoNotGenerateAcw = true)]
    public partial class ApiException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the failure with <paramref name="status"/>.
        /// </summary>
        public ApiException(Statuses status)
            : base(status.StatusCode + ": ")
        {
        }
    }

    /// <summary>
    /// A connection to the Play services.
    /// </summary>
    [Register("com/google/android/gms/common/api/GoogleApiClient", DoNotGenerateAcw = true)]
    public partial class GoogleApiClient : Java.Lang.Object
    {
        private readonly List<IConnectionCallbacks> connectionCallbacks;

        internal GoogleApiClient(List<IConnectionCallbacks> connectionCallbacks)
        {
            this.connectionCallbacks = connectionCallbacks;
        }

        /// <summary>
        /// Told when the client connects or its connection is suspended.
        /// </summary>
        [Register("com/google/android/gms/common/api/GoogleApiClient$ConnectionCallbacks")]
        public partial interface IConnectionCallbacks : IJavaObject
        {
            /// <summary>
            /// Called when the client has connected.
            /// </summary>
            void OnConnected(Bundle connectionHint);

            /// <summary>
            /// Called when the connection is suspended.
            /// </summary>
            void OnConnectionSuspended(int cause);
        }

        /// <summary>
        /// Told when the client fails to connect.
        /// </summary>
        [Register("com/google/android/gms/common/api/GoogleApiClient$OnConnectionFailedListener")]
        public partial interface IOnConnectionFailedListener : IJavaObject
        {
            /// <summary>
            /// Called with the reason the connection failed.
            /// </summary>
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }

        /// <summary>
        /// Whether the client is connected.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Connects; the callbacks are told on the UI thread.
        /// </summary>
        public void Connect()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                IsConnected = true;
                foreach (var callback in connectionCallbacks.ToArray())
                {
                    callback.OnConnected(null);
                }
            });
        }

        /// <summary>
        /// Disconnects.
        /// </summary>
        public void Disconnect()
        {
            IsConnected = false;
        }

        /// <summary>
        /// Builds a client.
        /// </summary>
        [Register("com/google/android/gms/common/api/GoogleApiClient$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            private readonly List<IConnectionCallbacks> connectionCallbacks = new List<IConnectionCallbacks>();

            /// <summary>
            /// Creates a builder.
            /// </summary>
            public Builder(Context context)
            {
            }

            /// <summary>
            /// Adds an API the client uses.
            /// </summary>
            public Builder AddApi(Api api)
            {
                return this;
            }

            /// <summary>
            /// Adds connection callbacks.
            /// </summary>
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                connectionCallbacks.Add(listener);
                return this;
            }

            /// <summary>
            /// Adds a listener for connection failures; the connection never fails here.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                return this;
            }

            /// <summary>
            /// Makes the client.
            /// </summary>
            public GoogleApiClient Build()
            {
                return new GoogleApiClient(new List<IConnectionCallbacks>(connectionCallbacks));
            }
        }
    }
}
