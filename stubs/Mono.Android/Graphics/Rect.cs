// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Rect, Android.Graphics.RectF.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A rectangle with integer coordinates.
    /// </summary>
    public sealed partial class Rect : Java.Lang.Object
    {
        /// <summary>Creates an empty rectangle.</summary>
        public Rect()
        {
        }

        /// <summary>Creates a rectangle from its sides.</summary>
        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        /// <summary>The left side.</summary>
        public int Left { get; set; }

        /// <summary>The top side.</summary>
        public int Top { get; set; }

        /// <summary>The right side.</summary>
        public int Right { get; set; }

        /// <summary>The bottom side.</summary>
        public int Bottom { get; set; }

        /// <summary>Sets the four sides.</summary>
        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>Right minus left.</summary>
        public int Width()
        {
            return Right - Left;
        }

        /// <summary>Bottom minus top.</summary>
        public int Height()
        {
            return Bottom - Top;
        }

        /// <summary>The horizontal centre.</summary>
        public int CenterX()
        {
            return (Left + Right) >> 1;
        }

        /// <summary>The vertical centre.</summary>
        public int CenterY()
        {
            return (Top + Bottom) >> 1;
        }

        /// <summary>Whether the point lies inside (left and top inclusive).</summary>
        public bool Contains(int x, int y)
        {
            return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }

    /// <summary>
    /// A rectangle with float coordinates.
    /// </summary>
    public partial class RectF : Java.Lang.Object
    {
        /// <summary>Creates an empty rectangle.</summary>
        public RectF()
        {
        }

        /// <summary>Creates a rectangle from its sides.</summary>
        public RectF(float left, float top, float right, float bottom)
        {
            Set(left, top, right, bottom);
        }

        /// <summary>Creates a copy of an integer rectangle.</summary>
        public RectF(Rect r)
        {
            Set(r.Left, r.Top, r.Right, r.Bottom);
        }

        /// <summary>The left side.</summary>
        public float Left { get; set; }

        /// <summary>The top side.</summary>
        public float Top { get; set; }

        /// <summary>The right side.</summary>
        public float Right { get; set; }

        /// <summary>The bottom side.</summary>
        public float Bottom { get; set; }

        /// <summary>Sets the four sides.</summary>
        public void Set(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>Copies another rectangle.</summary>
        public void Set(RectF src)
        {
            Set(src.Left, src.Top, src.Right, src.Bottom);
        }

        /// <summary>Copies an integer rectangle.</summary>
        public void Set(Rect src)
        {
            Set(src.Left, src.Top, src.Right, src.Bottom);
        }

        /// <summary>Right minus left.</summary>
        public float Width()
        {
            return Right - Left;
        }

        /// <summary>Bottom minus top.</summary>
        public float Height()
        {
            return Bottom - Top;
        }

        /// <summary>The horizontal centre.</summary>
        public float CenterX()
        {
            return (Left + Right) * 0.5f;
        }

        /// <summary>The vertical centre.</summary>
        public float CenterY()
        {
            return (Top + Bottom) * 0.5f;
        }

        /// <summary>Whether the point lies inside (left and top inclusive).</summary>
        public bool Contains(float x, float y)
        {
            return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }
}
