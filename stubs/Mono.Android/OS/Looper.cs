// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Looper, the message loop of a thread.
// The main looper runs the app's UI thread: every Handler post, RunOnUiThread, View.Post and every await that
// resumes through the thread's SynchronizationContext becomes a message of its queue, run one at a time.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Runs the message queue of a thread.
    /// </summary>
    public sealed partial class Looper : Java.Lang.Object
    {
        private sealed class Message
        {
            public long Due;
            public long Sequence;
            public Action Action;
            public object Token;
        }

        [ThreadStatic]
        private static Looper current;

        private static Looper mainLooper;

        private readonly object gate = new object();
        private readonly List<Message> queue = new List<Message>();
        private long sequence;
        private bool quitting;
        private bool running;
        private int asyncOperations;

        private Looper(System.Threading.Thread thread)
        {
            OwnerThread = thread;
            SynchronizationContext = new LooperSynchronizationContext(this);
        }

        /// <summary>
        /// Raised on the looper's thread when a message throws; without a handler the exception is
        /// written to the error output. The loop goes on either way.
        /// </summary>
        internal static event Action<Exception> UncaughtException;

        /// <summary>The looper of the app's UI thread.</summary>
        public static Looper MainLooper => mainLooper;

        /// <summary>The thread that runs this looper.</summary>
        internal System.Threading.Thread OwnerThread { get; }

        /// <summary>The synchronization context that posts to this looper.</summary>
        internal SynchronizationContext SynchronizationContext { get; }

        /// <summary>Whether the calling thread is this looper's thread.</summary>
        public bool IsCurrentThread => System.Threading.Thread.CurrentThread == OwnerThread;

        /// <summary>The looper of the calling thread, or null.</summary>
        public static Looper MyLooper()
        {
            return current;
        }

        /// <summary>Gives the calling thread a looper.</summary>
        public static void Prepare()
        {
            if (current != null)
            {
                throw new InvalidOperationException("Only one Looper may be created per thread");
            }
            current = new Looper(System.Threading.Thread.CurrentThread);
            System.Threading.SynchronizationContext.SetSynchronizationContext(current.SynchronizationContext);
        }

        /// <summary>Gives the calling thread a looper and makes it the main looper.</summary>
        public static void PrepareMainLooper()
        {
            Prepare();
            mainLooper = current;
        }

        /// <summary>Runs the calling thread's message queue until Quit.</summary>
        public static void Loop()
        {
            Looper me = current ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            me.Run();
        }

        /// <summary>Stops the loop once the messages already due have run.</summary>
        public void Quit()
        {
            lock (gate)
            {
                quitting = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Queues <paramref name="action"/> to run after <paramref name="delayMillis"/> ms.</summary>
        internal bool Enqueue(Action action, long delayMillis, object token)
        {
            lock (gate)
            {
                if (quitting)
                {
                    return false;
                }
                var message = new Message
                {
                    Due = System.Environment.TickCount64 + Math.Max(0, delayMillis),
                    Sequence = sequence++,
                    Action = action,
                    Token = token,
                };
                int index = queue.FindIndex(m => m.Due > message.Due);
                queue.Insert(index < 0 ? queue.Count : index, message);
                Monitor.PulseAll(gate);
                return true;
            }
        }

        /// <summary>Removes the queued messages whose action or token is <paramref name="key"/> (all when null).</summary>
        internal void Remove(object key)
        {
            lock (gate)
            {
                queue.RemoveAll(m => key == null || Equals(m.Action, key) || ReferenceEquals(m.Token, key));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Whether no message is due now and none runs (messages due later do not count).
        /// </summary>
        internal bool IsIdle
        {
            get
            {
                lock (gate)
                {
                    return !running && (queue.Count == 0 || queue[0].Due > System.Environment.TickCount64);
                }
            }
        }

        /// <summary>
        /// The number of async void methods started on this looper's thread that have not finished
        /// (an awaited server call keeps its handler pending).
        /// </summary>
        internal int PendingAsyncOperations => Volatile.Read(ref asyncOperations);

        /// <summary>The number of messages queued, due or not.</summary>
        internal int PendingCount
        {
            get
            {
                lock (gate)
                {
                    return queue.Count;
                }
            }
        }

        private void Run()
        {
            while (true)
            {
                Message next;
                lock (gate)
                {
                    while (true)
                    {
                        if (quitting)
                        {
                            queue.Clear();
                            return;
                        }
                        long now = System.Environment.TickCount64;
                        if (queue.Count > 0 && queue[0].Due <= now)
                        {
                            next = queue[0];
                            queue.RemoveAt(0);
                            running = true;
                            break;
                        }
                        int wait = queue.Count == 0 ? Timeout.Infinite : (int)Math.Min(int.MaxValue, queue[0].Due - now);
                        Monitor.Wait(gate, wait);
                    }
                }
                try
                {
                    next.Action();
                }
                catch (Exception e)
                {
                    var handler = UncaughtException;
                    if (handler != null)
                    {
                        handler(e);
                    }
                    else
                    {
                        Console.Error.WriteLine("Uncaught exception on the UI thread: " + e);
                    }
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        /// <summary>
        /// The synchronization context of a looper's thread.
        /// </summary>
        private sealed class LooperSynchronizationContext : System.Threading.SynchronizationContext
        {
            private readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Enqueue(() => d(state), 0, null);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    looper.Enqueue(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, 0, null);
                    done.Wait();
                }
                if (error != null)
                {
                    throw new System.Reflection.TargetInvocationException(error);
                }
            }

            public override System.Threading.SynchronizationContext CreateCopy()
            {
                return this;
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref looper.asyncOperations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref looper.asyncOperations);
                lock (looper.gate)
                {
                    Monitor.PulseAll(looper.gate);
                }
            }
        }
    }
}
