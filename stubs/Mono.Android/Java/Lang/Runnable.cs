// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Runnable (IRunnable).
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
}
