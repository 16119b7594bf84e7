// Stand-in for the Android platform (Xamarin.Android binding): android.widget.AdapterView,
// AbsListView, ListView and GridView. A list view builds a row for every item of its adapter through
// the adapter's GetView (reusing the old rows as convert views by view type), after the adapter is
// set or tells a data change, or when its rows are read; header and footer views come before and
// after the rows. ItemClick and the item click listener are raised by PerformItemClick.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view whose children come from an adapter.
    /// </summary>
    public abstract partial class AdapterView : ViewGroup
    {
        /// <summary>The position of no item.</summary>
        public const int InvalidPosition = -1;

        /// <summary>The id of no item.</summary>
        public const long InvalidRowId = long.MinValue;

        IOnItemClickListener onItemClickListener;
        IOnItemSelectedListener onItemSelectedListener;
        EventHandler<ItemClickEventArgs> itemClickHandlers;
        EventHandler<ItemSelectedEventArgs> itemSelectedHandlers;
        EventHandler<NothingSelectedEventArgs> nothingSelectedHandlers;
        View emptyView;

        /// <summary>Creates an adapter view in the given context.</summary>
        public AdapterView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element.</summary>
        public AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element with a default style.</summary>
        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element with default styles.</summary>
        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates an adapter view for a Java reference.</summary>
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The adapter, whatever its kind.
        /// </summary>
        public abstract IAdapter RawAdapter { get; set; }

        /// <summary>
        /// The number of items, with headers and footers.
        /// </summary>
        public virtual int Count => RawAdapter?.Count ?? 0;

        /// <summary>
        /// The item at a position.
        /// </summary>
        public virtual Java.Lang.Object GetItemAtPosition(int position)
        {
            var adapter = RawAdapter;
            return adapter == null || position < 0 || position >= adapter.Count ? null : adapter.GetItem(position);
        }

        /// <summary>
        /// The id of the item at a position.
        /// </summary>
        public virtual long GetItemIdAtPosition(int position)
        {
            var adapter = RawAdapter;
            return adapter == null || position < 0 || position >= adapter.Count ? InvalidRowId : adapter.GetItemId(position);
        }

        /// <summary>
        /// The position of the first item shown.
        /// </summary>
        public virtual int FirstVisiblePosition => 0;

        /// <summary>
        /// The position of the last item shown.
        /// </summary>
        public virtual int LastVisiblePosition => Count - 1;

        /// <summary>
        /// The view shown when there are no items.
        /// </summary>
        public virtual View EmptyView
        {
            get => emptyView;
            set
            {
                emptyView = value;
                UpdateEmptyView();
            }
        }

        /// <summary>
        /// Shows the empty view when there are no items.
        /// </summary>
        internal void UpdateEmptyView()
        {
            if (emptyView != null)
            {
                emptyView.Visibility = RawAdapter == null || RawAdapter.IsEmpty ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        #region Selection

        /// <summary>The position of the selected item, or InvalidPosition.</summary>
        public virtual int SelectedItemPosition { get; internal set; } = InvalidPosition;

        /// <summary>The id of the selected item, or InvalidRowId.</summary>
        public virtual long SelectedItemId => GetItemIdAtPosition(SelectedItemPosition);

        /// <summary>The selected item, or null.</summary>
        public virtual Java.Lang.Object SelectedItem => GetItemAtPosition(SelectedItemPosition);

        /// <summary>The view of the selected item, or null.</summary>
        public abstract View SelectedView { get; }

        /// <summary>Selects the item at a position.</summary>
        public abstract void SetSelection(int position);

        #endregion

        #region Events

        /// <summary>
        /// The listener of item clicks (in place of the ItemClick handlers).
        /// </summary>
        public IOnItemClickListener OnItemClickListener
        {
            get => onItemClickListener;
            set
            {
                onItemClickListener = value;
                itemClickHandlers = null;
            }
        }

        /// <summary>
        /// The listener of selections (in place of the ItemSelected handlers).
        /// </summary>
        public IOnItemSelectedListener OnItemSelectedListener
        {
            get => onItemSelectedListener;
            set
            {
                onItemSelectedListener = value;
                itemSelectedHandlers = null;
                nothingSelectedHandlers = null;
            }
        }

        /// <summary>
        /// Raised when an item is clicked.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick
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
        /// Raised when an item is selected.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ItemSelected
        {
            add
            {
                itemSelectedHandlers += value;
                onItemSelectedListener = null;
            }
            remove
            {
                itemSelectedHandlers -= value;
            }
        }

        /// <summary>
        /// Clicks the item at a position: calls the item click listener or ItemClick handlers.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (onItemClickListener != null)
            {
                onItemClickListener.OnItemClick(this, view, position, id);
                return true;
            }
            if (itemClickHandlers != null)
            {
                itemClickHandlers(this, new ItemClickEventArgs(this, view, position, id));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells the selection listener or handlers about the selected item.
        /// </summary>
        internal void FireSelected(View view, int position, long id)
        {
            if (position == InvalidPosition)
            {
                onItemSelectedListener?.OnNothingSelected(this);
                nothingSelectedHandlers?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            onItemSelectedListener?.OnItemSelected(this, view, position, id);
            itemSelectedHandlers?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        #endregion

        /// <summary>Listener of item clicks.</summary>
        public partial interface IOnItemClickListener : IJavaObject
        {
            /// <summary>Called when an item is clicked.</summary>
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        /// <summary>Listener of selections.</summary>
        public partial interface IOnItemSelectedListener : IJavaObject
        {
            /// <summary>Called when an item is selected.</summary>
            void OnItemSelected(AdapterView parent, View view, int position, long id);

            /// <summary>Called when the selection becomes empty.</summary>
            void OnNothingSelected(AdapterView parent);
        }

        /// <summary>Arguments of the ItemClick event.</summary>
        public partial class ItemClickEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }

            /// <summary>The view of the item.</summary>
            public View View { get; }

            /// <summary>The position of the item.</summary>
            public int Position { get; }

            /// <summary>The id of the item.</summary>
            public long Id { get; }
        }

        /// <summary>Arguments of the ItemSelected event.</summary>
        public partial class ItemSelectedEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }

            /// <summary>The view of the item.</summary>
            public View View { get; }

            /// <summary>The position of the item.</summary>
            public int Position { get; }

            /// <summary>The id of the item.</summary>
            public long Id { get; }
        }

        /// <summary>Arguments of the NothingSelected event.</summary>
        public partial class NothingSelectedEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public NothingSelectedEventArgs(AdapterView parent)
            {
                Parent = parent;
            }

            /// <summary>The adapter view.</summary>
            public AdapterView Parent { get; }
        }
    }

    /// <summary>
    /// An adapter view with a typed adapter.
    /// </summary>
    public abstract partial class AdapterView<T> : AdapterView
        where T : class, IAdapter
    {
        /// <summary>Creates an adapter view in the given context.</summary>
        public AdapterView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element.</summary>
        public AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element with a default style.</summary>
        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates an adapter view from the attributes of a layout XML element with default styles.</summary>
        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates an adapter view for a Java reference.</summary>
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The adapter.</summary>
        public abstract T Adapter { get; set; }

        /// <summary>The adapter, whatever its kind.</summary>
        public override IAdapter RawAdapter
        {
            get => Adapter;
            set => Adapter = (T)value;
        }
    }

    /// <summary>
    /// States of the scrolling of a list.
    /// </summary>
    public enum ScrollState
    {
        /// <summary>Not scrolling.</summary>
        Idle = 0,
    }

    /// <summary>
    /// How a list scrolls to new items.
    /// </summary>
    public enum TranscriptMode
    {
        /// <summary>Never.</summary>
        Disabled = 0,
        /// <summary>When the last item is shown.</summary>
        Normal = 1,
    }

    /// <summary>
    /// Choice modes of a list.
    /// </summary>
    public enum ChoiceMode
    {
        /// <summary>No choice.</summary>
        None = 0,
        /// <summary>One item.</summary>
        Single = 1,
        /// <summary>Several items.</summary>
        Multiple = 2,
        /// <summary>Several items in an action mode.</summary>
        MultipleModal = 3,
    }

    /// <summary>
    /// The base of list and grid views: the rows made through the adapter, scrolling and its events.
    /// </summary>
    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        readonly List<View> headers = new List<View>();
        readonly List<View> footers = new List<View>();
        readonly Dictionary<int, bool> checkedItems = new Dictionary<int, bool>();
        AdapterObserver observer;
        bool dirty;
        bool populating;
        int rowCount;
        IOnScrollListener onScrollListener;
        EventHandler<ScrollEventArgs> scrollHandlers;
        EventHandler<ScrollStateChangedEventArgs> scrollStateChangedHandlers;

        /// <summary>Creates a list in the given context.</summary>
        public AbsListView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a list from the attributes of a layout XML element.</summary>
        public AbsListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a list from the attributes of a layout XML element with a default style.</summary>
        public AbsListView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a list from the attributes of a layout XML element with default styles.</summary>
        public AbsListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a list for a Java reference.</summary>
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Adapter and rows

        /// <summary>
        /// The adapter whose items the list shows; setting it builds the rows.
        /// </summary>
        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null && observer != null)
                {
                    adapter.UnregisterDataSetObserver(observer);
                }
                adapter = value;
                if (adapter != null)
                {
                    observer = observer ?? new AdapterObserver(this);
                    adapter.RegisterDataSetObserver(observer);
                }
                checkedItems.Clear();
                SelectedItemPosition = InvalidPosition;
                Invalidated();
            }
        }

        /// <summary>
        /// The number of items, with headers and footers.
        /// </summary>
        public override int Count => headers.Count + (adapter?.Count ?? 0) + footers.Count;

        /// <summary>
        /// The item at a position (headers and footers give null).
        /// </summary>
        public override Java.Lang.Object GetItemAtPosition(int position)
        {
            int index = position - headers.Count;
            return adapter == null || index < 0 || index >= adapter.Count ? null : adapter.GetItem(index);
        }

        /// <summary>
        /// The id of the item at a position.
        /// </summary>
        public override long GetItemIdAtPosition(int position)
        {
            int index = position - headers.Count;
            return adapter == null || index < 0 || index >= adapter.Count ? -1 : adapter.GetItemId(index);
        }

        /// <summary>The header views.</summary>
        internal List<View> Headers => headers;

        /// <summary>The footer views.</summary>
        internal List<View> Footers => footers;

        /// <summary>
        /// Marks the rows for rebuilding and queues the rebuild on the UI thread.
        /// </summary>
        internal void Invalidated()
        {
            dirty = true;
            UpdateEmptyView();
            if (Looper.MainLooper != null)
            {
                new Handler(Looper.MainLooper).Post(() => EnsureRows());
            }
        }

        /// <summary>
        /// Rebuilds the rows if the data changed since they were built.
        /// </summary>
        internal void EnsureRows()
        {
            if (!dirty || populating)
            {
                return;
            }
            dirty = false;
            populating = true;
            try
            {
                var old = new List<View>();
                for (int i = 0; i < base.ChildCount; i++)
                {
                    old.Add(base.GetChildAt(i));
                }
                DetachAllViewsFromParent();
                var rows = MakeRows(old.Where(v => !headers.Contains(v) && !footers.Contains(v)).ToList());
                rowCount = rows.Count;
                int index = 0;
                foreach (var view in headers.Concat(rows).Concat(footers))
                {
                    if (view.Parent != null)
                    {
                        continue;
                    }
                    var parameters = view.LayoutParameters ?? GenerateDefaultLayoutParams();
                    AddViewInLayout(view, index++, parameters);
                }
                LayOutRows();
                foreach (var discarded in old)
                {
                    if (discarded.Parent == null && discarded.IsAttachedToWindow)
                    {
                        discarded.DispatchDetachedFromWindow();
                    }
                }
                UpdateEmptyView();
            }
            finally
            {
                populating = false;
            }
        }

        /// <summary>
        /// Measures each row at the list's width (the screen's while the list has none yet) and lays it out below the
        /// one before, as a list does before its rows are drawn (a row's view may set its text once measured).
        /// </summary>
        private void LayOutRows()
        {
            int width = Width > 0 ? Width : Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            int top = 0;
            for (int i = 0; i < base.ChildCount; i++)
            {
                var row = base.GetChildAt(i);
                row.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                row.Layout(0, top, width, top + row.MeasuredHeight);
                top += row.MeasuredHeight;
            }
        }

        /// <summary>
        /// Makes the row views through the adapter, reusing old rows as convert views.
        /// </summary>
        internal virtual List<View> MakeRows(List<View> oldRows)
        {
            var rows = new List<View>();
            if (adapter == null)
            {
                return rows;
            }
            var scrap = new Dictionary<int, Queue<View>>();
            foreach (var row in oldRows)
            {
                int type = row.GetTag(RowTypeKey) is Java.Lang.Integer boxed ? boxed.IntValue() : 0;
                if (!scrap.TryGetValue(type, out var queue))
                {
                    scrap[type] = queue = new Queue<View>();
                }
                queue.Enqueue(row);
            }
            int count = adapter.Count;
            for (int position = 0; position < count; position++)
            {
                int type = adapter.GetItemViewType(position);
                View convertView = type >= 0 && scrap.TryGetValue(type, out var queue) && queue.Count > 0 ? queue.Dequeue() : null;
                View row = adapter.GetView(position, convertView, this);
                if (row == null)
                {
                    continue;
                }
                if (row.Parent is ViewGroup other && other != this)
                {
                    other.RemoveView(row);
                }
                row.SetTag(RowTypeKey, new Java.Lang.Integer(type));
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The tag key under which a row keeps its view type.</summary>
        internal const int RowTypeKey = 0x7f7f0001;

        /// <summary>
        /// The number of rows, with headers and footers; the rows are built first if needed.
        /// </summary>
        public override int ChildCount
        {
            get
            {
                EnsureRows();
                return base.ChildCount;
            }
        }

        /// <summary>
        /// The row at an index; the rows are built first if needed.
        /// </summary>
        public override View GetChildAt(int index)
        {
            EnsureRows();
            return base.GetChildAt(index);
        }

        internal override View FindViewTraversal(int id)
        {
            EnsureRows();
            return base.FindViewTraversal(id);
        }

        internal override void DispatchAttachedToWindow()
        {
            EnsureRows();
            base.DispatchAttachedToWindow();
        }

        /// <summary>
        /// The position of the last item shown.
        /// </summary>
        public override int LastVisiblePosition
        {
            get
            {
                EnsureRows();
                return base.ChildCount - 1;
            }
        }

        /// <summary>
        /// List layout parameters read from a layout XML element.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// The default layout parameters of a row: match parent, wrap content.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        #endregion

        #region Selection and choice

        /// <summary>The view of the selected item, or null.</summary>
        public override View SelectedView => SelectedItemPosition < 0 ? null : GetChildAt(SelectedItemPosition - FirstVisiblePosition);

        /// <summary>Selects the item at a position.</summary>
        public override void SetSelection(int position)
        {
            SelectedItemPosition = position;
        }

        /// <summary>How items are chosen.</summary>
        public virtual ChoiceMode ChoiceMode { get; set; }

        /// <summary>Sets whether an item is chosen.</summary>
        public virtual void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single && value)
            {
                checkedItems.Clear();
            }
            checkedItems[position] = value;
        }

        /// <summary>Whether an item is chosen.</summary>
        public virtual bool IsItemChecked(int position)
        {
            return checkedItems.TryGetValue(position, out bool value) && value;
        }

        /// <summary>
        /// Clicks the item at a position: in a choice mode it changes its chosen state, then the click listeners run.
        /// </summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single)
            {
                SetItemChecked(position, true);
            }
            else if (ChoiceMode == ChoiceMode.Multiple || ChoiceMode == ChoiceMode.MultipleModal)
            {
                SetItemChecked(position, !IsItemChecked(position));
            }
            return base.PerformItemClick(view, position, id);
        }

        #endregion

        #region Scrolling

        /// <summary>Sets the listener of scrolling (in place of the Scroll handlers).</summary>
        public virtual void SetOnScrollListener(IOnScrollListener l)
        {
            onScrollListener = l;
            scrollHandlers = null;
            scrollStateChangedHandlers = null;
        }

        /// <summary>Raised when the list scrolled.</summary>
        public event EventHandler<ScrollEventArgs> Scroll
        {
            add
            {
                scrollHandlers += value;
                onScrollListener = null;
            }
            remove
            {
                scrollHandlers -= value;
            }
        }

        /// <summary>Raised when the scroll state changed.</summary>
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged
        {
            add
            {
                scrollStateChangedHandlers += value;
                onScrollListener = null;
            }
            remove
            {
                scrollStateChangedHandlers -= value;
            }
        }

        /// <summary>
        /// Tells the scroll listeners that the list shows the given items.
        /// </summary>
        internal void FireScroll()
        {
            int first = FirstVisiblePosition;
            int visible = ChildCount;
            int total = Count;
            onScrollListener?.OnScroll(this, first, visible, total);
            scrollHandlers?.Invoke(this, new ScrollEventArgs(this, first, visible, total));
        }

        /// <summary>Scrolls so that the item at a position is shown.</summary>
        public virtual void SmoothScrollToPosition(int position)
        {
            FireScroll();
        }

        /// <summary>Scrolls so that the item at a position is shown at an offset from the top.</summary>
        public virtual void SmoothScrollToPositionFromTop(int position, int offset)
        {
            FireScroll();
        }

        /// <summary>Scrolls by a number of items.</summary>
        public virtual void SmoothScrollByOffset(int offset)
        {
            FireScroll();
        }

        /// <summary>How the list scrolls to new items.</summary>
        public virtual TranscriptMode TranscriptMode { get; set; }

        /// <summary>Sets the selector of the items; nothing is drawn here.</summary>
        public virtual void SetSelector(int resID)
        {
        }

        /// <summary>Sets the selector of the items; nothing is drawn here.</summary>
        public virtual void SetSelector(Drawable sel)
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the rows when the adapter tells a data change.
        /// </summary>
        sealed class AdapterObserver : DataSetObserver
        {
            readonly AbsListView owner;

            public AdapterObserver(AbsListView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.Invalidated();
            }

            public override void OnInvalidated()
            {
                owner.Invalidated();
            }
        }

        /// <summary>
        /// Layout parameters of a row.
        /// </summary>
        public new partial class LayoutParams : ViewGroup.LayoutParams
        {
            /// <summary>Creates parameters of the given width and height.</summary>
            public LayoutParams(int w, int h)
                : base(w, h)
            {
            }

            /// <summary>Creates parameters of the given width, height and view type.</summary>
            public LayoutParams(int w, int h, int viewType)
                : base(w, h)
            {
            }

            /// <summary>Copies layout parameters.</summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
            }

            /// <summary>Reads the parameters from a layout XML element.</summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
            }
        }

        /// <summary>Listener of scrolling.</summary>
        public partial interface IOnScrollListener : IJavaObject
        {
            /// <summary>Called when the list scrolled.</summary>
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);

            /// <summary>Called when the scroll state changed.</summary>
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

        /// <summary>Arguments of the Scroll event.</summary>
        public partial class ScrollEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                View = view;
                FirstVisibleItem = firstVisibleItem;
                VisibleItemCount = visibleItemCount;
                TotalItemCount = totalItemCount;
            }

            /// <summary>The list.</summary>
            public AbsListView View { get; }

            /// <summary>The position of the first item shown.</summary>
            public int FirstVisibleItem { get; }

            /// <summary>The number of items shown.</summary>
            public int VisibleItemCount { get; }

            /// <summary>The number of items.</summary>
            public int TotalItemCount { get; }
        }

        /// <summary>Arguments of the ScrollStateChanged event.</summary>
        public partial class ScrollStateChangedEventArgs : EventArgs
        {

            /// <summary>The list.</summary>
            public AbsListView View { get; }

            /// <summary>The new scroll state.</summary>
            public ScrollState ScrollState { get; }
        }
    }

    /// <summary>
    /// A vertical list of rows made by an adapter, with optional header and footer views.
    /// </summary>
    public partial class ListView : AbsListView
    {
        /// <summary>Creates a list view in the given context.</summary>
        public ListView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a list view from the attributes of a layout XML element.</summary>
        public ListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a list view from the attributes of a layout XML element with a default style.</summary>
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a list view from the attributes of a layout XML element with default styles.</summary>
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a list view for a Java reference.</summary>
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Adds a view shown before the rows.</summary>
        public virtual void AddHeaderView(View v)
        {
            AddHeaderView(v, null, true);
        }

        /// <summary>Adds a view shown before the rows.</summary>
        public virtual void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
        {
            Headers.Add(v);
            Invalidated();
        }

        /// <summary>Removes a header view.</summary>
        public virtual bool RemoveHeaderView(View v)
        {
            bool removed = Headers.Remove(v);
            if (removed)
            {
                if (v.Parent == this)
                {
                    RemoveView(v);
                }
                Invalidated();
            }
            return removed;
        }

        /// <summary>The number of header views.</summary>
        public virtual int HeaderViewsCount => Headers.Count;

        /// <summary>Adds a view shown after the rows.</summary>
        public virtual void AddFooterView(View v)
        {
            AddFooterView(v, null, true);
        }

        /// <summary>Adds a view shown after the rows.</summary>
        public virtual void AddFooterView(View v, Java.Lang.Object data, bool isSelectable)
        {
            Footers.Add(v);
            Invalidated();
        }

        /// <summary>The divider between rows (the theme's divider drawable until set); nothing is drawn here.</summary>
        public virtual Drawable Divider { get; set; } = new ColorDrawable();

        /// <summary>The height of the divider.</summary>
        public virtual int DividerHeight { get; set; }

        /// <summary>Whether a divider is drawn over the footers.</summary>
        public virtual void SetFooterDividersEnabled(bool footerDividersEnabled)
        {
        }

        /// <summary>Whether the rows' children can take focus.</summary>
        public virtual bool ItemsCanFocus { get; set; }

        /// <summary>Selects the first item after the headers.</summary>
        public virtual void SetSelectionAfterHeaderView()
        {
            SetSelection(HeaderViewsCount);
        }

        /// <summary>Selects an item shown at an offset from the top.</summary>
        public virtual void SetSelectionFromTop(int position, int y)
        {
            SetSelection(position);
            FireScroll();
        }

        /// <summary>Selects an item.</summary>
        public override void SetSelection(int position)
        {
            base.SetSelection(position);
        }
    }

    /// <summary>
    /// A grid of cells made by an adapter.
    /// </summary>
    public partial class GridView : AbsListView
    {

        /// <summary>Creates a grid view from the attributes of a layout XML element.</summary>
        public GridView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            NumColumns = (attrs as LayoutAttributeSet)?.GetInt("android:numColumns", 1) ?? 1;
        }

        /// <summary>The number of columns.</summary>
        public virtual int NumColumns { get; set; } = 1;

        /// <summary>Sets the placement of the cells.</summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
        }
    }
}
