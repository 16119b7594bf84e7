// Stand-in for the Android platform (Xamarin.Android binding): Android.OS SystemClock, IBinder, Binder,
// CountDownTimer, AsyncTask and Process.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Android.OS
{
    /// <summary>
    /// Clocks of the device.
    /// </summary>
    public sealed partial class SystemClock : Java.Lang.Object
    {
        private static readonly Stopwatch Boot = Stopwatch.StartNew();

        private SystemClock()
        {
        }

        /// <summary>Milliseconds the device was let pass at once (AlarmManager.LetTimePass).</summary>
        internal static long Passed { get; set; }

        /// <summary>Milliseconds since the device started.</summary>
        public static long ElapsedRealtime()
        {
            return Boot.ElapsedMilliseconds + Passed;
        }

        /// <summary>Milliseconds the calling thread has run.</summary>
        public static long CurrentThreadTimeMillis()
        {
            return (long)System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
        }
    }

    /// <summary>
    /// An object that another component binds to.
    /// </summary>
    public partial interface IBinder : Android.Runtime.IJavaObject
    {
    }

    /// <summary>
    /// Base of the objects a service gives to its bound clients.
    /// </summary>
    public partial class Binder : Java.Lang.Object, IBinder
    {
        /// <summary>Creates a binder.</summary>
        public Binder()
        {
        }

        /// <summary>Creates a binder for a Java reference.</summary>
        protected Binder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// Counts down on the UI thread, calling OnTick every interval and OnFinish at the end.
    /// </summary>
    public abstract partial class CountDownTimer : Java.Lang.Object
    {
        private readonly long millisInFuture;
        private readonly long countDownInterval;
        private Handler handler;
        private long stopAt;
        private int generation;

        /// <summary>Creates a timer.</summary>
        protected CountDownTimer(long millisInFuture, long countDownInterval)
        {
            this.millisInFuture = millisInFuture;
            this.countDownInterval = countDownInterval;
        }

        /// <summary>Creates a timer for a Java reference.</summary>
        protected CountDownTimer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Called every interval.</summary>
        public abstract void OnTick(long millisUntilFinished);

        /// <summary>Called when the time is up.</summary>
        public abstract void OnFinish();

        /// <summary>Starts the countdown.</summary>
        public CountDownTimer Start()
        {
            lock (this)
            {
                generation++;
                if (millisInFuture <= 0)
                {
                    OnFinish();
                    return this;
                }
                handler = handler ?? new Handler(Looper.MyLooper() ?? Looper.MainLooper);
                stopAt = SystemClock.ElapsedRealtime() + millisInFuture;
                Schedule(generation, 0);
                return this;
            }
        }

        /// <summary>Stops the countdown.</summary>
        public void Cancel()
        {
            lock (this)
            {
                generation++;
            }
        }

        private void Schedule(int run, long delay)
        {
            handler.PostDelayed(() =>
            {
                if (run != generation)
                {
                    return;
                }
                long left = stopAt - SystemClock.ElapsedRealtime();
                if (left <= 0)
                {
                    OnFinish();
                    return;
                }
                OnTick(left);
                Schedule(run, Math.Max(0, Math.Min(countDownInterval, left)));
            }, delay);
        }
    }

    /// <summary>
    /// Runs work in the background and publishes the result on the UI thread.
    /// </summary>
    public abstract partial class AsyncTask : Java.Lang.Object
    {
        /// <summary>Creates a task.</summary>
        public AsyncTask()
        {
        }

        /// <summary>Creates a task for a Java reference.</summary>
        protected AsyncTask(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The work, run in the background.</summary>
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        /// <summary>Called on the UI thread with the result.</summary>
        protected virtual void OnPostExecute(Java.Lang.Object result)
        {
        }

        /// <summary>Called on the UI thread before the work.</summary>
        protected virtual void OnPreExecute()
        {
        }

        /// <summary>Runs the task.</summary>
        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            OnPreExecute();
            var looper = Looper.MainLooper;
            Task.Run(() =>
            {
                var result = DoInBackground(@params);
                if (looper != null)
                {
                    looper.Enqueue(() => OnPostExecute(result), 0, null);
                }
                else
                {
                    OnPostExecute(result);
                }
            });
            return this;
        }
    }

    /// <summary>
    /// The app's process.
    /// </summary>
    public partial class Process : Java.Lang.Object
    {
        /// <summary>The id of the process.</summary>
        public static int MyPid()
        {
            return System.Environment.ProcessId;
        }

    }
}
