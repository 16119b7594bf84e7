// Stand-in for the Android platform (Xamarin.Android binding): android.webkit.JavascriptInterface
// (JavascriptInterfaceAttribute), which marks a method that page script may call.
using System;

namespace Android.Webkit
{
    /// <summary>
    /// Marks a method of an object added with <c>AddJavascriptInterface</c> as callable from page script.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public partial class JavascriptInterfaceAttribute : Attribute
    {
    }
}
