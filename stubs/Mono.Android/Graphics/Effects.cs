// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics shaders, colour filters,
// transfer modes and path effects (Shader, BitmapShader, LinearGradient, ColorFilter, PorterDuff,
// PorterDuffXfermode, PorterDuffColorFilter, ColorMatrix, ColorMatrixColorFilter, PathEffect,
// DashPathEffect); they only carry their arguments.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// Base of the shaders.
    /// </summary>
    public partial class Shader : Java.Lang.Object
    {
        /// <summary>
        /// How a shader repeats outside its bounds.
        /// </summary>
        public sealed partial class TileMode : Java.Lang.Object
        {
            private TileMode()
            {
            }

            /// <summary>Repeat the edge colour.</summary>
            public static TileMode Clamp { get; } = new TileMode();

            /// <summary>Repeat the image.</summary>
            public static TileMode Repeat { get; } = new TileMode();

        }

        /// <summary>Creates a shader.</summary>
        public Shader()
        {
        }

        /// <summary>Sets the local matrix.</summary>
        public void SetLocalMatrix(Matrix localM)
        {
        }
    }

    /// <summary>
    /// A shader drawing a bitmap.
    /// </summary>
    public partial class BitmapShader : Shader
    {
        /// <summary>Creates a bitmap shader.</summary>
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY)
        {
        }
    }

    /// <summary>
    /// A linear gradient shader.
    /// </summary>
    public partial class LinearGradient : Shader
    {
        /// <summary>Creates a two-colour gradient.</summary>
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
        }

        /// <summary>Creates a gradient of several colours.</summary>
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
        }
    }

    /// <summary>
    /// Base of the colour filters.
    /// </summary>
    public partial class ColorFilter : Java.Lang.Object
    {
        /// <summary>Creates a colour filter.</summary>
        public ColorFilter()
        {
        }
    }

    /// <summary>
    /// A colour filter with a Porter-Duff mode.
    /// </summary>
    public partial class PorterDuffColorFilter : ColorFilter
    {
        /// <summary>Creates the filter.</summary>
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    /// <summary>
    /// A 4x5 colour matrix.
    /// </summary>
    public partial class ColorMatrix : Java.Lang.Object
    {
        /// <summary>Creates the identity colour matrix.</summary>
        public ColorMatrix()
        {
        }

        /// <summary>Creates a colour matrix from 20 values.</summary>
        public ColorMatrix(float[] src)
        {
        }

    }

    /// <summary>
    /// A colour filter with a colour matrix.
    /// </summary>
    public partial class ColorMatrixColorFilter : ColorFilter
    {
        /// <summary>Creates the filter from a colour matrix.</summary>
        public ColorMatrixColorFilter(ColorMatrix matrix)
        {
        }

        /// <summary>Creates the filter from 20 values.</summary>
        public ColorMatrixColorFilter(float[] array)
        {
        }
    }

    /// <summary>
    /// Porter-Duff compositing.
    /// </summary>
    public partial class PorterDuff : Java.Lang.Object
    {
        /// <summary>
        /// The compositing modes.
        /// </summary>
        public sealed partial class Mode : Java.Lang.Object
        {
            private Mode()
            {
            }

            /// <summary>Clear.</summary>
            public static Mode Clear { get; } = new Mode();
            /// <summary>Source atop.</summary>
            public static Mode SrcAtop { get; } = new Mode();
            /// <summary>Multiply.</summary>
            public static Mode Multiply { get; } = new Mode();
            /// <summary>Screen.</summary>
            public static Mode Screen { get; } = new Mode();
            /// <summary>Overlay.</summary>
            public static Mode Overlay { get; } = new Mode();
        }
    }

    /// <summary>
    /// Base of the transfer modes.
    /// </summary>
    public partial class Xfermode : Java.Lang.Object
    {
        /// <summary>Creates a transfer mode.</summary>
        public Xfermode()
        {
        }
    }

    /// <summary>
    /// A Porter-Duff transfer mode.
    /// </summary>
    public partial class PorterDuffXfermode : Xfermode
    {
        /// <summary>Creates the transfer mode.</summary>
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
        }
    }

    /// <summary>
    /// Base of the path effects.
    /// </summary>
    public partial class PathEffect : Java.Lang.Object
    {
        /// <summary>Creates a path effect.</summary>
        public PathEffect()
        {
        }
    }

    /// <summary>
    /// A dashed line.
    /// </summary>
    public partial class DashPathEffect : PathEffect
    {
        /// <summary>Creates a dash effect.</summary>
        public DashPathEffect(float[] intervals, float phase)
        {
        }
    }
}
