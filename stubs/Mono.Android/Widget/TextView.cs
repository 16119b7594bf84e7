// Stand-in for the Android platform (Xamarin.Android binding): android.widget.TextView.
// Holds its text and hint (read from android:text and android:hint, "@string/x" resolved), runs the
// input filters on new text, tells text watchers and the TextChanged/BeforeTextChanged/
// AfterTextChanged events, and raises EditorAction. Fonts, colors and sizes are kept, not drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows text.
    /// </summary>
    public partial class TextView : View
    {
        ICharSequence text = new Java.Lang.String(string.Empty);
        ICharSequence hint;
        IInputFilter[] filters = new IInputFilter[0];
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        TextWatcherImplementor eventWatcher;
        IOnEditorActionListener editorActionListener;
        EventHandler<EditorActionEventArgs> editorActionHandlers;
        int maxLines = int.MaxValue;

        /// <summary>
        /// Creates a text view in the given context.
        /// </summary>
        public TextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a text view from the attributes of a layout XML element.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Creates a text view from the attributes of a layout XML element with a default style.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>
        /// Creates a text view from the attributes of a layout XML element with default styles.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var set = attrs as LayoutAttributeSet;
            if (set == null)
            {
                return;
            }
            string value = set.GetText("android:text");
            if (value != null)
            {
                text = new Java.Lang.String(value);
            }
            value = set.GetText("android:hint");
            if (value != null)
            {
                hint = new Java.Lang.String(value);
            }
            InputType = (InputTypes)set.GetInt("android:inputType", (int)InputType);
            ImeOptions = (ImeAction)set.GetInt("android:imeOptions", (int)ImeOptions);
            Gravity = (GravityFlags)set.GetInt("android:gravity", (int)Gravity);
            maxLines = set.GetInt("android:maxLines", set.GetBoolean("android:singleLine", false) ? 1 : maxLines);
            int maxLength = set.GetInt("android:maxLength", -1);
            if (maxLength >= 0)
            {
                filters = new IInputFilter[] { new InputFilterLengthFilter(maxLength) };
            }
            int size = set.GetDimensionPixels("android:textSize", -1);
            if (size > 0)
            {
                TextSize = size;
            }
        }

        /// <summary>
        /// Creates a text view for a Java reference.
        /// </summary>
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Text

        /// <summary>
        /// The text shown.
        /// </summary>
        public string Text
        {
            get => text?.ToString() ?? string.Empty;
            set => SetText(new Java.Lang.String(value ?? string.Empty), BufferType.Normal);
        }

        /// <summary>
        /// The text shown, as a character sequence.
        /// </summary>
        public ICharSequence TextFormatted
        {
            get => text;
            set => SetText(value, BufferType.Normal);
        }

        /// <summary>
        /// The text as an editable sequence.
        /// </summary>
        public IEditable EditableText => text as IEditable ?? new SpannableStringBuilder(text);

        /// <summary>
        /// The number of characters of the text.
        /// </summary>
        public int Length()
        {
            return Text.Length;
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        public void SetText(ICharSequence text)
        {
            SetText(text, BufferType.Normal);
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        public void SetText(string text, BufferType type)
        {
            SetText(new Java.Lang.String(text ?? string.Empty), type);
        }

        /// <summary>
        /// Sets the text to a string resource.
        /// </summary>
        public void SetText(int resid)
        {
            SetText(new Java.Lang.String(Resources.GetString(resid)), BufferType.Normal);
        }

        /// <summary>
        /// Sets the text to a string resource.
        /// </summary>
        public void SetText(int resid, BufferType type)
        {
            SetText(new Java.Lang.String(Resources.GetString(resid)), type);
        }

        /// <summary>
        /// Sets the text: runs the input filters, then tells the watchers and OnTextChanged.
        /// </summary>
        public virtual void SetText(ICharSequence text, BufferType type)
        {
            if (text == null)
            {
                text = new Java.Lang.String(string.Empty);
            }
            foreach (var filter in filters)
            {
                var filtered = filter.FilterFormatted(text, 0, text.Length(), new SpannedString(string.Empty), 0, 0);
                if (filtered != null)
                {
                    text = filtered;
                }
            }
            var old = this.text;
            int oldLength = old?.Length() ?? 0;
            int newLength = text.Length();
            foreach (var watcher in watchers.ToArray())
            {
                watcher.BeforeTextChanged(old, 0, oldLength, newLength);
            }
            this.text = KeepText(text, type);
            OnTextChanged(this.text, 0, oldLength, newLength);
            foreach (var watcher in watchers.ToArray())
            {
                watcher.OnTextChanged(this.text, 0, oldLength, newLength);
            }
            if (watchers.Count > 0)
            {
                var editable = EditableText;
                foreach (var watcher in watchers.ToArray())
                {
                    watcher.AfterTextChanged(editable);
                }
            }
            SelectionStart = SelectionEnd = newLength;
        }

        /// <summary>
        /// The form the text is kept in: a copy for editors, the sequence itself otherwise.
        /// </summary>
        internal virtual ICharSequence KeepText(ICharSequence text, BufferType type)
        {
            return text;
        }

        /// <summary>
        /// Adds text at the end.
        /// </summary>
        public void Append(string text)
        {
            Text = Text + text;
        }

        /// <summary>
        /// Adds text at the end.
        /// </summary>
        public void Append(ICharSequence text)
        {
            Text = Text + text;
        }

        /// <summary>
        /// Called when the text changed.
        /// </summary>
        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        TextWatcherImplementor EventWatcher
        {
            get
            {
                if (eventWatcher == null)
                {
                    eventWatcher = new TextWatcherImplementor(this);
                    watchers.Add(eventWatcher);
                }
                return eventWatcher;
            }
        }

        /// <summary>
        /// Raised after the text changed.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged
        {
            add => EventWatcher.TextChanged += value;
            remove => EventWatcher.TextChanged -= value;
        }

        /// <summary>
        /// Raised before the text changes.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged
        {
            add => EventWatcher.BeforeTextChanged += value;
            remove => EventWatcher.BeforeTextChanged -= value;
        }

        /// <summary>
        /// Raised after the text changed, with the editable text.
        /// </summary>
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged
        {
            add => EventWatcher.AfterTextChanged += value;
            remove => EventWatcher.AfterTextChanged -= value;
        }

        /// <summary>
        /// The hint shown when the text is empty.
        /// </summary>
        public string Hint
        {
            get => hint?.ToString();
            set => hint = value == null ? null : new Java.Lang.String(value);
        }

        /// <summary>
        /// The error shown on the field, or null.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Sets the input filters that new text goes through.
        /// </summary>
        public virtual void SetFilters(IInputFilter[] filters)
        {
            this.filters = filters ?? new IInputFilter[0];
        }

        /// <summary>
        /// The input filters that new text goes through.
        /// </summary>
        public virtual IInputFilter[] GetFilters()
        {
            return filters;
        }

        /// <summary>
        /// Start of the selection.
        /// </summary>
        public int SelectionStart { get; private set; }

        /// <summary>
        /// End of the selection.
        /// </summary>
        public int SelectionEnd { get; private set; }

        /// <summary>
        /// Sets the selection (used by EditText).
        /// </summary>
        internal void Select(int start, int stop)
        {
            int length = Text.Length;
            SelectionStart = System.Math.Max(0, System.Math.Min(start, length));
            SelectionEnd = System.Math.Max(0, System.Math.Min(stop, length));
        }

        #endregion

        #region Input

        /// <summary>
        /// The kind of text the field takes.
        /// </summary>
        public virtual InputTypes InputType { get; set; }

        /// <summary>
        /// Sets the kind of text the field takes, keeping its key listener.
        /// </summary>
        public virtual void SetRawInputType(InputTypes type)
        {
            InputType = type;
        }

        /// <summary>
        /// The action of the input method's enter key and its option flags.
        /// </summary>
        public virtual ImeAction ImeOptions { get; set; }

        /// <summary>
        /// The key listener of the field.
        /// </summary>
        public virtual IKeyListener KeyListener { get; set; }

        /// <summary>
        /// The movement method of the field.
        /// </summary>
        public virtual IMovementMethod MovementMethod { get; set; }

        /// <summary>
        /// The transformation shown in place of the text (such as password dots).
        /// </summary>
        public virtual ITransformationMethod TransformationMethod { get; set; }

        /// <summary>
        /// The attributes of the editor for the input method.
        /// </summary>
        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            return null;
        }

        /// <summary>
        /// Whether the cursor is shown.
        /// </summary>
        public bool IsCursorVisible { get; private set; } = true;

        /// <summary>
        /// Sets whether the cursor is shown.
        /// </summary>
        public virtual void SetCursorVisible(bool visible)
        {
            IsCursorVisible = visible;
        }

        /// <summary>
        /// Raised when the input method's action key is pressed.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction
        {
            add
            {
                editorActionHandlers += value;
                editorActionListener = null;
            }
            remove
            {
                editorActionHandlers -= value;
            }
        }

        /// <summary>
        /// Presses the input method's action key: calls the editor action listener or handlers.
        /// </summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (editorActionListener != null && editorActionListener.OnEditorAction(this, actionCode, null))
            {
                return;
            }
            if (editorActionHandlers != null)
            {
                var args = new EditorActionEventArgs(true, actionCode, null);
                editorActionHandlers(this, args);
                if (args.Handled)
                {
                    return;
                }
            }
            if (actionCode == ImeAction.Done)
            {
                ClearFocus();
            }
        }

        #endregion

        #region Layout of the text

        /// <summary>
        /// Placement of the text.
        /// </summary>
        public virtual GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        /// <summary>
        /// Sets the placement of the text.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }

        /// <summary>
        /// The size of the text in pixels.
        /// </summary>
        public virtual float TextSize { get; set; } = 14f * Resources.System.DisplayMetrics.ScaledDensity;

        /// <summary>
        /// Sets the size of the text in the given unit.
        /// </summary>
        public virtual void SetTextSize(ComplexUnitType unit, float size)
        {
            var metrics = Resources.System.DisplayMetrics;
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    TextSize = size * metrics.Density;
                    break;
                case ComplexUnitType.Sp:
                    TextSize = size * metrics.ScaledDensity;
                    break;
                default:
                    TextSize = size;
                    break;
            }
        }

        /// <summary>
        /// The largest number of lines.
        /// </summary>
        public virtual int MaxLines
        {
            get => maxLines;
            set => maxLines = value;
        }

        /// <summary>
        /// Sets the largest number of lines.
        /// </summary>
        public virtual void SetMaxLines(int maxLines)
        {
            this.maxLines = maxLines;
        }

        /// <summary>
        /// Shows the text on one line.
        /// </summary>
        public void SetSingleLine()
        {
            SetSingleLine(true);
        }

        /// <summary>
        /// Sets whether the text is shown on one line.
        /// </summary>
        public virtual void SetSingleLine(bool singleLine)
        {
            maxLines = singleLine ? 1 : int.MaxValue;
        }

        /// <summary>
        /// The number of lines of the text.
        /// </summary>
        public virtual int LineCount => System.Math.Max(1, System.Math.Min(maxLines, Text.Split('\n').Length));

        /// <summary>
        /// Sets the width in pixels.
        /// </summary>
        public virtual void SetWidth(int pixels)
        {
            MinimumWidth = pixels;
        }

        /// <summary>
        /// Sets the height in pixels.
        /// </summary>
        public virtual void SetHeight(int pixels)
        {
            MinimumHeight = pixels;
        }

        /// <summary>
        /// How the text is cut when it does not fit.
        /// </summary>
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }

        /// <summary>
        /// Which links are found in the text.
        /// </summary>
        public virtual Android.Text.Util.MatchOptions AutoLinkMask { get; set; }

        /// <summary>
        /// Whether links in the text can be clicked.
        /// </summary>
        public virtual bool LinksClickable { get; set; } = true;

        /// <summary>
        /// Sets the text appearance from a style resource.
        /// </summary>
        public virtual void SetTextAppearance(Context context, int resId)
        {
        }

        /// <summary>
        /// Sets the text appearance from a style resource.
        /// </summary>
        public virtual void SetTextAppearance(int resId)
        {
        }

        #endregion

        /// <summary>
        /// How the text is kept.
        /// </summary>
        public sealed partial class BufferType : Java.Lang.Object
        {
            readonly string name;

            BufferType(string name)
            {
                this.name = name;
            }

            /// <summary>Plain text.</summary>
            public static BufferType Normal { get; } = new BufferType("NORMAL");

            /// <summary>Text with spans.</summary>
            public static BufferType Spannable { get; } = new BufferType("SPANNABLE");

            /// <summary>Editable text.</summary>
            public static BufferType Editable { get; } = new BufferType("EDITABLE");

            /// <summary>The name of the kind.</summary>
            public override string ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// Listener of editor actions.
        /// </summary>
        public partial interface IOnEditorActionListener : IJavaObject
        {
            /// <summary>
            /// Called when the input method's action key is pressed; true when handled.
            /// </summary>
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        /// <summary>
        /// Arguments of the EditorAction event.
        /// </summary>
        public partial class EditorActionEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            /// <summary>Whether a handler handled the action.</summary>
            public bool Handled { get; set; }

            /// <summary>The action.</summary>
            public ImeAction ActionId { get; }

            /// <summary>The key event, or null.</summary>
            public KeyEvent Event { get; }
        }

        /// <summary>
        /// The text watcher behind the TextChanged, BeforeTextChanged and AfterTextChanged events.
        /// </summary>
        sealed class TextWatcherImplementor : Java.Lang.Object, ITextWatcher
        {
            readonly TextView owner;

            public TextWatcherImplementor(TextView owner)
            {
                this.owner = owner;
            }

            public EventHandler<TextChangedEventArgs> TextChanged;

            public EventHandler<TextChangedEventArgs> BeforeTextChanged;

            public EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

            void ITextWatcher.AfterTextChanged(IEditable s)
            {
                AfterTextChanged?.Invoke(owner, new AfterTextChangedEventArgs(s));
            }

            void ITextWatcher.BeforeTextChanged(ICharSequence s, int start, int count, int after)
            {
                BeforeTextChanged?.Invoke(owner, new TextChangedEventArgs(s ?? new Java.Lang.String(string.Empty), start, count, after));
            }

            void ITextWatcher.OnTextChanged(ICharSequence s, int start, int before, int count)
            {
                TextChanged?.Invoke(owner, new TextChangedEventArgs(s, start, before, count));
            }
        }
    }
}
