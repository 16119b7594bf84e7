// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.PowerManager, PowerManager.WakeLock,
// WakeLockFlags and BatteryManager. The screen is always on; wake locks only count acquire and release.
using System;

namespace Android.OS
{
    /// <summary>
    /// Kinds of wake locks.
    /// </summary>
    [Flags]
    public enum WakeLockFlags
    {
        /// <summary>Keeps the CPU on.</summary>
        Partial = 1,
        /// <summary>Keeps the screen dim.</summary>
        ScreenDim = 6,
        /// <summary>Keeps the screen bright.</summary>
        ScreenBright = 10,
        /// <summary>Keeps the screen and keyboard bright.</summary>
        Full = 26,
        /// <summary>Turns the screen on when acquired.</summary>
        AcquireCausesWakeup = 0x10000000,
        /// <summary>Pokes the user activity timer when released.</summary>
        OnAfterRelease = 0x20000000,
    }

    /// <summary>
    /// Controls the power state of the device.
    /// </summary>
    public sealed partial class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// A request to keep the device on.
        /// </summary>
        public sealed partial class WakeLock : Java.Lang.Object
        {
            private int count;

            internal WakeLock(WakeLockFlags flags, string tag)
            {
                Flags = flags;
                Tag = tag;
            }

            /// <summary>The kind of lock.</summary>
            internal WakeLockFlags Flags { get; }

            /// <summary>The tag given.</summary>
            internal string Tag { get; }

            /// <summary>Whether the lock is held.</summary>
            public bool IsHeld => count > 0;

            /// <summary>Acquires the lock.</summary>
            public void Acquire()
            {
                count++;
            }

            /// <summary>Acquires the lock for at most <paramref name="timeout"/> ms.</summary>
            public void Acquire(long timeout)
            {
                count++;
            }

            /// <summary>Releases the lock.</summary>
            public void Release()
            {
                if (count == 0)
                {
                    throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
                }
                count--;
            }
        }

        internal PowerManager()
        {
        }

        /// <summary>Whether the device is interactive (always).</summary>
        public bool IsInteractive => true;

        /// <summary>Whether the screen is on (always).</summary>
        public bool IsScreenOn => true;

        /// <summary>A new wake lock.</summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            return new WakeLock(levelAndFlags, tag);
        }
    }

    /// <summary>
    /// The battery's extras in the ACTION_BATTERY_CHANGED intent.
    /// </summary>
    public partial class BatteryManager : Java.Lang.Object
    {
        /// <summary>The extra with the battery level.</summary>
        public const string ExtraLevel = "level";

        /// <summary>The extra with the maximum level.</summary>
        public const string ExtraScale = "scale";

    }
}
