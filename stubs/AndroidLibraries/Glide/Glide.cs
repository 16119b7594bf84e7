// Stand-in for Glide (Xamarin.Android.Glide binding): com.bumptech.glide Glide, RequestManager and
// RequestBuilder. Images are not decoded or drawn on this device: a request is taken as loaded, and on
// the UI thread its listener is told that the (empty) resource is ready, as Glide tells it after a
// load.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide
{
    /// <summary>
    /// The entry point of Glide.
    /// </summary>
    [Register("com/bumptech/glide/Glide", DoNotGenerateAcw = true)]
    public partial class Glide : Java.Lang.Object
    {
        /// <summary>
        /// The request manager of <paramref name="context"/>.
        /// </summary>
        public static RequestManager With(Context context)
        {
            return new RequestManager();
        }

        /// <summary>
        /// The request manager of <paramref name="activity"/>.
        /// </summary>
        public static RequestManager With(Activity activity)
        {
            return new RequestManager();
        }

        /// <summary>
        /// The request manager of <paramref name="activity"/>.
        /// </summary>
        public static RequestManager With(AndroidX.Fragment.App.FragmentActivity activity)
        {
            return new RequestManager();
        }

        /// <summary>
        /// The request manager of <paramref name="view"/>.
        /// </summary>
        public static RequestManager With(View view)
        {
            return new RequestManager();
        }
    }

    /// <summary>
    /// Starts image requests.
    /// </summary>
    [Register("com/bumptech/glide/RequestManager", DoNotGenerateAcw = true)]
    public partial class RequestManager : Java.Lang.Object
    {
        internal RequestManager()
        {
        }

        /// <summary>
        /// A request for the image at the path or URL <paramref name="model"/>.
        /// </summary>
        public RequestBuilder Load(string model)
        {
            return new RequestBuilder(model);
        }

        /// <summary>
        /// A request for the drawable resource <paramref name="resourceId"/>.
        /// </summary>
        public RequestBuilder Load(int resourceId)
        {
            return new RequestBuilder(resourceId);
        }

        /// <summary>
        /// A builder for an animated GIF.
        /// </summary>
        public RequestBuilder AsGif()
        {
            return new RequestBuilder(null);
        }
    }

    /// <summary>
    /// One image request being set up.
    /// </summary>
    [Register("com/bumptech/glide/RequestBuilder", DoNotGenerateAcw = true)]
    public partial class RequestBuilder : Java.Lang.Object
    {
        private Java.Lang.Object model;
        private IRequestListener listener;

        internal RequestBuilder(Java.Lang.Object model)
        {
            this.model = model;
        }

        /// <summary>
        /// Sets the image to load: the drawable resource <paramref name="resourceId"/>.
        /// </summary>
        public RequestBuilder Load(int resourceId)
        {
            model = resourceId;
            return this;
        }

        /// <summary>
        /// Applies options (transformations, size, caching).
        /// </summary>
        public RequestBuilder Apply(RequestOptions options)
        {
            return this;
        }

        /// <summary>
        /// Sets the listener told of the outcome.
        /// </summary>
        public RequestBuilder Listener(IRequestListener requestListener)
        {
            listener = requestListener;
            return this;
        }

        /// <summary>
        /// Loads into <paramref name="view"/>; the listener is told on the UI thread.
        /// </summary>
        public ITarget Into(ImageView view)
        {
            var target = new ImageViewTarget();
            if (listener != null)
            {
                var requestListener = listener;
                var requestModel = model;
                new Handler(Looper.MainLooper).Post(() => requestListener.OnResourceReady(null, requestModel, target, Bumptech.Glide.Load.DataSource.Local, true));
            }

            return target;
        }
    }
}

namespace Bumptech.Glide.Request.Target
{
    /// <summary>
    /// Where a loaded image goes.
    /// </summary>
    [Register("com/bumptech/glide/request/target/Target")]
    public partial interface ITarget : IJavaObject
    {
    }

    /// <summary>
    /// An ImageView as the target of a request.
    /// </summary>
    internal sealed class ImageViewTarget : Java.Lang.Object, ITarget
    {
    }
}
