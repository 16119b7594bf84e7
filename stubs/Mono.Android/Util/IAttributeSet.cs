// Stand-in for the Android platform (Xamarin.Android binding): android.util.AttributeSet (IAttributeSet).
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Util
{
    /// <summary>
    /// The attributes of one element of a layout XML file, as a view's constructor receives them.
    /// </summary>
    [Register("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
    public partial interface IAttributeSet : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>The number of attributes.</summary>
        int AttributeCount { get; }

        /// <summary>The name of the attribute at <paramref name="index"/>.</summary>
        string GetAttributeName(int index);

        /// <summary>The value of the attribute at <paramref name="index"/>.</summary>
        string GetAttributeValue(int index);
    }
}
