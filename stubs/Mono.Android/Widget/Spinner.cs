// Stand-in for the Android platform (Xamarin.Android binding): android.widget.AbsSpinner and
// Spinner. The spinner shows the view of its selected item (made through the adapter) as its one
// child; SetSelection changes the item and tells the selection listeners. A tap on a Spinner lists its
// choices in a dialog, where the row tapped is selected.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// How a spinner shows its choices.
    /// </summary>
    public enum SpinnerMode
    {
        /// <summary>In a dialog.</summary>
        Dialog = 0,
        /// <summary>In a drop-down list.</summary>
        Dropdown = 1,
    }

    /// <summary>
    /// An adapter view that shows one selected item.
    /// </summary>
    public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        SpinnerObserver observer;

        /// <summary>Creates a spinner in the given context.</summary>
        public AbsSpinner(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element.</summary>
        public AbsSpinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with a default style.</summary>
        public AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with default styles.</summary>
        public AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a spinner for a Java reference.</summary>
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The adapter; setting it selects its first item.
        /// </summary>
        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null && observer != null)
                {
                    adapter.UnregisterDataSetObserver(observer);
                }
                adapter = value;
                SelectedItemPosition = InvalidPosition;
                if (adapter != null)
                {
                    observer = observer ?? new SpinnerObserver(this);
                    adapter.RegisterDataSetObserver(observer);
                    if (adapter.Count > 0)
                    {
                        Select(0, true);
                        return;
                    }
                }
                ShowSelected();
            }
        }

        /// <summary>
        /// The view of the selected item, or null.
        /// </summary>
        public override View SelectedView => ChildCount > 0 ? GetChildAt(0) : null;

        /// <summary>
        /// Selects the item at a position and tells the selection listeners when it changed.
        /// </summary>
        public override void SetSelection(int position)
        {
            Select(position, false);
        }

        /// <summary>
        /// Selects the item at a position.
        /// </summary>
        public virtual void SetSelection(int position, bool animate)
        {
            Select(position, false);
        }

        void Select(int position, bool always)
        {
            int count = adapter?.Count ?? 0;
            if (position < 0 || position >= count)
            {
                return;
            }
            bool changed = position != SelectedItemPosition;
            SelectedItemPosition = position;
            ShowSelected();
            if (always && Android.OS.Looper.MainLooper != null)
            {
                // The first selection of a new adapter is told after layout, as the platform does.
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                {
                    if (SelectedItemPosition == position && adapter != null && position < adapter.Count)
                    {
                        FireSelected(SelectedView, position, adapter.GetItemId(position));
                    }
                });
            }
            else if (changed || always)
            {
                FireSelected(SelectedView, position, adapter.GetItemId(position));
            }
        }

        /// <summary>
        /// Shows the view of the selected item as the only child.
        /// </summary>
        internal void ShowSelected()
        {
            View old = base.ChildCount > 0 ? base.GetChildAt(0) : null;
            if (adapter == null || SelectedItemPosition < 0 || SelectedItemPosition >= adapter.Count)
            {
                RemoveAllViews();
                return;
            }
            View view = adapter.GetView(SelectedItemPosition, old, this);
            if (view != old)
            {
                RemoveAllViews();
                if (view != null)
                {
                    if (view.Parent is ViewGroup other)
                    {
                        other.RemoveView(view);
                    }
                    AddView(view);
                }
            }
        }

        /// <summary>
        /// Follows the data changes of the adapter.
        /// </summary>
        sealed class SpinnerObserver : DataSetObserver
        {
            readonly AbsSpinner owner;

            public SpinnerObserver(AbsSpinner owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                int count = owner.adapter?.Count ?? 0;
                if (owner.SelectedItemPosition >= count)
                {
                    owner.SelectedItemPosition = count > 0 ? count - 1 : InvalidPosition;
                }
                else if (owner.SelectedItemPosition < 0 && count > 0)
                {
                    owner.Select(0, true);
                    return;
                }
                owner.ShowSelected();
            }

            public override void OnInvalidated()
            {
                OnChanged();
            }
        }
    }

    /// <summary>
    /// A drop-down choice of one item.
    /// </summary>
    public partial class Spinner : AbsSpinner
    {
        /// <summary>Creates a spinner in the given context.</summary>
        public Spinner(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element.</summary>
        public Spinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a spinner in the given mode.</summary>
        public Spinner(Context context, SpinnerMode mode)
            : base(context)
        {
            Mode = mode;
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with a default style.</summary>
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with a default style, in the given mode.</summary>
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, SpinnerMode mode)
            : base(context, attrs, defStyleAttr)
        {
            Mode = mode;
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with default styles, in the given mode.</summary>
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, SpinnerMode mode)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Mode = mode;
        }

        /// <summary>Creates a spinner from the attributes of a layout XML element with default styles, in the given mode and popup theme.</summary>
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, SpinnerMode mode, Resources.Theme popupTheme)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Mode = mode;
        }

        /// <summary>Creates a spinner for a Java reference.</summary>
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>How the choices are shown.</summary>
        public SpinnerMode Mode { get; } = SpinnerMode.Dropdown;

        /// <summary>The width of the drop-down list.</summary>
        public virtual int DropDownWidth { get; set; }

        /// <summary>
        /// A tap shows the choices (the adapter's rows) in a list on top; the row tapped there is selected.
        /// </summary>
        public override bool PerformClick()
        {
            if (Adapter is IListAdapter choices && choices.Count > 0)
            {
                new Android.App.AlertDialog.Builder(Context).SetAdapter(choices, (sender, e) => SetSelection(e.Which)).Show();
                return true;
            }

            return base.PerformClick();
        }
    }
}
