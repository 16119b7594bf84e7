using System;
using System.IO;
using System.Threading.Tasks;
using global::Android.Net;
using global::Android.Text;
using global::Android.Text.Style;
#if __ANDROID11__
using global::Android.Graphics;
#else
using global::Android.Content;
using global::Android.Graphics;
using System.Net.Http;
using System.Net.Http.Headers;
#endif
using global::Android.OS;
using Java.IO;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Services;
using Uri = global::Android.Net.Uri;
using global::Android.App;
using MidaTo.Android.Services;
using static global::Android.Provider.Telephony;
using adm = global::Android.Manifest;
using AndroidX.Core.Content;
using Vector.Xamarin;

namespace MidaTo.Android
{
    public class MediaService : MediaServiceBase
    {
        private const int MAX_WIDTH = 2600;
        private const int MAX_HEIGHT = 2600;

        #region Protected

        protected override void Init()
        {
            base.Init();
        }

        #region Overrides

        protected override byte[] UserAvatarIconOptimizer(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }

            // Bitmap will contain the actual bitmap to display
            try
            {
                Bitmap bitmap = null;

                using (Bitmap tempBitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length))
                {
                    bitmap = Bitmap.CreateScaledBitmap(tempBitmap, ValueConverterManager.DpToPx(40), ValueConverterManager.DpToPx(40), true);
                    tempBitmap.Recycle();
                }

                if (bitmap != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, stream);
                        return stream.ToArray();
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        public override async Task<byte[]> GetBytesAsync(string url, string[] text = null)
        {
            return await Task.Run(() =>
            {
                var context = BaseManager.CurrentActivity;

                if (!string.IsNullOrEmpty(url) && context != null)
                {
                    if (text == null)
                    {
                        var iconUri = Uri.Parse(url);
                        if (iconUri.Scheme == null)
                        {
                            iconUri = Uri.FromFile(new Java.IO.File(url));
                        }

                        return ImagesManager.BitmapBytesByUri(iconUri, MAX_WIDTH, MAX_HEIGHT);
                    }
                    else
                    {
                        return WriteTextOnImage(url, text);
                    }
                }

                return null;
            });
        }

        public override bool DeleteImageFile(string url)
        {
            var iconUri = Uri.Parse(url);
            if (string.IsNullOrEmpty(iconUri.Scheme))
            {
                iconUri = Uri.FromFile(new Java.IO.File(url));
            }

            string scheme = iconUri.Scheme;

            bool result;
            if ("content".Equals(scheme) || "file".Equals(scheme))
            {
                try
                {
                    result = PhotoManager.DeleteImage(iconUri.Path);
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            else
            {
                return false;
            }

            return result;
        }
      
        #endregion

        #region Private

        private byte[] WriteTextOnImage(string url, string[] text)
        {
            var scale = BaseManager.CurrentActivity.Resources.DisplayMetrics.Density;
            var iconUri = Uri.Parse(url);
            if (string.IsNullOrEmpty(iconUri.Scheme))
            {
                iconUri = Uri.FromFile(new Java.IO.File(url));
            }
            Bitmap bmp = ImagesManager.BitmapByUri(iconUri, MAX_WIDTH, MAX_HEIGHT);

            int boundsWidth = 18;
            var textPaint = new TextPaint(PaintFlags.AntiAlias)
            {
                Color = Color.Rgb(0, 0, 0)
            };
            int textSize = 42;
            textPaint.TextSize = textSize;
            var allText = "";
            text.ForEach(s => allText += s);
            var textBounds = new Rect();
            textPaint.GetTextBounds(allText, 0, allText.Length, textBounds);
            if (textBounds.Width() > bmp.Width)
            {
                allText = "";
                text.ForEach(s => allText += s);
                textPaint.GetTextBounds(allText, 0, allText.Length, textBounds);
            }
            int textWidth = bmp.Width - boundsWidth * 2;
            var textLayout = new StaticLayout(allText, textPaint, textWidth, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);

            int textHeight = textLayout.Height;
            int xsc = boundsWidth;
            int boundsHeight = textHeight + boundsWidth * 2;

            var boundPaint = new Paint();
            boundPaint.Color = Color.Rgb(255, 220, 89);

            Bitmap bmOverlay = Bitmap.CreateBitmap(bmp.Width, bmp.Height + boundsHeight, Bitmap.Config.Argb8888);

            int ysc = bmOverlay.Height - textHeight - boundsWidth;

            Rect bounds = new Rect(0, ysc - boundsWidth, bmOverlay.Width, bmOverlay.Height);

            Canvas canvas = new Canvas(bmOverlay);
            canvas.DrawBitmap(bmp, new Matrix(), new Paint());
            bmp.Dispose();

            canvas.DrawRect(bounds, boundPaint);

            canvas.Save();

            canvas.Translate(xsc, ysc);
            textLayout.Draw(canvas);
            canvas.Restore();

            byte[] data;
            using (var stream = new MemoryStream())
            {
                bmOverlay.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                data = stream.ToArray();
                stream.Flush();
                stream.Close();
            }

            bmOverlay.Dispose();

            return data;
        }
        #endregion

        #endregion
    }
}
