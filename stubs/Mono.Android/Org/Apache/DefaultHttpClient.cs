// Stand-in for the Android platform (Xamarin.Android binding): org.apache.http.impl.client.DefaultHttpClient
// and its parameters (org.apache.http.params.HttpParams), as far as the code reads the proxy from them.
using System;
using Android.Runtime;
using Java.Interop;

namespace Org.Apache.Http.Params
{
    /// <summary>
    /// <c>org.apache.http.params.HttpParams</c>.
    /// </summary>
    [Register("org/apache/http/params/HttpParams", "", "Org.Apache.Http.Params.IHttpParamsInvoker")]
    public partial interface IHttpParams : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>The parameter <paramref name="name"/>, or null.</summary>
        Java.Lang.Object GetParameter(string name);
    }
}

namespace Org.Apache.Http.Impl.Client
{
    /// <summary>
    /// <c>org.apache.http.impl.client.DefaultHttpClient</c>; only its parameters are read, and none is set.
    /// </summary>
    [Register("org/apache/http/impl/client/DefaultHttpClient", DoNotGenerateAcw = true)]
    public partial class DefaultHttpClient : Java.Lang.Object
    {
        /// <summary>A client with default parameters.</summary>
        public DefaultHttpClient()
        {
        }

        /// <summary>The parameters of the client.</summary>
        public Org.Apache.Http.Params.IHttpParams Params { get; } = new BasicHttpParams();

        sealed class BasicHttpParams : Java.Lang.Object, Org.Apache.Http.Params.IHttpParams
        {
            public Java.Lang.Object GetParameter(string name)
            {
                return null;
            }
        }
    }
}
