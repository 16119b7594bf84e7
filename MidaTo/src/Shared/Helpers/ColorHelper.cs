/*
 * Supplies colors as ARGB values: a fixed color for one named use, and random picks from a
 * five-entry palette that never return the same entry twice in a row.
 */
using System;

namespace MidaTo.Shared.Helpers
{
    public static class ColorHelper
    {
        private static MidaToColor[] palette = new MidaToColor[]
        {
            new MidaToColor(255, 255, 226, 117),
            new MidaToColor(255, 239, 187, 169),
            new MidaToColor(255, 138, 207, 255),
            new MidaToColor(255, 171, 209, 153),
            new MidaToColor(255, 255, 196, 113),
        };

        private static Random random = new Random();
        /// <summary>
        /// Starts at 0, so the first random pick can never be the palette's first entry.
        /// </summary>
        private static int previousColorIndex;

        private static MidaToColor workhourRegistrationSelfOnChartColor = new MidaToColor(255, 199, 199, 199);

        public static MidaToColor GetSpecificColor(SpecificColorType specificColorType)
        {
            switch (specificColorType)
            {
                case SpecificColorType.WorkhourRegistrationSelfOnChart:
                    return workhourRegistrationSelfOnChartColor;
            }

            // Any other type gets all four channels zero, which is fully transparent.
            return new MidaToColor(0, 0, 0, 0);
        }

        public static MidaToColor GetRandomColor()
        {
            int colorIndex = -1;

            // Redraws until the index differs from the last one. This needs at least two palette
            // entries, or the loop never ends.
            do
            {
                colorIndex = random.Next(0, palette.Length);
            } 
            while (colorIndex == previousColorIndex);

            previousColorIndex = colorIndex;

            return palette[colorIndex];
        }
    }

    /// <summary>
    /// Four channels in constructor order a, r, g, b, stored as given without range checks.
    /// </summary>
    public struct MidaToColor
    {
        private int a;
        private int r;
        private int g;
        private int b;

        public int A { get { return a; } }
        public int R { get { return r; } }
        public int G { get { return g; } }
        public int B { get { return b; } }

        public MidaToColor(int a, int r, int g, int b)
        {
            this.a = a;
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }
}
