// Stand-in for the Android platform (Xamarin.Android binding): Android.App.Activity. The device
// (ApplicationHost) creates activities from intents and calls their lifecycle methods on the UI thread.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A single screen of the application.
    /// </summary>
    public partial class Activity : ContextWrapper
    {
        private Result resultCode = Result.Canceled;
        private Intent resultData;

        /// <summary>Creates an activity.</summary>
        public Activity()
            : base(null)
        {
        }

        /// <summary>Creates an activity for a Java reference.</summary>
        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The intent that started the activity (or the last given to OnNewIntent and set).</summary>
        public virtual Intent Intent { get; set; }

        /// <summary>The application.</summary>
        public Application Application => ApplicationHost.Application;

        /// <summary>Whether Finish was called.</summary>
        public virtual bool IsFinishing { get; private set; }

        /// <summary>Whether the activity was destroyed.</summary>
        public virtual bool IsDestroyed => destroyed;

        private bool destroyed;

        /// <summary>The orientation asked for.</summary>
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>The title.</summary>
        public string Title { get; set; }

        /// <summary>The result code set by SetResult.</summary>
        internal Result ResultCodeValue => resultCode;

        /// <summary>The result data set by SetResult.</summary>
        internal Intent ResultData => resultData;

        /// <summary>Marks the activity finishing (the device destroys it).</summary>
        internal void MarkFinishing()
        {
            IsFinishing = true;
        }

        /// <summary>Shows the activity's window (its views get attached), once resumed.</summary>
        internal void MakeVisible()
        {
            MakeVisibleCore();
        }

        /// <summary>Removes the activity's window (its views get detached), once destroyed.</summary>
        internal void RemoveWindow()
        {
            RemoveWindowCore();
        }

        partial void MakeVisibleCore();

        partial void RemoveWindowCore();

        #region Lifecycle

        /// <summary>Calls OnCreate (for the device).</summary>
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>Calls OnStart (for the device).</summary>
        internal void PerformStart() => OnStart();

        /// <summary>Calls OnRestart (for the device).</summary>
        internal void PerformRestart() => OnRestart();

        /// <summary>Calls OnResume and OnPostResume (for the device).</summary>
        internal void PerformResume()
        {
            OnResume();
            OnPostResume();
        }

        /// <summary>Calls OnPause (for the device).</summary>
        internal void PerformPause() => OnPause();

        /// <summary>Calls OnSaveInstanceState and OnStop (for the device).</summary>
        internal void PerformStop(bool saveState)
        {
            if (saveState)
            {
                OnSaveInstanceState(new Bundle());
            }
            OnStop();
        }

        /// <summary>Calls OnDestroy (for the device).</summary>
        internal void PerformDestroy() => OnDestroy();

        /// <summary>Calls OnNewIntent (for the device).</summary>
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        /// <summary>Calls OnActivityResult (for the device).</summary>
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Called when the activity is created.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application?.DispatchLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
        }

        /// <summary>Called when the activity becomes visible.</summary>
        protected virtual void OnStart()
        {
            Application?.DispatchLifecycle(c => c.OnActivityStarted(this));
        }

        /// <summary>Called when a stopped activity comes back.</summary>
        protected virtual void OnRestart()
        {
        }

        /// <summary>Called when the activity comes to the front.</summary>
        protected virtual void OnResume()
        {
            Application?.DispatchLifecycle(c => c.OnActivityResumed(this));
        }

        /// <summary>Called after OnResume.</summary>
        protected virtual void OnPostResume()
        {
        }

        /// <summary>Called when the activity leaves the front.</summary>
        protected virtual void OnPause()
        {
            Application?.DispatchLifecycle(c => c.OnActivityPaused(this));
        }

        /// <summary>Called when the activity is no longer visible.</summary>
        protected virtual void OnStop()
        {
            Application?.DispatchLifecycle(c => c.OnActivityStopped(this));
        }

        /// <summary>Called when the activity is destroyed.</summary>
        protected virtual void OnDestroy()
        {
            destroyed = true;
            Application?.DispatchLifecycle(c => c.OnActivityDestroyed(this));
        }

        /// <summary>Called before the activity may be killed, to save its state.</summary>
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            Application?.DispatchLifecycle(c => c.OnActivitySaveInstanceState(this, outState));
        }

        /// <summary>Called with the state saved by OnSaveInstanceState.</summary>
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        /// <summary>Called when the activity is started again with a new intent (single top).</summary>
        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>Called with the result of an activity started by StartActivityForResult.</summary>
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        /// <summary>Called when the back key is pressed: finishes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>Called with the answer to RequestPermissions.</summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>Called when the window gains or loses focus.</summary>
        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        /// <summary>Called on every key, touch or trackball event.</summary>
        public virtual void OnUserInteraction()
        {
        }

        /// <summary>Called when the device is low on memory.</summary>
        public virtual void OnLowMemory()
        {
        }

        #endregion

        #region Navigation

        /// <summary>Starts an activity that returns a result to OnActivityResult.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ApplicationHost.StartActivity(this, intent, requestCode, null);
        }

        /// <summary>Starts an activity that returns a result to OnActivityResult.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options)
        {
            ApplicationHost.StartActivity(this, intent, requestCode, options);
        }

        /// <summary>Starts an activity of the app that returns a result to OnActivityResult.</summary>
        public void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        /// <summary>Sets the result returned to the activity that started this one.</summary>
        public void SetResult([Android.Runtime.GeneratedEnum] Result resultCode)
        {
            this.resultCode = resultCode;
            resultData = null;
        }

        /// <summary>Sets the result and data returned to the activity that started this one.</summary>
        public void SetResult([Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        /// <summary>Closes the activity; the one below comes back.</summary>
        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            ApplicationHost.Finish(this);
        }

        /// <summary>Runs an action on the UI thread: now when called on it, else queued.</summary>
        public void RunOnUiThread(Action action)
        {
            ApplicationHost.RunOnUi(action);
        }

        /// <summary>Runs a runnable on the UI thread: now when called on it, else queued.</summary>
        public virtual void RunOnUiThread(Java.Lang.IRunnable action)
        {
            ApplicationHost.RunOnUi(action.Run);
        }

        #endregion

        #region Permissions

        /// <summary>Asks for permissions; the device grants them all and answers through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var granted = new Permission[permissions?.Length ?? 0];
            ApplicationHost.Later(() => OnRequestPermissionsResult(requestCode, permissions ?? new string[0], granted));
        }

        /// <summary>Whether to explain a permission first (never on the device).</summary>
        public virtual bool ShouldShowRequestPermissionRationale(string permission)
        {
            return false;
        }

        #endregion
    }
}
