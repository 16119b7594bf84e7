// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.ITextWatcher and the event
// arguments of TextView's TextChanged, BeforeTextChanged and AfterTextChanged events.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Told when the text of an editable changes.
    /// </summary>
    public partial interface ITextWatcher : Android.Runtime.IJavaObject
    {
        /// <summary>After the text changed.</summary>
        void AfterTextChanged(IEditable s);

        /// <summary>Before <paramref name="count"/> characters at <paramref name="start"/> are replaced by <paramref name="after"/> characters.</summary>
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);

        /// <summary>After <paramref name="before"/> characters at <paramref name="start"/> were replaced by <paramref name="count"/> characters.</summary>
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    /// <summary>
    /// Arguments of the TextChanged and BeforeTextChanged events.
    /// </summary>
    public partial class TextChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        /// <summary>The text.</summary>
        public IEnumerable<char> Text { get; }

        /// <summary>Where the change starts.</summary>
        public int Start { get; }

        /// <summary>How many characters were replaced.</summary>
        public int BeforeCount { get; }

        /// <summary>How many characters replaced them.</summary>
        public int AfterCount { get; }
    }

    /// <summary>
    /// Arguments of the AfterTextChanged event.
    /// </summary>
    public partial class AfterTextChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        /// <summary>The changed text.</summary>
        public IEditable Editable { get; }
    }
}
