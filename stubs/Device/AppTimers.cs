// Stand-in for the phone's clock as the app's timers (System.Timers.Timer) see it: when the device lets time pass
// (the command wait MINUTES), each timer of the app that is due by then fires, as it would have on the phone.
// The runtime's timer queue is read for the timers; one that would have fired several times fires once (the passes
// it missed collapse into one), and it is set to its next pass after the time let pass.
namespace MidaTo.Device
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.Loader;
    using System.Threading;

    /// <summary>
    /// The app's timers, moved on when time passes on the device.
    /// </summary>
    internal static class AppTimers
    {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;

        private static readonly Type QueueType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue", true);

        private static readonly Type EntryType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueueTimer", true);

        /// <summary>
        /// Lets <paramref name="millis"/> pass for the app's timers: each one due by then fires (on the calling thread,
        /// as on a thread of the pool) and is set to its next pass.
        /// </summary>
        public static void LetTimePass(long millis)
        {
            foreach (var (timer, callback, state, remaining, period) in Pending())
            {
                var threadingTimer = (Timer)typeof(System.Timers.Timer).GetField("_timer", Fields).GetValue(timer);
                if (remaining > millis)
                {
                    threadingTimer.Change(remaining - millis, period);
                    continue;
                }

                if (period != Timeout.Infinite)
                {
                    threadingTimer.Change(period - ((millis - remaining) % period), period);
                }

                callback(state);
            }
        }

        /// <summary>
        /// The timers of the app (those whose Elapsed handlers are the app's code, in the device's load context) that
        /// are set: the timer, its callback and state, the milliseconds until it is due, and its period.
        /// </summary>
        private static List<(System.Timers.Timer, TimerCallback, object, long, long)> Pending()
        {
            var pending = new List<(System.Timers.Timer, TimerCallback, object, long, long)>();
            var device = AssemblyLoadContext.GetLoadContext(typeof(AppTimers).Assembly);
            var queues = (Array)QueueType.GetProperty("Instances", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            foreach (var queue in queues)
            {
                var gate = (Lock)QueueType.GetProperty("SharedLock", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(queue);
                gate.Enter();
                try
                {
                    foreach (var list in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (var entry = QueueType.GetField(list, Fields).GetValue(queue); entry != null; entry = EntryType.GetField("_next", Fields).GetValue(entry))
                        {
                            var callback = (TimerCallback)EntryType.GetField("_timerCallback", Fields).GetValue(entry);
                            var elapsed = callback.Target is System.Timers.Timer ? typeof(System.Timers.Timer).GetField("_onIntervalElapsed", Fields).GetValue(callback.Target) as Delegate : null;
                            if (elapsed != null && Array.Exists(elapsed.GetInvocationList(), h => AssemblyLoadContext.GetLoadContext(h.Method.DeclaringType.Assembly) == device))
                            {
                                var due = (uint)EntryType.GetField("_dueTime", Fields).GetValue(entry);
                                var start = (long)EntryType.GetField("_startTicks", Fields).GetValue(entry);
                                var period = (uint)EntryType.GetField("_period", Fields).GetValue(entry);
                                pending.Add(((System.Timers.Timer)callback.Target, callback, EntryType.GetField("_state", Fields).GetValue(entry),
                                    Math.Max(0, due - (Environment.TickCount64 - start)), period == uint.MaxValue ? Timeout.Infinite : period));
                            }
                        }
                    }
                }
                finally
                {
                    gate.Exit();
                }
            }

            return pending;
        }
    }
}
