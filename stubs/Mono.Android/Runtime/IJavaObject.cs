// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.IJavaObject.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// A managed object that stands for a Java object.
    /// </summary>
    public partial interface IJavaObject : IDisposable
    {
        /// <summary>
        /// The handle of the Java object (a number given by the stand-in).
        /// </summary>
        IntPtr Handle { get; }
    }
}
