// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Handler, which posts work to a
// looper's message queue.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.OS
{
    /// <summary>
    /// Posts actions to the queue of a looper.
    /// </summary>
    public partial class Handler : Java.Lang.Object
    {
        /// <summary>Creates a handler for the calling thread's looper, or the main looper.</summary>
        public Handler()
            : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        /// <summary>Creates a handler for <paramref name="looper"/>.</summary>
        public Handler(Looper looper)
        {
            Looper = looper ?? throw new ArgumentNullException(nameof(looper), "Can't create handler inside thread that has not called Looper.prepare()");
        }

        /// <summary>The looper this handler posts to.</summary>
        public Looper Looper { get; }

        /// <summary>Queues <paramref name="action"/>.</summary>
        public bool Post(Action action)
        {
            return Looper.Enqueue(action, 0, this);
        }

        /// <summary>Queues <paramref name="r"/>.</summary>
        public bool Post(IRunnable r)
        {
            return Looper.Enqueue(r.Run, 0, r);
        }

        /// <summary>Queues <paramref name="action"/> to run after <paramref name="delayMillis"/> ms.</summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            return Looper.Enqueue(action, delayMillis, this);
        }

        /// <summary>Queues <paramref name="r"/> to run after <paramref name="delayMillis"/> ms.</summary>
        public bool PostDelayed(IRunnable r, long delayMillis)
        {
            return Looper.Enqueue(r.Run, delayMillis, r);
        }

        /// <summary>Removes the queued runs of <paramref name="action"/>.</summary>
        public void RemoveCallbacks(Action action)
        {
            Looper.Remove(action);
        }

        /// <summary>Removes the queued runs of <paramref name="r"/>.</summary>
        public void RemoveCallbacks(IRunnable r)
        {
            Looper.Remove(r);
        }

    }
}
