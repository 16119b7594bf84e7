// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.FragmentActivity.
// The activity owns a FragmentManager and moves its fragments along with its own lifecycle.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// An activity that hosts AndroidX fragments.
    /// </summary>
    [Register("androidx/fragment/app/FragmentActivity", DoNotGenerateAcw = true)]
    public partial class FragmentActivity : Activity
    {
        private FragmentManager supportFragmentManager;

        /// <summary>
        /// Creates the activity.
        /// </summary>
        public FragmentActivity()
        {
        }

        /// <summary>
        /// Creates the activity for a Java reference.
        /// </summary>
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The manager of this activity's fragments.
        /// </summary>
        public virtual FragmentManager SupportFragmentManager
        {
            get
            {
                if (supportFragmentManager == null)
                {
                    supportFragmentManager = new FragmentManager(this);
                }

                return supportFragmentManager;
            }
        }

        /// <summary>
        /// Creates the activity; its fragments are created with it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(Fragment.Created);
        }

        /// <summary>
        /// Starts the activity; its fragments get their views and are started.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(Fragment.Started);
        }

        /// <summary>
        /// Resumes the activity and its fragments.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchState(Fragment.Resumed);
        }

        /// <summary>
        /// Pauses the activity and its fragments.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            SupportFragmentManager.DispatchState(Fragment.Started);
        }

        /// <summary>
        /// Stops the activity and its fragments.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            SupportFragmentManager.DispatchState(Fragment.ViewCreated);
        }

        /// <summary>
        /// Destroys the activity; its fragments lose their views and are destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SupportFragmentManager.DispatchState(Fragment.Initializing);
        }
    }
}
