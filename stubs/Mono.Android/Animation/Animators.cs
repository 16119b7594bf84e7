// Stand-in for the Android platform (Xamarin.Android binding): Android.Animation (Animator, ValueAnimator,
// ObjectAnimator, AnimatorSet, ArgbEvaluator, ITypeEvaluator, ITimeInterpolator, AnimatorInflater). There is no
// frame clock: a started animation ends at once, as a message of the UI thread: one Update with the end value
// (the start value when reversed), then AnimationEnd.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Lang;

namespace Android.Animation
{
    /// <summary>
    /// Maps the elapsed fraction of an animation to an interpolated fraction.
    /// </summary>
    public partial interface ITimeInterpolator : Android.Runtime.IJavaObject
    {
        /// <summary>The interpolated fraction.</summary>
        float GetInterpolation(float input);
    }

    /// <summary>
    /// Computes the value between a start and an end.
    /// </summary>
    public partial interface ITypeEvaluator : Android.Runtime.IJavaObject
    {
        /// <summary>The value at <paramref name="fraction"/>.</summary>
        Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue);
    }

    /// <summary>
    /// Interpolates ARGB colours component by component.
    /// </summary>
    public partial class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        /// <summary>Creates the evaluator.</summary>
        public ArgbEvaluator()
        {
        }

        /// <summary>The colour at <paramref name="fraction"/> between two packed colours.</summary>
        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
        {
            int start = (int)startValue;
            int end = (int)endValue;
            int Mix(int shift)
            {
                int a = (start >> shift) & 0xFF;
                int b = (end >> shift) & 0xFF;
                return ((int)System.Math.Round(a + fraction * (b - a)) & 0xFF) << shift;
            }
            return Mix(24) | Mix(16) | Mix(8) | Mix(0);
        }
    }

    /// <summary>
    /// Base of the animators.
    /// </summary>
    public abstract partial class Animator : Java.Lang.Object
    {
        private int run;

        /// <summary>Creates an animator.</summary>
        protected Animator()
        {
        }

        /// <summary>Raised when the animation starts.</summary>
        public event EventHandler AnimationStart;

        /// <summary>Raised when the animation ends.</summary>
        public event EventHandler AnimationEnd;

        /// <summary>Raised when the animation is cancelled.</summary>
        public event EventHandler AnimationCancel;

        /// <summary>Raised when the animation repeats.</summary>
        public event EventHandler AnimationRepeat;

        /// <summary>The duration in ms.</summary>
        public virtual long Duration { get; protected set; } = 300;

        /// <summary>The interpolator.</summary>
        public ITimeInterpolator Interpolator { get; private set; }

        /// <summary>Whether the animation runs.</summary>
        public virtual bool IsRunning { get; private set; }

        /// <summary>Sets the duration.</summary>
        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>Sets the interpolator.</summary>
        public virtual void SetInterpolator(ITimeInterpolator value)
        {
            Interpolator = value;
        }

        /// <summary>Sets the object animated.</summary>
        public virtual void SetTarget(Java.Lang.Object target)
        {
        }

        /// <summary>Starts the animation; it ends at once, as a message of the UI thread.</summary>
        public virtual void Start()
        {
            Begin(false);
        }

        /// <summary>Starts the animation, run backwards in the subclasses that can.</summary>
        protected void Begin(bool reverse)
        {
            int current = ++run;
            IsRunning = true;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Android.App.ApplicationHost.Later(() =>
            {
                if (current != run || !IsRunning)
                {
                    return;
                }
                Finish(reverse, true);
            });
        }

        /// <summary>Ends the animation, at its end value when <paramref name="apply"/>.</summary>
        private void Finish(bool reverse, bool apply)
        {
            if (apply)
            {
                ApplyEnd(reverse);
            }
            IsRunning = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Applies the final (or, reversed, the first) value.</summary>
        protected virtual void ApplyEnd(bool reverse)
        {
        }

        /// <summary>Stops the animation where it is.</summary>
        public virtual void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }
            run++;
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            Finish(false, false);
        }

        /// <summary>Puts the animation at its end now.</summary>
        public virtual void End()
        {
            if (!IsRunning)
            {
                Begin(false);
            }
            run++;
            Finish(false, true);
        }
    }

    /// <summary>
    /// Animates values between a start and an end.
    /// </summary>
    public partial class ValueAnimator : Animator
    {
        /// <summary>
        /// Arguments of the Update event.
        /// </summary>
        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            /// <summary>The animator.</summary>
            public ValueAnimator Animation { get; }
        }

        private Java.Lang.Object[] values = new Java.Lang.Object[0];
        private ITypeEvaluator evaluator;

        /// <summary>Creates an animator without values.</summary>
        public ValueAnimator()
        {
        }

        /// <summary>Raised with each new value.</summary>
        public event EventHandler<AnimatorUpdateEventArgs> Update;

        /// <summary>The current value.</summary>
        public Java.Lang.Object AnimatedValue { get; private set; }

        /// <summary>The fraction done.</summary>
        public float AnimatedFraction { get; private set; }

        /// <summary>An animator between int values.</summary>
        public static ValueAnimator OfInt(params int[] values)
        {
            var animator = new ValueAnimator();
            animator.SetIntValues(values);
            return animator;
        }

        /// <summary>An animator between float values.</summary>
        public static ValueAnimator OfFloat(params float[] values)
        {
            var animator = new ValueAnimator();
            animator.SetFloatValues(values);
            return animator;
        }

        /// <summary>An animator between object values through an evaluator.</summary>
        public static ValueAnimator OfObject(ITypeEvaluator evaluator, params Java.Lang.Object[] values)
        {
            var animator = new ValueAnimator();
            animator.SetEvaluator(evaluator);
            animator.SetObjectValues(values);
            return animator;
        }

        /// <summary>Sets int values.</summary>
        public virtual void SetIntValues(params int[] values)
        {
            this.values = values.Select(v => (Java.Lang.Object)v).ToArray();
            AnimatedValue = this.values.FirstOrDefault();
        }

        /// <summary>Sets float values.</summary>
        public virtual void SetFloatValues(params float[] values)
        {
            this.values = values.Select(v => (Java.Lang.Object)v).ToArray();
            AnimatedValue = this.values.FirstOrDefault();
        }

        /// <summary>Sets object values.</summary>
        public virtual void SetObjectValues(params Java.Lang.Object[] values)
        {
            this.values = values ?? new Java.Lang.Object[0];
            AnimatedValue = this.values.FirstOrDefault();
        }

        /// <summary>Sets the evaluator.</summary>
        public void SetEvaluator(ITypeEvaluator value)
        {
            evaluator = value;
        }

        /// <summary>Sets the duration.</summary>
        public new virtual ValueAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        /// <summary>Runs the animation backwards.</summary>
        public virtual void Reverse()
        {
            Begin(true);
        }

        /// <inheritdoc/>
        protected override void ApplyEnd(bool reverse)
        {
            if (values.Length == 0)
            {
                return;
            }
            Java.Lang.Object end = reverse ? values[0] : values[values.Length - 1];
            if (evaluator != null && values.Length > 1)
            {
                end = reverse ? evaluator.Evaluate(0f, values[0], values[1]) : evaluator.Evaluate(1f, values[values.Length - 2], values[values.Length - 1]);
            }
            AnimatedValue = end;
            AnimatedFraction = reverse ? 0f : 1f;
            OnValue();
        }

        /// <summary>Reports the current value to the Update handlers.</summary>
        protected virtual void OnValue()
        {
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }
    }

    /// <summary>
    /// Animates a property of an object.
    /// </summary>
    public sealed partial class ObjectAnimator : ValueAnimator
    {
        private ObjectAnimator()
        {
        }

        /// <summary>The object animated.</summary>
        public Java.Lang.Object Target { get; private set; }

        /// <summary>The name of the property animated.</summary>
        public string PropertyName { get; set; }

        /// <inheritdoc/>
        public override void SetTarget(Java.Lang.Object target)
        {
            Target = target;
        }

        /// <summary>An animator of an int property.</summary>
        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            var animator = new ObjectAnimator { Target = target, PropertyName = propertyName };
            animator.SetIntValues(values);
            return animator;
        }

        /// <summary>An animator of a float property.</summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            var animator = new ObjectAnimator { Target = target, PropertyName = propertyName };
            animator.SetFloatValues(values);
            return animator;
        }

        /// <summary>An animator of a property through an evaluator.</summary>
        public static ObjectAnimator OfObject(Java.Lang.Object target, string propertyName, ITypeEvaluator evaluator, params Java.Lang.Object[] values)
        {
            var animator = new ObjectAnimator { Target = target, PropertyName = propertyName };
            animator.SetEvaluator(evaluator);
            animator.SetObjectValues(values);
            return animator;
        }

        /// <summary>Sets the duration.</summary>
        public new ObjectAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }
    }

    /// <summary>
    /// Plays several animators.
    /// </summary>
    public sealed partial class AnimatorSet : Animator
    {
        private readonly List<Animator> children = new List<Animator>();

        /// <summary>Creates an empty set.</summary>
        public AnimatorSet()
        {
        }

        /// <summary>Plays the animators together.</summary>
        public void PlayTogether(params Animator[] items)
        {
            children.AddRange(items.Where(a => a != null));
        }

        /// <summary>Sets the duration of every animator.</summary>
        public override Animator SetDuration(long duration)
        {
            foreach (var child in children)
            {
                child.SetDuration(duration);
            }
            return base.SetDuration(duration);
        }

        /// <summary>Sets the interpolator of every animator.</summary>
        public override void SetInterpolator(ITimeInterpolator value)
        {
            foreach (var child in children)
            {
                child.SetInterpolator(value);
            }
            base.SetInterpolator(value);
        }

        /// <summary>Sets the target of every animator.</summary>
        public override void SetTarget(Java.Lang.Object target)
        {
            foreach (var child in children)
            {
                child.SetTarget(target);
            }
        }

        /// <summary>Starts the animators; the set ends after them.</summary>
        public override void Start()
        {
            foreach (var child in children)
            {
                child.Start();
            }
            base.Start();
        }
    }

    /// <summary>
    /// Loads animators from resources (an empty set: the device has no animator XML).
    /// </summary>
    public partial class AnimatorInflater : Java.Lang.Object
    {
        /// <summary>The animator of a resource.</summary>
        public static Animator LoadAnimator(Android.Content.Context context, int id)
        {
            return new AnimatorSet();
        }
    }
}
