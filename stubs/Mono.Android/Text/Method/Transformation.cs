// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Method transformation and movement
// methods (ITransformationMethod, PasswordTransformationMethod, HideReturnsTransformationMethod,
// IMovementMethod, LinkMovementMethod, ArrowKeyMovementMethod, ScrollingMovementMethod).
using System;
using Java.Lang;

namespace Android.Text.Method
{
    /// <summary>
    /// Changes how a TextView shows its text.
    /// </summary>
    public partial interface ITransformationMethod : Android.Runtime.IJavaObject
    {
        /// <summary>The text to show for <paramref name="source"/>.</summary>
        ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view);
    }

    /// <summary>
    /// Shows every character as a dot.
    /// </summary>
    public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        /// <summary>Creates the method.</summary>
        public PasswordTransformationMethod()
        {
        }

        /// <summary>The shared instance.</summary>
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();

        /// <summary>One dot per character.</summary>
        public virtual ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view)
        {
            return new Java.Lang.String(new string('\u2022', source?.Length() ?? 0));
        }
    }

    /// <summary>
    /// Shows line breaks as spaces.
    /// </summary>
    public partial class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        /// <summary>Creates the method.</summary>
        public HideReturnsTransformationMethod()
        {
        }

        /// <summary>The shared instance.</summary>
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();

        /// <summary>The text with line breaks shown as spaces.</summary>
        public virtual ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view)
        {
            return new Java.Lang.String((source?.ToString() ?? string.Empty).Replace('\r', ' ').Replace('\n', ' '));
        }
    }

    /// <summary>
    /// Moves the cursor and scrolls a TextView.
    /// </summary>
    public partial interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    /// <summary>
    /// Moves the cursor with the arrow keys.
    /// </summary>
    public partial class ArrowKeyMovementMethod : Java.Lang.Object, IMovementMethod
    {
        /// <summary>Creates the method.</summary>
        public ArrowKeyMovementMethod()
        {
        }

        /// <summary>The shared instance.</summary>
        public static IMovementMethod Instance { get; } = new ArrowKeyMovementMethod();
    }

    /// <summary>
    /// Moves through links and clicks them.
    /// </summary>
    public partial class LinkMovementMethod : ScrollingMovementMethod
    {
        /// <summary>Creates the method.</summary>
        public LinkMovementMethod()
        {
        }

        /// <summary>The shared instance.</summary>
        public static new IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    /// <summary>
    /// Scrolls the text.
    /// </summary>
    public partial class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        /// <summary>Creates the method.</summary>
        public ScrollingMovementMethod()
        {
        }

        /// <summary>The shared instance.</summary>
        public static IMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }
}
