// Stand-in for the Android platform (Xamarin.Android binding): Android.Text ISpanned, ISpannable, IEditable,
// SpannableString, SpannableStringBuilder and SpannedString: text with spans, with real editing.
using System;
using System.Collections;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Text with markup objects attached to ranges.
    /// </summary>
    public partial interface ISpanned : ICharSequence
    {
        /// <summary>The start of <paramref name="tag"/>, or -1.</summary>
        int GetSpanStart(Java.Lang.Object tag);

        /// <summary>The end of <paramref name="tag"/>, or -1.</summary>
        int GetSpanEnd(Java.Lang.Object tag);

        /// <summary>The flags of <paramref name="tag"/>.</summary>
        SpanTypes GetSpanFlags(Java.Lang.Object tag);
    }

    /// <summary>
    /// Text whose spans can be changed.
    /// </summary>
    public partial interface ISpannable : ISpanned
    {
        /// <summary>Attaches <paramref name="what"/> to a range.</summary>
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

        /// <summary>Removes <paramref name="what"/>.</summary>
        void RemoveSpan(Java.Lang.Object what);
    }

    /// <summary>
    /// Text whose content and spans can be changed.
    /// </summary>
    public partial interface IEditable : ICharSequence, ISpannable
    {
        /// <summary>Appends text.</summary>
        IEditable Append(ICharSequence text);

        /// <summary>Appends a character.</summary>
        IEditable Append(char text);

        /// <summary>Removes all text.</summary>
        void Clear();

        /// <summary>Removes all spans.</summary>
        void ClearSpans();

        /// <summary>Deletes a range.</summary>
        IEditable Delete(int st, int en);

        /// <summary>Inserts text.</summary>
        IEditable Insert(int where, ICharSequence text);

        /// <summary>Replaces a range.</summary>
        IEditable Replace(int st, int en, ICharSequence text);

        /// <summary>The input filters.</summary>
        IInputFilter[] GetFilters();

        /// <summary>Sets the input filters.</summary>
        void SetFilters(IInputFilter[] filters);
    }

    /// <summary>
    /// Base of the span-holding texts.
    /// </summary>
    public abstract partial class SpannableStringInternal : Java.Lang.Object, ISpannable
    {
        private sealed class Span
        {
            public Java.Lang.Object What;
            public int Start;
            public int End;
            public SpanTypes Flags;
        }

        private readonly List<Span> spans = new List<Span>();

        /// <summary>The characters.</summary>
        internal System.Text.StringBuilder Chars { get; } = new System.Text.StringBuilder();

        /// <summary>Creates the text.</summary>
        protected SpannableStringInternal(string text)
        {
            Chars.Append(text ?? string.Empty);
        }

        /// <inheritdoc/>
        public char CharAt(int index) => Chars[index];

        /// <inheritdoc/>
        public int Length() => Chars.Length;

        /// <inheritdoc/>
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(Chars.ToString(start, end - start));

        /// <inheritdoc/>
        public override string ToString() => Chars.ToString();

        /// <inheritdoc/>
        public IEnumerator<char> GetEnumerator() => Chars.ToString().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <inheritdoc/>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            RemoveSpan(what);
            spans.Add(new Span { What = what, Start = start, End = end, Flags = flags });
        }

        /// <inheritdoc/>
        public void RemoveSpan(Java.Lang.Object what)
        {
            spans.RemoveAll(s => ReferenceEquals(s.What, what));
        }

        /// <inheritdoc/>
        public int GetSpanStart(Java.Lang.Object tag) => spans.Find(s => ReferenceEquals(s.What, tag))?.Start ?? -1;

        /// <inheritdoc/>
        public int GetSpanEnd(Java.Lang.Object tag) => spans.Find(s => ReferenceEquals(s.What, tag))?.End ?? -1;

        /// <inheritdoc/>
        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => spans.Find(s => ReferenceEquals(s.What, tag))?.Flags ?? 0;

        /// <summary>Removes all spans.</summary>
        public void ClearSpans()
        {
            spans.Clear();
        }

        /// <summary>Moves the spans after an edit of [start, end) replaced by <paramref name="count"/> characters.</summary>
        internal void ShiftSpans(int start, int end, int count)
        {
            int delta = count - (end - start);
            foreach (var s in spans)
            {
                if (s.Start >= end)
                {
                    s.Start += delta;
                }
                else if (s.Start > start)
                {
                    s.Start = start;
                }
                if (s.End >= end)
                {
                    s.End += delta;
                }
                else if (s.End > start)
                {
                    s.End = start + count;
                }
            }
        }
    }

    /// <summary>
    /// Text with fixed content and changeable spans.
    /// </summary>
    public partial class SpannableString : SpannableStringInternal
    {
        /// <summary>Creates the text.</summary>
        public SpannableString(string source)
            : base(source)
        {
        }

        /// <summary>Creates the text.</summary>
        public SpannableString(ICharSequence source)
            : base(source?.ToString())
        {
        }
    }

    /// <summary>
    /// Text with fixed content and spans.
    /// </summary>
    public sealed partial class SpannedString : SpannableStringInternal
    {
        /// <summary>Creates the text.</summary>
        public SpannedString(string source)
            : base(source)
        {
        }

        /// <summary>Creates the text.</summary>
        public SpannedString(ICharSequence source)
            : base(source?.ToString())
        {
        }
    }

    /// <summary>
    /// Text whose content and spans can be changed; what an EditText holds.
    /// </summary>
    public partial class SpannableStringBuilder : SpannableStringInternal, IEditable
    {
        private IInputFilter[] filters = new IInputFilter[0];

        /// <summary>Creates empty text.</summary>
        public SpannableStringBuilder()
            : base(string.Empty)
        {
        }

        /// <summary>Creates the text.</summary>
        public SpannableStringBuilder(string text)
            : base(text)
        {
        }

        /// <summary>Creates the text.</summary>
        public SpannableStringBuilder(ICharSequence text)
            : base(text?.ToString())
        {
        }

        /// <inheritdoc/>
        public IEditable Append(ICharSequence text)
        {
            return Replace(Length(), Length(), text);
        }

        /// <summary>Appends text.</summary>
        public IEditable Append(string text)
        {
            return Replace(Length(), Length(), new Java.Lang.String(text ?? string.Empty));
        }

        /// <inheritdoc/>
        public IEditable Append(char text)
        {
            return Append(text.ToString());
        }

        /// <inheritdoc/>
        public void Clear()
        {
            Replace(0, Length(), new Java.Lang.String(string.Empty));
        }

        /// <inheritdoc/>
        public IEditable Delete(int st, int en)
        {
            return Replace(st, en, new Java.Lang.String(string.Empty));
        }

        /// <inheritdoc/>
        public IEditable Insert(int where, ICharSequence text)
        {
            return Replace(where, where, text);
        }

        /// <summary>Inserts text.</summary>
        public IEditable Insert(int where, string text)
        {
            return Replace(where, where, new Java.Lang.String(text ?? string.Empty));
        }

        /// <summary>Replaces a range with text.</summary>
        public IEditable Replace(int st, int en, string text)
        {
            return Replace(st, en, new Java.Lang.String(text ?? string.Empty));
        }

        /// <summary>
        /// Replaces a range, after passing the new text through the input filters (a filter that
        /// returns null keeps the text; anything else replaces it).
        /// </summary>
        public IEditable Replace(int st, int en, ICharSequence text)
        {
            ICharSequence source = text ?? new Java.Lang.String(string.Empty);
            foreach (var filter in filters)
            {
                var filtered = filter.FilterFormatted(source, 0, source.Length(), this, st, en);
                if (filtered != null)
                {
                    source = filtered;
                }
            }
            string insert = source.ToString();
            Chars.Remove(st, en - st);
            Chars.Insert(st, insert);
            ShiftSpans(st, en, insert.Length);
            return this;
        }

        /// <inheritdoc/>
        public IInputFilter[] GetFilters()
        {
            return filters;
        }

        /// <inheritdoc/>
        public void SetFilters(IInputFilter[] filters)
        {
            this.filters = filters ?? new IInputFilter[0];
        }
    }
}
