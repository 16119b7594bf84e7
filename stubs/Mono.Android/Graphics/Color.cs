// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Color, the ARGB colour value.
using System;
using System.Globalization;

namespace Android.Graphics
{
    /// <summary>
    /// A colour as 32-bit ARGB, with the arithmetic of android.graphics.Color.
    /// </summary>
    public partial struct Color : IEquatable<Color>
    {
        private readonly uint argb;

        /// <summary>
        /// Creates a colour from a packed ARGB value.
        /// </summary>
        public Color(int argb)
        {
            this.argb = unchecked((uint)argb);
        }

        /// <summary>
        /// Creates an opaque colour from its components.
        /// </summary>
        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        /// <summary>
        /// Creates a colour from its components.
        /// </summary>
        public Color(byte r, byte g, byte b, byte a)
        {
            argb = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        /// <summary>
        /// Creates an opaque colour from its components (each 0 to 255).
        /// </summary>
        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// Creates a colour from its components (each 0 to 255).
        /// </summary>
        public Color(int r, int g, int b, int a)
            : this((byte)r, (byte)g, (byte)b, (byte)a)
        {
        }

        /// <summary>The alpha component.</summary>
        public byte A => (byte)(argb >> 24);

        /// <summary>The red component.</summary>
        public byte R => (byte)(argb >> 16);

        /// <summary>The green component.</summary>
        public byte G => (byte)(argb >> 8);

        /// <summary>The blue component.</summary>
        public byte B => (byte)argb;

        /// <summary>
        /// The packed ARGB value.
        /// </summary>
        public int ToArgb()
        {
            return unchecked((int)argb);
        }

        /// <summary>
        /// A colour from alpha, red, green and blue.
        /// </summary>
        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha);
        }

        /// <summary>
        /// An opaque colour from red, green and blue.
        /// </summary>
        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(red, green, blue);
        }

        /// <summary>
        /// Parses "#RRGGBB", "#AARRGGBB" or a colour name (red, blue, green, black, white, gray, grey,
        /// lightgray, darkgray, yellow, cyan, magenta, aqua, fuchsia, lime, maroon, navy, olive,
        /// purple, silver, teal, transparent), as android.graphics.Color.parseColor does.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                throw new ArgumentException("Unknown color");
            }
            if (colorString[0] == '#')
            {
                string hex = colorString.Substring(1);
                if (!long.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long value))
                {
                    throw new ArgumentException("Unknown color");
                }
                if (hex.Length == 6)
                {
                    return new Color(unchecked((int)(value | 0xFF000000L)));
                }
                if (hex.Length == 8)
                {
                    return new Color(unchecked((int)value));
                }
                throw new ArgumentException("Unknown color");
            }
            switch (colorString.ToLowerInvariant())
            {
                case "black": return Black;
                case "darkgray": return new Color(unchecked((int)0xFF444444));
                case "gray": case "grey": return new Color(unchecked((int)0xFF888888));
                case "lightgray": case "lightgrey": return new Color(unchecked((int)0xFFCCCCCC));
                case "white": return White;
                case "red": return Red;
                case "green": return new Color(unchecked((int)0xFF00FF00));
                case "blue": return Blue;
                case "yellow": return Yellow;
                case "cyan": case "aqua": return new Color(unchecked((int)0xFF00FFFF));
                case "magenta": case "fuchsia": return new Color(unchecked((int)0xFFFF00FF));
                case "lime": return new Color(unchecked((int)0xFF00FF00));
                case "maroon": return new Color(unchecked((int)0xFF800000));
                case "navy": return new Color(unchecked((int)0xFF000080));
                case "olive": return new Color(unchecked((int)0xFF808000));
                case "purple": return new Color(unchecked((int)0xFF800080));
                case "silver": return new Color(unchecked((int)0xFFC0C0C0));
                case "teal": return new Color(unchecked((int)0xFF008080));
                case "transparent": return Transparent;
            }
            throw new ArgumentException("Unknown color");
        }

        /// <summary>Transparent black.</summary>
        public static Color Transparent => new Color(0);

        /// <summary>Black.</summary>
        public static Color Black => new Color(unchecked((int)0xFF000000));

        /// <summary>White.</summary>
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        /// <summary>Red.</summary>
        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        /// <summary>Green.</summary>
        public static Color Green => new Color(unchecked((int)0xFF008000));

        /// <summary>Blue.</summary>
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));

        /// <summary>Yellow.</summary>
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));

        /// <summary>Orange.</summary>
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));

        /// <summary>Gray.</summary>
        public static Color Gray => new Color(unchecked((int)0xFF808080));

        /// <summary>Dark gray.</summary>
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));

        /// <summary>Light gray.</summary>
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        /// <summary>
        /// The packed ARGB value.
        /// </summary>
        public static implicit operator int(Color color)
        {
            return color.ToArgb();
        }

        /// <summary>Equal when the ARGB values are equal.</summary>
        public static bool operator ==(Color left, Color right) => left.argb == right.argb;

        /// <summary>Different when the ARGB values differ.</summary>
        public static bool operator !=(Color left, Color right) => left.argb != right.argb;

        /// <inheritdoc/>
        public bool Equals(Color other) => argb == other.argb;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is Color other && Equals(other);

        /// <inheritdoc/>
        public override int GetHashCode() => (int)argb;

        /// <inheritdoc/>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Color [A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
    }
}
