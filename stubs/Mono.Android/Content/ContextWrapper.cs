// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.ContextWrapper.
using System;

namespace Android.Content
{
    /// <summary>
    /// A context that delegates to another context; here every context is the device's, so the
    /// wrapper only remembers its base.
    /// </summary>
    public partial class ContextWrapper : Context
    {
        /// <summary>Creates a wrapper around <paramref name="base"/>.</summary>
        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        /// <summary>Creates a wrapper for a Java reference.</summary>
        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The wrapped context.</summary>
        public virtual Context BaseContext { get; private set; }

        /// <summary>Sets the wrapped context once.</summary>
        protected virtual void AttachBaseContext(Context @base)
        {
            BaseContext = @base;
        }
    }
}
