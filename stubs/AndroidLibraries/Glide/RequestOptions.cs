// Stand-in for Glide (Xamarin.Android.Glide binding): com.bumptech.glide.request RequestOptions and
// RequestListener, com.bumptech.glide.load DataSource and Key, com.bumptech.glide.load.engine
// GlideException and DiskCacheStrategy, com.bumptech.glide.signature.ObjectKey. Options are accepted
// and have no effect, as nothing is decoded or drawn.
using Android.Graphics.Drawables;
using Android.Runtime;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide.Request
{
    /// <summary>
    /// Told when a request fails or its image is ready.
    /// </summary>
    [Register("com/bumptech/glide/request/RequestListener")]
    public partial interface IRequestListener : IJavaObject
    {
        /// <summary>
        /// Called when the load failed; true if the listener handled it.
        /// </summary>
        bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource);

        /// <summary>
        /// Called when the image is ready; true if the listener put it on the target itself.
        /// </summary>
        bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, DataSource dataSource, bool isFirstResource);
    }

    /// <summary>
    /// How an image is transformed, sized and cached.
    /// </summary>
    [Register("com/bumptech/glide/request/RequestOptions", DoNotGenerateAcw = true)]
    public partial class RequestOptions : Java.Lang.Object
    {
        /// <summary>Options that crop the image to fill the view.</summary>
        public static RequestOptions CenterCropTransform()
        {
            return new RequestOptions();
        }

        /// <summary>Options that fit the image inside the view without enlarging it.</summary>
        public static RequestOptions CenterInsideTransform()
        {
            return new RequestOptions();
        }

        /// <summary>Options that crop the image to a circle.</summary>
        public static RequestOptions CircleCropTransform()
        {
            return new RequestOptions();
        }

        /// <summary>Options that fit the image inside the view.</summary>
        public static RequestOptions FitCenterTransform()
        {
            return new RequestOptions();
        }

        /// <summary>Options that load the image at <paramref name="width"/> by <paramref name="height"/>.</summary>
        public static RequestOptions OverrideOf(int width, int height)
        {
            return new RequestOptions();
        }

        /// <summary>Crops the image to fill the view.</summary>
        public RequestOptions CenterCrop()
        {
            return this;
        }

        /// <summary>Loads the image at <paramref name="width"/> by <paramref name="height"/>.</summary>
        public RequestOptions Override(int width, int height)
        {
            return this;
        }

        /// <summary>Shows <paramref name="drawable"/> while loading.</summary>
        public RequestOptions Placeholder(Drawable drawable)
        {
            return this;
        }

        /// <summary>Sets how the disk cache is used.</summary>
        public RequestOptions SetDiskCacheStrategy(DiskCacheStrategy strategy)
        {
            return this;
        }

        /// <summary>Sets the key that tells versions of the same image apart.</summary>
        public RequestOptions SetSignature(IKey signature)
        {
            return this;
        }

        /// <summary>Whether the memory cache is skipped.</summary>
        public RequestOptions SkipMemoryCache(bool skip)
        {
            return this;
        }
    }
}

namespace Bumptech.Glide.Load
{
    /// <summary>
    /// Where a loaded image came from.
    /// </summary>
    [Register("com/bumptech/glide/load/DataSource", DoNotGenerateAcw = true)]
    public sealed partial class DataSource : Java.Lang.Object
    {
        private DataSource()
        {
        }

        /// <summary>The image came from the device.</summary>
        public static DataSource Local { get; } = new DataSource();
    }

    /// <summary>
    /// A cache key.
    /// </summary>
    [Register("com/bumptech/glide/load/Key")]
    public partial interface IKey : IJavaObject
    {
    }
}

namespace Bumptech.Glide.Load.Engine
{
    /// <summary>
    /// Why a load failed.
    /// </summary>
    [Register("com/bumptech/glide/load/engine/GlideException", DoNotGenerateAcw = true)]
    public sealed partial class GlideException : Java.Lang.Exception
    {
        /// <summary>
        /// Creates the failure.
        /// </summary>
        public GlideException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// How the disk cache is used.
    /// </summary>
    [Register("com/bumptech/glide/load/engine/DiskCacheStrategy", DoNotGenerateAcw = true)]
    public abstract partial class DiskCacheStrategy : Java.Lang.Object
    {
        /// <summary>Nothing is cached on disk.</summary>
        public static DiskCacheStrategy None { get; } = new NoCache();

        private sealed class NoCache : DiskCacheStrategy
        {
        }
    }
}

namespace Bumptech.Glide.Signature
{
    /// <summary>
    /// A cache key made of any object.
    /// </summary>
    [Register("com/bumptech/glide/signature/ObjectKey", DoNotGenerateAcw = true)]
    public sealed partial class ObjectKey : Java.Lang.Object, IKey
    {
        /// <summary>
        /// Creates the key of <paramref name="obj"/>.
        /// </summary>
        public ObjectKey(Java.Lang.Object obj)
        {
        }
    }
}

namespace Bumptech.Glide.Load.Resource.Drawable
{
    /// <summary>
    /// How a drawable is shown when it is ready. The app names its namespace only.
    /// </summary>
    [Register("com/bumptech/glide/load/resource/drawable/DrawableTransitionOptions", DoNotGenerateAcw = true)]
    public sealed partial class DrawableTransitionOptions : Java.Lang.Object
    {
    }
}
