// Stand-in for the Android platform (Xamarin.Android binding): android.view.ViewPropertyAnimator.
// Animations do not run on the device: each property takes its end value at once.
using System;

namespace Android.Views
{
    /// <summary>
    /// Animates properties of a view; here the end values are set at once.
    /// </summary>
    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        Action endAction;

        /// <summary>Sets the end opacity.</summary>
        public ViewPropertyAnimator Alpha(float value)
        {
            view.Alpha = value;
            return this;
        }

        /// <summary>Sets the end horizontal translation.</summary>
        public ViewPropertyAnimator TranslationX(float value)
        {
            view.TranslationX = value;
            return this;
        }

        /// <summary>Sets the end vertical translation.</summary>
        public ViewPropertyAnimator TranslationY(float value)
        {
            view.TranslationY = value;
            return this;
        }

        /// <summary>Sets the end horizontal scale.</summary>
        public ViewPropertyAnimator ScaleX(float value)
        {
            view.ScaleX = value;
            return this;
        }

        /// <summary>Sets the end rotation.</summary>
        public ViewPropertyAnimator Rotation(float value)
        {
            view.Rotation = value;
            return this;
        }

        /// <summary>Sets the duration; nothing runs here.</summary>
        public ViewPropertyAnimator SetDuration(long duration)
        {
            return this;
        }

        /// <summary>Sets the start delay; nothing runs here.</summary>
        public ViewPropertyAnimator SetStartDelay(long startDelay)
        {
            return this;
        }

        /// <summary>Ends the animation at once and runs the end action.</summary>
        public void Start()
        {
            var action = endAction;
            endAction = null;
            action?.Invoke();
        }

        /// <summary>Cancels the animation.</summary>
        public void Cancel()
        {
            endAction = null;
        }
    }
}
