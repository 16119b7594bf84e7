// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Runnable (IRunnable),
// the Runnable helper class that runs an Action, and java.lang.Thread.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.Runnable</c>.
    /// </summary>
    [Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public partial interface IRunnable : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>Does the work.</summary>
        void Run();
    }

    /// <summary>
    /// A Java runnable that runs a managed action.
    /// </summary>
    public partial class Runnable : Object, IRunnable
    {
        readonly Action handler;

        /// <summary>
        /// A runnable that does nothing until a subclass overrides <see cref="Run"/>.
        /// </summary>
        public Runnable()
        {
        }

        /// <summary>
        /// A runnable that runs <paramref name="handler"/>.
        /// </summary>
        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        /// <summary>Runs the action.</summary>
        public virtual void Run()
        {
            handler?.Invoke();
        }
    }

    /// <summary>
    /// <c>java.lang.Thread</c>, run on a managed thread.
    /// </summary>
    [Register("java/lang/Thread", DoNotGenerateAcw = true)]
    public partial class Thread : Object, IRunnable
    {
        [ThreadStatic]
        static Thread current;

        readonly IRunnable target;
        System.Threading.Thread thread;

        /// <summary>A thread that runs its own <see cref="Run"/>.</summary>
        public Thread()
        {
        }

        /// <summary>A thread that runs <paramref name="runnable"/>.</summary>
        public Thread(IRunnable runnable)
        {
            target = runnable;
        }

        /// <summary>A thread that runs <paramref name="runnable"/>.</summary>
        public Thread(Action runnable)
            : this(new Runnable(runnable))
        {
        }

        /// <summary>The name of the thread.</summary>
        public string Name { get; set; }

        /// <summary>The thread that is running the caller.</summary>
        public static Thread CurrentThread()
        {
            if (current == null)
            {
                current = new Thread { Name = System.Threading.Thread.CurrentThread.Name };
                current.thread = System.Threading.Thread.CurrentThread;
            }
            return current;
        }

        /// <summary>Sleeps the calling thread.</summary>
        public static void Sleep(long millis)
        {
            System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(millis));
        }

        /// <summary>Starts the thread.</summary>
        public virtual void Start()
        {
            thread = new System.Threading.Thread(() =>
            {
                current = this;
                Run();
            });
            thread.IsBackground = true;
            if (Name != null)
            {
                thread.Name = Name;
            }
            thread.Start();
        }

        /// <summary>Runs the target.</summary>
        public virtual void Run()
        {
            target?.Run();
        }

        /// <summary>Waits for the thread to end.</summary>
        public void Join()
        {
            thread?.Join();
        }

        /// <summary>Asks the thread to stop.</summary>
        public virtual void Interrupt()
        {
            thread?.Interrupt();
        }
    }
}
