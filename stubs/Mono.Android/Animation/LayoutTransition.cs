// Stand-in for the Android platform (Xamarin.Android binding): Android.Animation.LayoutTransition and
// LayoutTransitionType. Layout changes happen at once; the transition keeps its settings only.
using System;
using System.Collections.Generic;

namespace Android.Animation
{
    /// <summary>
    /// The kinds of layout changes.
    /// </summary>
    public enum LayoutTransitionType
    {
        /// <summary>Other views move as a view appears.</summary>
        ChangeAppearing = 0,
        /// <summary>Other views move as a view disappears.</summary>
        ChangeDisappearing = 1,
        /// <summary>A view appears.</summary>
        Appearing = 2,
        /// <summary>A view disappears.</summary>
        Disappearing = 3,
        /// <summary>Views move for another reason.</summary>
        Changing = 4,
    }

    /// <summary>
    /// Animates the changes of a view group's layout.
    /// </summary>
    public partial class LayoutTransition : Java.Lang.Object
    {
        private readonly Dictionary<LayoutTransitionType, long> durations = new Dictionary<LayoutTransitionType, long>();
        private readonly Dictionary<LayoutTransitionType, long> delays = new Dictionary<LayoutTransitionType, long>();
        private readonly HashSet<LayoutTransitionType> enabled = new HashSet<LayoutTransitionType>
        {
            LayoutTransitionType.ChangeAppearing,
            LayoutTransitionType.ChangeDisappearing,
            LayoutTransitionType.Appearing,
            LayoutTransitionType.Disappearing,
        };

        /// <summary>Creates a transition.</summary>
        public LayoutTransition()
        {
        }

        /// <summary>Enables a kind of change.</summary>
        public void EnableTransitionType(LayoutTransitionType transitionType)
        {
            enabled.Add(transitionType);
        }

        /// <summary>The duration of a kind of change in ms.</summary>
        public long GetDuration(LayoutTransitionType transitionType)
        {
            return durations.TryGetValue(transitionType, out long duration) ? duration : 300;
        }

        /// <summary>Sets the duration of every kind of change.</summary>
        public void SetDuration(long duration)
        {
            foreach (LayoutTransitionType type in Enum.GetValues(typeof(LayoutTransitionType)))
            {
                durations[type] = duration;
            }
        }

        /// <summary>Sets the duration of a kind of change.</summary>
        public void SetDuration(LayoutTransitionType transitionType, long duration)
        {
            durations[transitionType] = duration;
        }

        /// <summary>Sets the delay of a kind of change.</summary>
        public void SetStartDelay(LayoutTransitionType transitionType, long delay)
        {
            delays[transitionType] = delay;
        }

    }
}
