/*
 * Process-wide minute ticker that runs registered callbacks every one, two, five or ten minutes. A
 * System.Timers.Timer fires once a minute and counts minutes from 1 to 10; Fire runs the callbacks
 * of each interval that divides the count. Append starts the timer, and Remove stops it once no
 * interval has callbacks left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace MidaTo.Shared.Internals {
    /// <summary>
    /// Used for checking whether a minimum number of minutes have passed.
    /// </summary>
    public class TimeWatch {
        private static object syncRoot = new object();
        private static TimeWatch instance;

        public static TimeWatch Instance {
            get {
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null) {
                            instance = new TimeWatch();
                        }
                    }
                }
                return instance;
            }
        }

        private int elapsedMinutes;
        /// <summary>
        /// Callbacks keyed by interval; each list holds at most one entry per callback Id, and
        /// every access goes through callbacksLock.
        /// </summary>
        private Dictionary<TimeWatchInterval, List<ActionEx<bool>>> callbacks;
        private readonly object callbacksLock = new object();
        private Timer timer;

        private TimeWatch() {
            callbacks = new Dictionary<TimeWatchInterval, List<ActionEx<bool>>>();
            timer = new Timer();
            // 60000 ms gives one tick per minute; AutoReset keeps it repeating until Stop.
            timer.Interval = 60000;
            timer.AutoReset = true;
            timer.Elapsed += Timer_Elapsed;
        }

        public void Append(TimeWatchInterval interval, ActionEx<bool> callback) {
            lock (callbacksLock) {
                callbacks.TryGetValue(interval, out List<ActionEx<bool>> list);
                if (list == null) {
                    list = new List<ActionEx<bool>>();
                    callbacks.Add(interval, list);
                }
                // A second Append with a known Id only swaps the stored Callback, keeping the
                // existing entry and its place in the list.
                var cb = list.FirstOrDefault(x => x.Id == callback.Id);
                if (cb == null) {
                    list.Add(callback);
                } else {
                    cb.Callback = callback.Callback;
                }
                Start();
            }
        }

        public void Start() {
            if (!timer.Enabled) {
                timer.Start();
            }
        }

        public void Stop() {
            if (timer.Enabled) {
                timer.Stop();
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
            elapsedMinutes++;
            // At count 10 all four checks are true, so One, Two, Five and Ten fire in that order;
            // at count 4 only One and Two fire.
            bool two = (elapsedMinutes % 2) == 0;
            bool five = (elapsedMinutes % 5) == 0;
            bool ten = (elapsedMinutes % 10) == 0;

            Fire(TimeWatchInterval.One);
            if (two) {
                Fire(TimeWatchInterval.Two);
            }
            if (five) {
                Fire(TimeWatchInterval.Five);
            }
            if (ten) {
                Fire(TimeWatchInterval.Ten);
            }

            // 10 is a multiple of 2, 5 and 10, so wrapping after it keeps every interval on its
            // period.
            if (elapsedMinutes >= 10) {
                elapsedMinutes = 0;
            }
        }

        private void Fire(TimeWatchInterval interval) {
            List<ActionEx<bool>> list = null;
            lock (callbacksLock) {
                if (callbacks.TryGetValue(interval, out List<ActionEx<bool>> current)) {
                    // The list is copied under the lock and run outside it, so callbacks may
                    // Append or Remove without deadlock and without changing the list being
                    // walked.
                    list = current.ToList();
                }
            }
            if (list != null && list.Count > 0) {
                for (var i = 0; i < list.Count; i++) {
                    list[i].Invoke(false);
                }
            }
        }

        /// <summary>
        /// Unknown intervals or Ids are ignored; the timer stops only when a removal leaves no
        /// interval with callbacks, and the minute count is not reset then.
        /// </summary>
        public void Remove(TimeWatchInterval interval, Guid id) {
            lock (callbacksLock) {
                List<ActionEx<bool>> list = null;
                callbacks.TryGetValue(interval, out list);
                if (list != null) {
                    var cb = list.FirstOrDefault(x => x.Id == id);
                    if (cb != null) {
                        list.Remove(cb);
                        if (list.Count == 0) {
                            callbacks.Remove(interval);
                        }
                        if (callbacks.Keys.Count == 0) {
                            Stop();
                        }
                    }
                }
            }
        }
    }
}
