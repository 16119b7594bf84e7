// Stand-in for the Android platform (Xamarin.Android binding): android.widget.EditText,
// AutoCompleteTextView: text views whose text the user edits.
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// A text field that the user edits.
    /// </summary>
    public partial class EditText : TextView
    {
        /// <summary>
        /// Creates a text field in the given context.
        /// </summary>
        public EditText(Context context)
            : base(context)
        {
            Focusable = true;
            FocusableInTouchMode = true;
            Clickable = true;
        }

        /// <summary>
        /// Creates a text field from the attributes of a layout XML element.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Creates a text field from the attributes of a layout XML element with a default style.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>
        /// Creates a text field from the attributes of a layout XML element with default styles.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Focusable = true;
            FocusableInTouchMode = true;
            Clickable = true;
        }

        /// <summary>
        /// Creates a text field for a Java reference.
        /// </summary>
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        internal override ICharSequence KeepText(ICharSequence text, BufferType type)
        {
            return new SpannableStringBuilder(text);
        }

        /// <summary>
        /// Puts the cursor at an index.
        /// </summary>
        public void SetSelection(int index)
        {
            Select(index, index);
        }

        /// <summary>
        /// Selects the text between two indexes.
        /// </summary>
        public void SetSelection(int start, int stop)
        {
            Select(start, stop);
        }
    }

    /// <summary>
    /// A text field that proposes completions from an adapter.
    /// </summary>
    public partial class AutoCompleteTextView : EditText
    {
        /// <summary>
        /// Creates a completing text field in the given context.
        /// </summary>
        public AutoCompleteTextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a completing text field from the attributes of a layout XML element.
        /// </summary>
        public AutoCompleteTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates a completing text field from the attributes of a layout XML element with a default style.
        /// </summary>
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Creates a completing text field for a Java reference.
        /// </summary>
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The number of characters typed before completions are proposed.
        /// </summary>
        public int Threshold { get; set; } = 2;

        /// <summary>
        /// The adapter of the completions.
        /// </summary>
        public IListAdapter Adapter { get; set; }

        /// <summary>
        /// Sets the adapter of the completions.
        /// </summary>
        public void SetAdapter(IListAdapter adapter)
        {
            Adapter = adapter;
        }

        /// <summary>
        /// Filters the completions by the text typed.
        /// </summary>
        protected virtual void PerformFiltering(ICharSequence text, int keyCode)
        {
            (Adapter as IFilterable)?.Filter?.InvokeFilter(text);
        }

        /// <summary>
        /// Filters the completions when the text changed and is long enough.
        /// </summary>
        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            if (Adapter != null && IsFocused && (text?.Length() ?? 0) >= Threshold)
            {
                PerformFiltering(text, 0);
            }
        }

        /// <summary>
        /// Sets the background of the list of completions; nothing is drawn here.
        /// </summary>
        public void SetDropDownBackgroundResource(int id)
        {
        }

        AdapterView.IOnItemClickListener onItemClickListener;
        EventHandler<AdapterView.ItemClickEventArgs> itemClickHandlers;

        /// <summary>
        /// Raised when a completion is clicked.
        /// </summary>
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick
        {
            add
            {
                itemClickHandlers += value;
                onItemClickListener = null;
            }
            remove
            {
                itemClickHandlers -= value;
            }
        }

        /// <summary>
        /// Chooses the completion at a position: its text replaces the field's, then the click listeners run.
        /// </summary>
        internal void PerformCompletion(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
            {
                return;
            }
            var item = Adapter.GetItem(position);
            var filter = (Adapter as IFilterable)?.Filter;
            Text = filter != null ? filter.ConvertResultToStringFormatted(item)?.ToString() : item?.ToString();
            DismissDropDown();
            long id = Adapter.GetItemId(position);
            if (onItemClickListener != null)
            {
                onItemClickListener.OnItemClick(null, null, position, id);
            }
            else
            {
                itemClickHandlers?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, id));
            }
        }

        /// <summary>
        /// The width of the list of completions.
        /// </summary>
        public int DropDownWidth { get; set; }

        /// <summary>
        /// Whether the list of completions is shown.
        /// </summary>
        public bool IsPopupShowing { get; private set; }

        /// <summary>
        /// Hides the list of completions.
        /// </summary>
        public void DismissDropDown()
        {
            IsPopupShowing = false;
        }
    }
}
