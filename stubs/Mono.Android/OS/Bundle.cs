// Stand-in for the Android platform (Xamarin.Android binding): android.os.Bundle.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// A mapping from string keys to values.
    /// </summary>
    public sealed partial class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Creates an empty bundle.
        /// </summary>
        public Bundle()
        {
        }
    }
}
