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
        /// Creates a color state list for a Java reference.
        /// </summary>
        protected ColorStateList(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            states = new int[0][];
            colors = new int[0];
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

        /// <summary>
        /// Whether the colors differ by state.
        /// </summary>
        public bool IsStateful => colors.Length > 1;

        /// <summary>
        /// The color of the first state set that the given states match, or <paramref name="defaultColor"/>.
        /// </summary>
        public int GetColorForState(int[] stateSet, Color defaultColor)
        {
            stateSet = stateSet ?? new int[0];
            for (int i = 0; i < states.Length && i < colors.Length; i++)
            {
                bool match = true;
                foreach (int state in states[i])
                {
                    bool wanted = state > 0;
                    bool present = Array.IndexOf(stateSet, Math.Abs(state)) >= 0;
                    if (wanted != present)
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    return colors[i];
                }
            }
            return defaultColor.ToArgb();
        }
    }
}
