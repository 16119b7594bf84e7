// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.JniHandleOwnership.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Says who owns a JNI handle given to a wrapper's constructor.
    /// </summary>
    [Flags]
    public enum JniHandleOwnership
    {
        /// <summary>The caller keeps the reference.</summary>
        DoNotTransfer = 0,
        /// <summary>The wrapper takes the local reference.</summary>
        TransferLocalRef = 1,
        /// <summary>The wrapper takes the global reference.</summary>
        TransferGlobalRef = 2,
    }
}
