// Stand-in for the Android platform(Xamarin.Android binding): the runtime's table of Java peers.
// There is no Java VM here: each peer gets a number as its handle, and the table maps the number
// back to the managed object, which is what GetObject and the JNI stand-ins read.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>
    /// Gives out handles and finds the managed peer of a handle.
    /// </summary>
    internal static class PeerTable
    {
        static long lastHandle = 0x1000;
        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, WeakReference<IJavaObject>> peers = new Dictionary<IntPtr, WeakReference<IJavaObject>>();

        /// <summary>
        /// A new handle that no peer uses yet.
        /// </summary>
        public static IntPtr NewHandle()
        {
            return new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        /// <summary>
        /// Records <paramref name="peer"/> as the managed object of <paramref name="handle"/>.
        /// </summary>
        public static void Add(IntPtr handle, IJavaObject peer)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (gate)
                peers [handle] = new WeakReference<IJavaObject>(peer);
        }

        /// <summary>
        /// Forgets the peer of <paramref name="handle"/>.
        /// </summary>
        public static void Remove(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (gate)
                peers.Remove(handle);
        }

        /// <summary>
        /// The managed object of <paramref name="handle"/>, or null.
        /// </summary>
        public static IJavaObject Find(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (peers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer))
                    return peer;
            }
            return null;
        }
    }
}
