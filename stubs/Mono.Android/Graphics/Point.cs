// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Point, Android.Graphics.PointF.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A point with integer coordinates.
    /// </summary>
    public partial class Point : Java.Lang.Object
    {
        /// <summary>Creates the point (0, 0).</summary>
        public Point()
        {
        }

        /// <summary>Creates a point.</summary>
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>The x coordinate.</summary>
        public int X { get; set; }

        /// <summary>The y coordinate.</summary>
        public int Y { get; set; }
    }

    /// <summary>
    /// A point with float coordinates.
    /// </summary>
    public partial class PointF : Java.Lang.Object
    {
        /// <summary>Creates the point (0, 0).</summary>
        public PointF()
        {
        }

        /// <summary>Creates a point.</summary>
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>The x coordinate.</summary>
        public float X { get; set; }

        /// <summary>The y coordinate.</summary>
        public float Y { get; set; }

        /// <summary>Sets both coordinates.</summary>
        public void Set(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
