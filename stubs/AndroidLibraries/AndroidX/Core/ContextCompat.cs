// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.content.ContextCompat and
// androidx.core.content.res.ResourcesCompat. They hand the call to the platform, as the library does
// on current Android versions; the permission check is answered by the device.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Context helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
    public partial class ContextCompat : Java.Lang.Object
    {
        /// <summary>
        /// Whether <paramref name="permission"/> is granted to the app.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }

        /// <summary>
        /// The colour resource <paramref name="id"/> as an ARGB value.
        /// </summary>
        public static int GetColor(Context context, int id)
        {
            return context.GetColor(id);
        }

        /// <summary>
        /// The colour state list resource <paramref name="id"/>.
        /// </summary>
        public static ColorStateList GetColorStateList(Context context, int id)
        {
            return context.Resources.GetColorStateList(id);
        }

        /// <summary>
        /// The drawable resource <paramref name="id"/>.
        /// </summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            return context.GetDrawable(id);
        }
    }
}

namespace AndroidX.Core.Content.Resources
{
    /// <summary>
    /// Resource helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/content/res/ResourcesCompat", DoNotGenerateAcw = true)]
    public partial class ResourcesCompat : Java.Lang.Object
    {
        /// <summary>
        /// The drawable resource <paramref name="id"/> for <paramref name="theme"/>.
        /// </summary>
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme)
        {
            return res.GetDrawable(id, theme);
        }
    }
}
