// Stand-in for the Android platform (Xamarin.Android binding): android.view.animation. Nothing is
// drawn, so an animation started on a view runs to its end on the UI thread right after the call:
// AnimationStart, the final transformation (ApplyTransformation at time 1), then AnimationEnd.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views.Animations
{
    /// <summary>
    /// How the values of an animation are read.
    /// </summary>
    public enum Dimension
    {
        /// <summary>In pixels.</summary>
        Absolute = 0,
        /// <summary>As a share of the view's size.</summary>
        RelativeToSelf = 1,
    }

    /// <summary>
    /// The transformation an animation applies at a time.
    /// </summary>
    public partial class Transformation : Java.Lang.Object
    {
        /// <summary>Creates an identity transformation.</summary>
        public Transformation()
        {
        }

        /// <summary>The opacity.</summary>
        public float Alpha { get; set; } = 1f;

        /// <summary>The matrix.</summary>
        public Android.Graphics.Matrix Matrix { get; } = new Android.Graphics.Matrix();

        /// <summary>Back to the identity.</summary>
        public void Clear()
        {
            Alpha = 1f;
        }
    }

    /// <summary>
    /// Maps the elapsed share of an animation to the share of its change.
    /// </summary>
    public partial interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    /// <summary>
    /// An interpolator that changes at a constant rate.
    /// </summary>
    public partial class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        /// <summary>Creates the interpolator.</summary>
        public LinearInterpolator()
        {
        }

        /// <summary>Creates the interpolator from attributes.</summary>
        public LinearInterpolator(Context context, IAttributeSet attrs)
        {
        }

        /// <summary>The share of the change at an elapsed share.</summary>
        public virtual float GetInterpolation(float input)
        {
            return input;
        }
    }

    /// <summary>
    /// An interpolator that starts slowly and speeds up.
    /// </summary>
    public partial class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        readonly float factor;

        /// <summary>Creates the interpolator.</summary>
        public AccelerateInterpolator()
            : this(1f)
        {
        }

        /// <summary>Creates the interpolator with a factor.</summary>
        public AccelerateInterpolator(float factor)
        {
            this.factor = factor;
        }

        /// <summary>The share of the change at an elapsed share.</summary>
        public virtual float GetInterpolation(float input)
        {
            return factor == 1f ? input * input : (float)Math.Pow(input, 2 * factor);
        }
    }

    /// <summary>
    /// An interpolator that starts fast and slows down.
    /// </summary>
    public partial class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        readonly float factor;

        /// <summary>Creates the interpolator.</summary>
        public DecelerateInterpolator()
            : this(1f)
        {
        }

        /// <summary>Creates the interpolator with a factor.</summary>
        public DecelerateInterpolator(float factor)
        {
            this.factor = factor;
        }

        /// <summary>The share of the change at an elapsed share.</summary>
        public virtual float GetInterpolation(float input)
        {
            return factor == 1f ? 1f - (1f - input) * (1f - input) : (float)(1 - Math.Pow(1 - input, 2 * factor));
        }
    }

    /// <summary>
    /// An animation of a view. Here it runs to its end at once, on the UI thread.
    /// </summary>
    public abstract partial class Animation : Java.Lang.Object
    {
        IAnimationListener listener;
        bool cancelled;

        /// <summary>Creates an animation.</summary>
        public Animation()
        {
        }

        /// <summary>Creates an animation from attributes.</summary>
        public Animation(Context context, IAttributeSet attrs)
        {
        }

        /// <summary>The length in milliseconds.</summary>
        public virtual long Duration { get; set; }

        /// <summary>Whether the end state stays after the end.</summary>
        public virtual bool FillAfter { get; set; }

        /// <summary>Whether FillBefore is taken into account.</summary>
        public virtual bool FillEnabled { get; set; }

        /// <summary>How many times the animation repeats.</summary>
        public virtual int RepeatCount { get; set; }

        /// <summary>The interpolator.</summary>
        public virtual IInterpolator Interpolator { get; set; }

        /// <summary>Whether the animation started.</summary>
        public bool HasStarted { get; private set; }

        /// <summary>Whether the animation ended.</summary>
        public bool HasEnded { get; private set; }

        /// <summary>Whether the animation was initialized.</summary>
        public bool IsInitialized { get; private set; }

        /// <summary>Sets the interpolator from a resource; a linear one here.</summary>
        public void SetInterpolator(Context context, int resID)
        {
            Interpolator = new LinearInterpolator();
        }

        /// <summary>Gives the sizes of the view and its parent.</summary>
        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
            IsInitialized = true;
        }

        /// <summary>Whether the animation changes the view's bounds.</summary>
        public virtual bool WillChangeBounds()
        {
            return true;
        }

        /// <summary>Applies the animation at an interpolated time.</summary>
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        /// <summary>Marks the animation to start on its next frame.</summary>
        public virtual void Start()
        {
            cancelled = false;
            HasEnded = false;
        }

        /// <summary>Cancels the animation.</summary>
        public virtual void Cancel()
        {
            cancelled = true;
        }

        /// <summary>Back to the state before the start.</summary>
        public virtual void Reset()
        {
            HasStarted = false;
            HasEnded = false;
            cancelled = false;
        }

        /// <summary>Raised when the animation starts.</summary>
        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        /// <summary>Raised when the animation ends.</summary>
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        /// <summary>
        /// Queues the run of the animation on the view: start, final state, end.
        /// </summary>
        internal void StartOn(View view)
        {
            cancelled = false;
            HasStarted = false;
            HasEnded = false;
            var parent = view.Parent as View;
            Initialize(view.Width, view.Height, parent?.Width ?? 0, parent?.Height ?? 0);
            Action run = () =>
            {
                if (!cancelled)
                {
                    RunToEnd();
                }
            };
            if (Looper.MainLooper != null)
            {
                new Handler(Looper.MainLooper).Post(run);
            }
            else
            {
                run();
            }
        }

        /// <summary>
        /// Runs the animation at once: start, final transformation, end.
        /// </summary>
        internal virtual void RunToEnd()
        {
            HasStarted = true;
            listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            ApplyTransformation(1f, new Transformation());
            HasEnded = true;
            listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        /// <summary>
        /// Listener of an animation's start, repeat and end.
        /// </summary>
        public partial interface IAnimationListener : IJavaObject
        {
            /// <summary>The animation started.</summary>
            void OnAnimationStart(Animation animation);

            /// <summary>The animation ended.</summary>
            void OnAnimationEnd(Animation animation);
        }

        /// <summary>Arguments of the AnimationStart event.</summary>
        public partial class AnimationStartEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            /// <summary>The animation.</summary>
            public Animation Animation { get; }
        }

        /// <summary>Arguments of the AnimationEnd event.</summary>
        public partial class AnimationEndEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            /// <summary>The animation.</summary>
            public Animation Animation { get; }
        }
    }

    /// <summary>
    /// An animation of the opacity.
    /// </summary>
    public partial class AlphaAnimation : Animation
    {
        /// <summary>Creates an animation from one opacity to another.</summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        /// <summary>The start opacity.</summary>
        public float FromAlpha { get; }

        /// <summary>The end opacity.</summary>
        public float ToAlpha { get; }

        /// <summary>Applies the opacity at an interpolated time.</summary>
        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            t.Alpha = FromAlpha + (ToAlpha - FromAlpha) * interpolatedTime;
        }
    }

    /// <summary>
    /// An animation of the position.
    /// </summary>
    public partial class TranslateAnimation : Animation
    {
        /// <summary>Creates an animation between two offsets in pixels.</summary>
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }

    /// <summary>
    /// An animation of the rotation.
    /// </summary>
    public partial class RotateAnimation : Animation
    {

        /// <summary>Creates an animation between two angles around a pivot of the given kinds.</summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }

    /// <summary>
    /// Animations run together.
    /// </summary>
    public partial class AnimationSet : Animation
    {
        readonly List<Animation> animations = new List<Animation>();

        /// <summary>Creates a set; its interpolator is shared with the children or not.</summary>
        public AnimationSet(bool shareInterpolator)
        {
        }

        /// <summary>The animations of the set.</summary>
        public IList<Animation> Animations => animations;

        /// <summary>Adds an animation to the set.</summary>
        public void AddAnimation(Animation a)
        {
            animations.Add(a);
        }

        /// <summary>Gives the sizes to the children.</summary>
        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
            base.Initialize(width, height, parentWidth, parentHeight);
            foreach (var animation in animations)
            {
                animation.Initialize(width, height, parentWidth, parentHeight);
            }
        }

        internal override void RunToEnd()
        {
            foreach (var animation in animations)
            {
                animation.RunToEnd();
            }
            base.RunToEnd();
        }
    }

    /// <summary>
    /// Loads animations from resources.
    /// </summary>
    public partial class AnimationUtils : Java.Lang.Object
    {

        /// <summary>
        /// The animation of an anim resource; its steps are not read here, so an empty set.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            return new AnimationSet(true);
        }
    }
}
