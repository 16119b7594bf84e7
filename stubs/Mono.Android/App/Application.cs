// Stand-in for the Android platform (Xamarin.Android binding): Android.App.Application, the app's global
// state, created by the device (ApplicationHost) before any activity.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Base class for maintaining global application state.
    /// </summary>
    public partial class Application : Android.Content.ContextWrapper
    {
        /// <summary>
        /// Told of every activity's lifecycle steps.
        /// </summary>
        public partial interface IActivityLifecycleCallbacks : Android.Runtime.IJavaObject
        {
            /// <summary>An activity was created.</summary>
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            /// <summary>An activity was started.</summary>
            void OnActivityStarted(Activity activity);

            /// <summary>An activity was resumed.</summary>
            void OnActivityResumed(Activity activity);

            /// <summary>An activity was paused.</summary>
            void OnActivityPaused(Activity activity);

            /// <summary>An activity was stopped.</summary>
            void OnActivityStopped(Activity activity);

            /// <summary>An activity saved its state.</summary>
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            /// <summary>An activity was destroyed.</summary>
            void OnActivityDestroyed(Activity activity);
        }

        private static Android.Content.Context context;
        private readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        /// <summary>Creates the application.</summary>
        public Application()
            : base(null)
        {
            context = this;
        }

        /// <summary>Creates the application for a Java reference.</summary>
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            context = this;
        }

        /// <summary>The application's context.</summary>
        public static Android.Content.Context Context => context;

        /// <summary>The synchronization context of the UI thread.</summary>
        public static SynchronizationContext SynchronizationContext =>
            Looper.MainLooper?.SynchronizationContext ?? SynchronizationContext.Current ?? new SynchronizationContext();

        /// <summary>Forgets the application context (when the device stops).</summary>
        internal static void ResetContext()
        {
            context = null;
        }

        /// <summary>Called when the application starts, before any activity.</summary>
        public virtual void OnCreate()
        {
        }

        /// <summary>Called when the device stops the application.</summary>
        public virtual void OnTerminate()
        {
        }

        /// <summary>Called when the device is low on memory.</summary>
        public virtual void OnLowMemory()
        {
        }

        /// <summary>Registers callbacks for every activity's lifecycle.</summary>
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (lifecycleCallbacks)
            {
                lifecycleCallbacks.Add(callback);
            }
        }

        /// <summary>Calls every registered lifecycle callback.</summary>
        internal void DispatchLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (lifecycleCallbacks)
            {
                callbacks = lifecycleCallbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                call(callback);
            }
        }
    }
}
