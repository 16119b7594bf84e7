// Stand-in for Firebase Common (Xamarin.Firebase.Common binding): com.google.firebase.FirebaseApp and
// FirebaseOptions, and for Firebase Instance ID (Xamarin.Firebase.Iid binding):
// com.google.firebase.iid.FirebaseInstanceId. Push is not rebuilt: the app is initialised, and the
// instance id task succeeds with this install's token (made once and kept in the app's preferences).
using System;
using Android.Content;
using Android.Runtime;

namespace Firebase
{
    /// <summary>
    /// An initialised Firebase application.
    /// </summary>
    [Register("com/google/firebase/FirebaseApp", DoNotGenerateAcw = true)]
    public partial class FirebaseApp : Java.Lang.Object
    {
        private FirebaseApp()
        {
        }

        /// <summary>
        /// The default application, once initialised.
        /// </summary>
        public static FirebaseApp Instance { get; private set; }

        /// <summary>
        /// Initialises the default application with <paramref name="options"/>.
        /// </summary>
        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
        {
            Instance = new FirebaseApp();
            return Instance;
        }
    }

    /// <summary>
    /// The settings of a Firebase application.
    /// </summary>
    [Register("com/google/firebase/FirebaseOptions", DoNotGenerateAcw = true)]
    public sealed partial class FirebaseOptions : Java.Lang.Object
    {
        private FirebaseOptions()
        {
        }

        /// <summary>
        /// Builds the settings.
        /// </summary>
        [Register("com/google/firebase/FirebaseOptions$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            private readonly FirebaseOptions options = new FirebaseOptions();

            /// <summary>
            /// Sets the application id.
            /// </summary>
            public Builder SetApplicationId(string applicationId)
            {
                return this;
            }

            /// <summary>
            /// Sets the API key.
            /// </summary>
            public Builder SetApiKey(string apiKey)
            {
                return this;
            }

            /// <summary>
            /// Sets the project id.
            /// </summary>
            public Builder SetProjectId(string projectId)
            {
                return this;
            }

            /// <summary>
            /// Makes the settings.
            /// </summary>
            public FirebaseOptions Build()
            {
                return options;
            }
        }
    }
}

namespace Firebase.Iid
{
    /// <summary>
    /// The instance id of the app, which push messages are addressed to.
    /// </summary>
    [Register("com/google/firebase/iid/FirebaseInstanceId", DoNotGenerateAcw = true)]
    public partial class FirebaseInstanceId : Java.Lang.Object
    {
        private FirebaseInstanceId()
        {
        }

        /// <summary>
        /// The instance id of <paramref name="app"/>.
        /// </summary>
        public static FirebaseInstanceId GetInstance(FirebaseApp app)
        {
            return new FirebaseInstanceId();
        }

        /// <summary>
        /// Gets the instance id and its token: the token of this install, made at its first request.
        /// </summary>
        public Android.Gms.Tasks.Task GetInstanceId()
        {
            var preferences = Android.App.Application.Context.GetSharedPreferences("com.google.firebase.iid", FileCreationMode.Private);
            var token = preferences.GetString("token", null);
            if (token == null)
            {
                token = Guid.NewGuid().ToString("N");
                preferences.Edit().PutString("token", token).Commit();
            }

            return new Android.Gms.Tasks.Task(new InstanceIdResult { Token = token });
        }
    }

    /// <summary>
    /// The instance id and its push token.
    /// </summary>
    [Register("com/google/firebase/iid/InstanceIdResult", DoNotGenerateAcw = true)]
    public partial class InstanceIdResult : Java.Lang.Object
    {
        /// <summary>
        /// The token push messages are addressed to.
        /// </summary>
        public string Token { get; set; }
    }
}
