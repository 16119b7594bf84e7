using System;
using global::Android.Graphics;
using global::Android.Views;

namespace MidaTo.Android
{
    /// <summary>
    /// Makes a blurred picture of a view, for the backgrounds of the edit modes of the dashboard:
    /// the view is drawn into a bitmap, which is scaled down and back up so its detail is smoothed.
    /// </summary>
    public static class BlurBuilder
    {
        /// <summary>
        /// The factor the picture is scaled down by; the larger, the stronger the blur.
        /// </summary>
        private const int SCALE = 8;

        /// <summary>
        /// A blurred picture of the view; null while the view has no size.
        /// </summary>
        public static Bitmap Blur(View view)
        {
            if (view.Width <= 0 || view.Height <= 0)
            {
                return null;
            }
            return BlurEx(view, Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888));
        }

        /// <summary>
        /// A blurred picture of the view, drawn into the given bitmap, which must have the view's
        /// size and is reused by the caller.
        /// </summary>
        public static Bitmap BlurEx(View view, Bitmap bitmap)
        {
            var canvas = new Canvas(bitmap);
            view.Draw(canvas);

            var small = Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, bitmap.Width / SCALE), Math.Max(1, bitmap.Height / SCALE), true);
            return Bitmap.CreateScaledBitmap(small, bitmap.Width, bitmap.Height, true);
        }
    }
}
