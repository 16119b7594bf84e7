// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Canvas (nothing is drawn).
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A drawing surface; the stand-in draws nothing and only knows its size.
    /// </summary>
    public partial class Canvas : Java.Lang.Object
    {
        private readonly Bitmap bitmap;
        private int saveCount = 1;

        /// <summary>Creates a canvas without a bitmap.</summary>
        public Canvas()
        {
        }

        /// <summary>Creates a canvas drawing into <paramref name="bitmap"/>.</summary>
        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        /// <summary>The width of the surface.</summary>
        public int Width => bitmap?.Width ?? 0;

        /// <summary>The height of the surface.</summary>
        public int Height => bitmap?.Height ?? 0;

        /// <summary>The bounds of the clip.</summary>
        public Rect ClipBounds => new Rect(0, 0, Width, Height);

        /// <summary>Saves the matrix and clip.</summary>
        public int Save()
        {
            return saveCount++;
        }

        /// <summary>Restores the matrix and clip.</summary>
        public void Restore()
        {
            if (saveCount > 1)
            {
                saveCount--;
            }
        }

        /// <summary>Translates the matrix.</summary>
        public void Translate(float dx, float dy)
        {
        }

        /// <summary>Scales the matrix.</summary>
        public void Scale(float sx, float sy)
        {
        }

        /// <summary>Rotates the matrix.</summary>
        public void Rotate(float degrees)
        {
        }

        /// <summary>Fills with a colour.</summary>
        public void DrawColor(Color color)
        {
        }

        /// <summary>Fills with a colour and a mode.</summary>
        public void DrawColor(Color color, PorterDuff.Mode mode)
        {
        }

        /// <summary>Draws an arc.</summary>
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
        }

        /// <summary>Draws a bitmap at (left, top).</summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        /// <summary>Draws a bitmap through a matrix.</summary>
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
        }

        /// <summary>Draws a part of a bitmap into a rectangle.</summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
        }

        /// <summary>Draws a part of a bitmap into a rectangle.</summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
        }

        /// <summary>Draws a circle.</summary>
        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        /// <summary>Draws a path.</summary>
        public void DrawPath(Path path, Paint paint)
        {
        }

        /// <summary>Draws a rectangle.</summary>
        public void DrawRect(Rect r, Paint paint)
        {
        }

        /// <summary>Draws a rectangle.</summary>
        public void DrawRect(RectF rect, Paint paint)
        {
        }

        /// <summary>Draws a rectangle.</summary>
        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        /// <summary>Draws a rounded rectangle.</summary>
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }

        /// <summary>Draws text.</summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
        }
    }
}
