// Stand-in for the Android platform (Xamarin.Android binding): the members of android.graphics types that take
// the application's resources or assets (Typeface.CreateFromAsset, BitmapFactory.DecodeResource,
// BitmapDrawable(Resources, Bitmap)).
using System;

namespace Android.Graphics
{
    public partial class Typeface
    {
        /// <summary>A typeface read from the application's assets.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            return new Typeface(path, TypefaceStyle.Normal);
        }
    }

    public partial class BitmapFactory
    {
        /// <summary>Decodes an image resource; the stand-in's drawables are blank, so null.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            return null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class BitmapDrawable
    {
        /// <summary>Creates a drawable of <paramref name="bitmap"/> for <paramref name="res"/>.</summary>
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }
    }
}
