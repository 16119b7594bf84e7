// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.ColorStateList.
using System;
using Android.Graphics;
using Android.Runtime;

namespace Android.Content.Res
{
    /// <summary>
    /// Colors by view state.
    /// </summary>
    public partial class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;

        /// <summary>
        /// Creates a list of colors for the given state sets.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors)
        {
            this.states = states ?? new int[0][];
            this.colors = colors ?? new int[0];
        }

        /// <summary>
        /// A list of one color for every state.
        /// </summary>
        public static ColorStateList ValueOf(Color color)
        {
            return new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
        }

        /// <summary>
        /// The color of the empty state set.
        /// </summary>
        public int DefaultColor => colors.Length == 0 ? 0 : colors[colors.Length - 1];
    }
}
