// Stand-in for the Android platform (Xamarin.Android binding): android.view.View, the members that
// queue work on the UI thread (Post, PostDelayed, RemoveCallbacks) through the main looper.
using System;
using Android.OS;
using Java.Lang;

namespace Android.Views
{
    public partial class View
    {
        static Handler uiHandler;

        /// <summary>
        /// The handler of the UI thread.
        /// </summary>
        public virtual Handler Handler
        {
            get
            {
                if (uiHandler == null || uiHandler.Looper != Looper.MainLooper)
                {
                    uiHandler = new Handler(Looper.MainLooper);
                }
                return uiHandler;
            }
        }

        /// <summary>
        /// Runs an action on the UI thread.
        /// </summary>
        public bool Post(Action action)
        {
            return Handler.Post(action);
        }

        /// <summary>
        /// Runs a runnable on the UI thread.
        /// </summary>
        public virtual bool Post(IRunnable action)
        {
            return Handler.Post(action);
        }

        /// <summary>
        /// Runs an action on the UI thread after a delay.
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            return Handler.PostDelayed(action, delayMillis);
        }

        /// <summary>
        /// Runs a runnable on the UI thread after a delay.
        /// </summary>
        public virtual bool PostDelayed(IRunnable action, long delayMillis)
        {
            return Handler.PostDelayed(action, delayMillis);
        }

        /// <summary>
        /// Runs an action on the UI thread on the next animation frame.
        /// </summary>
        public void PostOnAnimation(Action action)
        {
            Handler.Post(action);
        }

        /// <summary>
        /// Runs a runnable on the UI thread on the next animation frame.
        /// </summary>
        public virtual void PostOnAnimation(IRunnable action)
        {
            Handler.Post(action);
        }

        /// <summary>
        /// Takes a queued action off the UI thread's queue.
        /// </summary>
        public bool RemoveCallbacks(Action action)
        {
            Handler.RemoveCallbacks(action);
            return true;
        }

        /// <summary>
        /// Takes a queued runnable off the UI thread's queue.
        /// </summary>
        public virtual bool RemoveCallbacks(IRunnable action)
        {
            Handler.RemoveCallbacks(action);
            return true;
        }
    }
}
