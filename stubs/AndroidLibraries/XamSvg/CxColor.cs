// Stand-in for XamSvg (the SVG library the app binds): XamSvg.Shared.Cross.CxColor, a colour that colour
// mappers take and return. SVG images are not rendered on this device.
namespace XamSvg.Shared.Cross
{
    /// <summary>
    /// A colour of an SVG.
    /// </summary>
    public partial struct CxColor
    {
        /// <summary>
        /// A colour from its alpha, red, green and blue parts.
        /// </summary>
        public CxColor(int a, int r, int g, int b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary>The alpha part.</summary>
        public int A { get; }

        /// <summary>The red part.</summary>
        public int R { get; }

        /// <summary>The green part.</summary>
        public int G { get; }

        /// <summary>The blue part.</summary>
        public int B { get; }
    }
}
