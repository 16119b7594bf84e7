// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.Fragment.
// A fragment is driven by its FragmentManager: it is given a view through OnCreateView, that view is
// put into the container, and the fragment follows the lifecycle of the activity that hosts it.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A piece of an activity's user interface with its own lifecycle.
    /// </summary>
    [Register("androidx/fragment/app/Fragment", DoNotGenerateAcw = true)]
    public partial class Fragment : Java.Lang.Object
    {
        #region Lifecycle states

        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ViewCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        #endregion

        /// <summary>
        /// Creates a fragment.
        /// </summary>
        public Fragment()
        {
        }

        /// <summary>
        /// Creates a fragment for a Java reference.
        /// </summary>
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Manager state

        /// <summary>The lifecycle state the fragment has reached.</summary>
        internal int State;

        /// <summary>The manager the fragment was added to.</summary>
        internal FragmentManager Manager;

        /// <summary>The activity hosting the fragment while it is added.</summary>
        internal FragmentActivity Host;

        /// <summary>The id of the container view the fragment's view goes into.</summary>
        internal int ContainerId;

        /// <summary>The container view, once found.</summary>
        internal ViewGroup Container;

        /// <summary>The tag the fragment was added with.</summary>
        internal string Tag;

        /// <summary>Set while the fragment is being taken out by a transaction.</summary>
        internal bool Removing;

        /// <summary>Set while the fragment is detached: added, but without a view.</summary>
        internal bool Detached;

        #endregion

        /// <summary>
        /// The activity the fragment is attached to, or null.
        /// </summary>
        public FragmentActivity Activity
        {
            get { return Host; }
        }

        /// <summary>
        /// The context the fragment is attached to, or null.
        /// </summary>
        public Context Context
        {
            get { return Host; }
        }

        /// <summary>
        /// The resources of the attached activity.
        /// </summary>
        public Resources Resources
        {
            get { return Host.Resources; }
        }

        /// <summary>
        /// The view made by OnCreateView, while it exists.
        /// </summary>
        public View View { get; internal set; }

        /// <summary>
        /// True while the fragment is added to its activity.
        /// </summary>
        public bool IsAdded
        {
            get { return Host != null && Manager != null && !Removing; }
        }

        /// <summary>
        /// True while the fragment is detached from the UI (its pager page was dropped).
        /// </summary>
        public bool IsDetached
        {
            get { return Detached; }
        }

        /// <summary>
        /// True while the fragment is being removed from its activity.
        /// </summary>
        public bool IsRemoving
        {
            get { return Removing; }
        }

        /// <summary>
        /// Starts an activity from the fragment's activity.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Host.StartActivity(intent);
        }

        /// <summary>
        /// Starts an activity for a result; the result comes back to the hosting activity's
        /// OnActivityResult with the same request code.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Host.StartActivityForResult(intent, requestCode);
        }

        #region Lifecycle callbacks

        /// <summary>
        /// Makes the fragment's view; the default has none.
        /// </summary>
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        /// <summary>
        /// Called right after OnCreateView returned a view.
        /// </summary>
        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called when the fragment becomes visible.
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// Called when the fragment starts interacting with the user.
        /// </summary>
        public virtual void OnResume()
        {
        }

        /// <summary>
        /// Called when the fragment stops interacting with the user.
        /// </summary>
        public virtual void OnPause()
        {
        }

        /// <summary>
        /// Called when the fragment is no longer visible.
        /// </summary>
        public virtual void OnStop()
        {
        }

        /// <summary>
        /// Called when the view made by OnCreateView has been taken away.
        /// </summary>
        public virtual void OnDestroyView()
        {
        }

        /// <summary>
        /// Called when the fragment is no longer used.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called to save the fragment's state.
        /// </summary>
        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        /// <summary>
        /// Called with the result of an activity started for a result.
        /// </summary>
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }

        /// <summary>
        /// Called with the answer to a permission request.
        /// </summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Called when a transaction runs an animation on the fragment's view; the default gives
        /// none, and the manager then runs none.
        /// </summary>
        public virtual Animation OnCreateAnimation(int transit, bool enter, int nextAnim)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// The state of a fragment saved by its manager.
        /// </summary>
        [Register("androidx/fragment/app/Fragment$SavedState", DoNotGenerateAcw = true)]
        public partial class SavedState : Java.Lang.Object
        {
        }
    }
}
