// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Path (nothing is drawn).
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A geometric path; the stand-in only remembers whether it has segments.
    /// </summary>
    public partial class Path : Java.Lang.Object
    {
        /// <summary>Creates an empty path.</summary>
        public Path()
        {
        }

        /// <summary>Whether the path has no segments.</summary>
        public bool IsEmpty { get; private set; } = true;

        /// <summary>Clears the path.</summary>
        public void Reset()
        {
            IsEmpty = true;
        }

        /// <summary>Starts a contour at (x, y).</summary>
        public void MoveTo(float x, float y)
        {
            IsEmpty = false;
        }

        /// <summary>Adds a line to (x, y).</summary>
        public void LineTo(float x, float y)
        {
            IsEmpty = false;
        }

        /// <summary>Adds a quadratic curve.</summary>
        public void QuadTo(float x1, float y1, float x2, float y2)
        {
            IsEmpty = false;
        }

        /// <summary>Adds an arc.</summary>
        public void ArcTo(RectF oval, float startAngle, float sweepAngle)
        {
            IsEmpty = false;
        }

        /// <summary>Closes the current contour.</summary>
        public void Close()
        {
        }
    }
}
