// Stand-in for the Android platform (Xamarin.Android binding): java.net.URL, URLConnection and
// HttpURLConnection, over System.Net.Http.
using System;
using System.IO;
using System.Net.Http;
using Android.Runtime;

namespace Java.Net
{
    /// <summary>
    /// <c>java.net.URL</c>.
    /// </summary>
    [Register("java/net/URL", DoNotGenerateAcw = true)]
    public sealed partial class URL : Java.Lang.Object
    {
        readonly Uri uri;

        /// <summary>
        /// The address <paramref name="spec"/>.
        /// </summary>
        public URL(string spec)
        {
            if (spec == null || !Uri.TryCreate(spec, UriKind.Absolute, out uri))
            {
                throw new MalformedURLException("no protocol: " + spec);
            }
        }

        /// <summary>A connection to the address; HTTP and HTTPS give an <see cref="HttpURLConnection"/>.</summary>
        public URLConnection OpenConnection()
        {
            return new HttpURLConnection(uri);
        }

        /// <summary>The address.</summary>
        public override string ToString()
        {
            return uri.OriginalString;
        }
    }

    /// <summary>
    /// <c>java.net.URLConnection</c>.
    /// </summary>
    [Register("java/net/URLConnection", DoNotGenerateAcw = true)]
    public abstract partial class URLConnection : Java.Lang.Object
    {
        /// <summary>True when the connection is used for input.</summary>
        public virtual bool DoInput { get; set; } = true;

        /// <summary>Opens the connection.</summary>
        public abstract void Connect();

        /// <summary>The body of the response.</summary>
        public abstract Stream InputStream { get; }
    }

    /// <summary>
    /// <c>java.net.HttpURLConnection</c>: a GET request through <see cref="HttpClient"/>.
    /// </summary>
    [Register("java/net/HttpURLConnection", DoNotGenerateAcw = true)]
    public partial class HttpURLConnection : URLConnection
    {
        static readonly HttpClient client = new HttpClient();

        readonly Uri uri;
        HttpResponseMessage response;

        internal HttpURLConnection(Uri uri)
        {
            this.uri = uri;
        }

        /// <summary>Sends the request and reads the response head.</summary>
        public override void Connect()
        {
            if (response != null)
            {
                return;
            }
            try
            {
                response = client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
            }
            catch (HttpRequestException e)
            {
                throw new Java.IO.IOException(e.Message);
            }
        }

        /// <summary>The body of the response; fails as Java does for an error status.</summary>
        public override Stream InputStream
        {
            get
            {
                Connect();
                if ((int)response.StatusCode >= 400)
                {
                    throw new Java.IO.FileNotFoundException(uri.ToString());
                }
                return response.Content.ReadAsStream();
            }
        }

        /// <summary>Closes the connection.</summary>
        protected override void Dispose(bool disposing)
        {
            response?.Dispose();
            response = null;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// <c>java.net.MalformedURLException</c>.
    /// </summary>
    [Register("java/net/MalformedURLException", DoNotGenerateAcw = true)]
    public partial class MalformedURLException : Java.IO.IOException
    {
        /// <summary>An exception with <paramref name="message"/>.</summary>
        public MalformedURLException(string message) : base(message) { }
    }
}
