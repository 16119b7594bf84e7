// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Method key listeners
// (IKeyListener, BaseKeyListener, NumberKeyListener, DigitsKeyListener, TextKeyListener). A number key
// listener is also an input filter that keeps only its accepted characters.
using System;
using System.Text;
using Java.Lang;

namespace Android.Text.Method
{
    /// <summary>
    /// Turns key presses into text.
    /// </summary>
    public partial interface IKeyListener : Android.Runtime.IJavaObject
    {
        /// <summary>The input type that the listener implies.</summary>
        InputTypes InputType { get; }
    }

    /// <summary>
    /// Base of the key listeners that track meta keys.
    /// </summary>
    public abstract partial class MetaKeyKeyListener : Java.Lang.Object
    {
        /// <summary>Creates the listener.</summary>
        protected MetaKeyKeyListener()
        {
        }
    }

    /// <summary>
    /// Base of the key listeners.
    /// </summary>
    public abstract partial class BaseKeyListener : MetaKeyKeyListener, IKeyListener
    {
        /// <summary>Creates the listener.</summary>
        protected BaseKeyListener()
        {
        }

        /// <inheritdoc/>
        public abstract InputTypes InputType { get; }
    }

    /// <summary>
    /// A key listener that accepts a fixed set of characters.
    /// </summary>
    public abstract partial class NumberKeyListener : BaseKeyListener, IInputFilter
    {
        /// <summary>Creates the listener.</summary>
        protected NumberKeyListener()
        {
        }

        /// <summary>The characters accepted.</summary>
        protected abstract char[] GetAcceptedChars();

        /// <summary>Keeps only the accepted characters of source[start, end); null when all are accepted.</summary>
        public virtual ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            char[] accepted = GetAcceptedChars() ?? new char[0];
            string text = source.ToString();
            var kept = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                if (Array.IndexOf(accepted, text[i]) >= 0)
                {
                    kept.Append(text[i]);
                }
            }
            return kept.Length == end - start ? null : new Java.Lang.String(kept.ToString());
        }
    }

    /// <summary>
    /// A key listener for digits, an optional sign and an optional decimal point.
    /// </summary>
    public partial class DigitsKeyListener : NumberKeyListener
    {
        private readonly char[] accepted;
        private readonly bool sign;
        private readonly bool @decimal;

        /// <summary>Creates a listener for digits only.</summary>
        public DigitsKeyListener()
            : this(false, false)
        {
        }

        /// <summary>Creates a listener for digits, with a sign and a decimal point if asked.</summary>
        public DigitsKeyListener(bool sign, bool @decimal)
        {
            this.sign = sign;
            this.@decimal = @decimal;
            string chars = "0123456789" + (sign ? "-+" : string.Empty) + (@decimal ? "." : string.Empty);
            accepted = chars.ToCharArray();
        }

        private DigitsKeyListener(string accepted)
        {
            this.accepted = (accepted ?? string.Empty).ToCharArray();
        }

        /// <summary>The listener for digits only.</summary>
        public static DigitsKeyListener Instance { get; } = new DigitsKeyListener();

        /// <summary>A listener for digits, with a sign and a decimal point if asked.</summary>
        public static DigitsKeyListener GetInstance(bool sign, bool @decimal)
        {
            return new DigitsKeyListener(sign, @decimal);
        }

        /// <summary>A listener accepting the characters of <paramref name="accepted"/>.</summary>
        public static DigitsKeyListener GetInstance(string accepted)
        {
            return new DigitsKeyListener(accepted);
        }

        /// <inheritdoc/>
        protected override char[] GetAcceptedChars()
        {
            return accepted;
        }

        /// <inheritdoc/>
        public override InputTypes InputType
        {
            get
            {
                InputTypes type = InputTypes.ClassNumber;
                if (sign)
                {
                    type |= InputTypes.NumberFlagSigned;
                }
                if (@decimal)
                {
                    type |= InputTypes.NumberFlagDecimal;
                }
                return type;
            }
        }
    }

    /// <summary>
    /// The key listener for ordinary text.
    /// </summary>
    public partial class TextKeyListener : BaseKeyListener
    {
        /// <summary>
        /// How the text is capitalized.
        /// </summary>
        public sealed partial class Capitalize : Java.Lang.Object
        {
            private Capitalize()
            {
            }

            /// <summary>No capitalization.</summary>
            public static Capitalize None { get; } = new Capitalize();
            /// <summary>Sentences.</summary>
            public static Capitalize Sentences { get; } = new Capitalize();
            /// <summary>Words.</summary>
            public static Capitalize Words { get; } = new Capitalize();
            /// <summary>Characters.</summary>
            public static Capitalize Characters { get; } = new Capitalize();
        }

        private readonly Capitalize cap;

        /// <summary>Creates the listener.</summary>
        public TextKeyListener(Capitalize cap, bool autotext)
        {
            this.cap = cap;
        }

        /// <summary>A listener with the given capitalization.</summary>
        public static TextKeyListener GetInstance(bool autotext, Capitalize cap)
        {
            return new TextKeyListener(cap, autotext);
        }

        /// <inheritdoc/>
        public override InputTypes InputType
        {
            get
            {
                InputTypes type = InputTypes.ClassText;
                if (cap == Capitalize.Sentences)
                {
                    type |= InputTypes.TextFlagCapSentences;
                }
                else if (cap == Capitalize.Words)
                {
                    type |= InputTypes.TextFlagCapWords;
                }
                else if (cap == Capitalize.Characters)
                {
                    type |= InputTypes.TextFlagCapCharacters;
                }
                return type;
            }
        }
    }
}
