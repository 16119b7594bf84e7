// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView binding): androidx.recyclerview.widget.RecyclerView.
// The rows are made through the adapter: for each item the view holder comes from the app's
// OnCreateViewHolder, is bound by OnBindViewHolder and its item view becomes a child of the
// RecyclerView. As in the real widget, this happens on the UI thread after the adapter is set or
// changed (at the next layout). There is no screen size, so every row is made and counts as visible;
// nothing is drawn and there is no recycling.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// A list whose rows are made by an adapter through view holders.
    /// </summary>
    [Register("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
    public partial class RecyclerView : ViewGroup
    {
        /// <summary>
        /// The position of a holder that is not in the list.
        /// </summary>
        public const int NoPosition = -1;

        private readonly List<ViewHolder> holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> itemDecorations = new List<ItemDecoration>();
        private readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        private Adapter adapter;
        private LayoutManager layoutManager;
        private bool rowsPosted;

        /// <summary>
        /// Creates the list.
        /// </summary>
        public RecyclerView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the list from layout attributes.
        /// </summary>
        public RecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the list from layout attributes and a default style.
        /// </summary>
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Creates the list for a Java reference.
        /// </summary>
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Adapter and layout manager

        /// <summary>
        /// Sets the adapter that makes the rows; the rows are made anew on the UI thread.
        /// </summary>
        public virtual void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
            {
                this.adapter.Attached.Remove(this);
            }

            this.adapter = adapter;
            if (adapter != null)
            {
                adapter.Attached.Add(this);
            }

            RequestRows();
        }

        /// <summary>
        /// The adapter, or null.
        /// </summary>
        public Adapter GetAdapter()
        {
            return adapter;
        }

        /// <summary>
        /// Sets the layout manager that places the rows.
        /// </summary>
        public virtual void SetLayoutManager(LayoutManager layout)
        {
            if (layoutManager != null)
            {
                layoutManager.Recycler = null;
            }

            layoutManager = layout;
            if (layout != null)
            {
                layout.Recycler = this;
            }
        }

        /// <summary>
        /// The layout manager, or null.
        /// </summary>
        public LayoutManager GetLayoutManager()
        {
            return layoutManager;
        }

        #endregion

        #region Rows

        /// <summary>
        /// Asks for the rows to be made anew on the UI thread, once however often it is asked.
        /// </summary>
        internal void RequestRows()
        {
            if (rowsPosted)
            {
                return;
            }

            rowsPosted = true;
            Post(MakeRows);
        }

        /// <summary>
        /// Drops the rows and makes one for each item of the adapter.
        /// </summary>
        private void MakeRows()
        {
            rowsPosted = false;
            foreach (var holder in holders)
            {
                holder.OwnerRecyclerView = null;
                holder.LayoutPositionValue = NoPosition;
                RemoveView(holder.ItemView);
            }

            holders.Clear();
            if (adapter == null)
            {
                return;
            }

            var count = adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var viewType = adapter.GetItemViewType(position);
                var holder = adapter.OnCreateViewHolder(this, viewType);
                holder.OwnerRecyclerView = this;
                holder.LayoutPositionValue = position;
                adapter.OnBindViewHolder(holder, position);
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        /// <summary>
        /// The holder whose item view is <paramref name="child"/>, or null.
        /// </summary>
        internal ViewHolder HolderOf(View child)
        {
            foreach (var holder in holders)
            {
                if (holder.ItemView == child)
                {
                    return holder;
                }
            }

            return null;
        }

        /// <summary>
        /// The holder at <paramref name="position"/>, or null.
        /// </summary>
        internal ViewHolder HolderAt(int position)
        {
            return position >= 0 && position < holders.Count ? holders[position] : null;
        }

        /// <summary>
        /// The number of rows made.
        /// </summary>
        internal int RowCount
        {
            get { return holders.Count; }
        }

        /// <summary>
        /// The adapter position of the row <paramref name="child"/>, or NoPosition.
        /// </summary>
        public int GetChildAdapterPosition(View child)
        {
            var holder = HolderOf(child);
            return holder == null ? NoPosition : holder.AdapterPosition;
        }

        /// <summary>
        /// The layout position of the row <paramref name="child"/>, or NoPosition.
        /// </summary>
        public int GetChildLayoutPosition(View child)
        {
            var holder = HolderOf(child);
            return holder == null ? NoPosition : holder.LayoutPosition;
        }

        #endregion

        #region Decorations and scrolling

        /// <summary>
        /// Adds a decoration; nothing is drawn here.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
            itemDecorations.Add(decor);
        }

        /// <summary>
        /// Removes a decoration.
        /// </summary>
        public void RemoveItemDecoration(ItemDecoration decor)
        {
            itemDecorations.Remove(decor);
        }

        /// <summary>
        /// Adds a listener told of scrolls.
        /// </summary>
        public void AddOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Add(listener);
        }

        /// <summary>
        /// Scrolls to <paramref name="position"/>; every row is shown here, so only the scroll
        /// listeners are told, with no distance.
        /// </summary>
        public virtual void ScrollToPosition(int position)
        {
            DispatchOnScrolled(0, 0);
        }

        /// <summary>
        /// Scrolls smoothly to <paramref name="position"/>; as ScrollToPosition.
        /// </summary>
        public virtual void SmoothScrollToPosition(int position)
        {
            DispatchOnScrolled(0, 0);
        }

        /// <summary>
        /// The horizontal scroll offset; the list is never scrolled here.
        /// </summary>
        public new virtual int ComputeHorizontalScrollOffset()
        {
            return 0;
        }

        /// <summary>
        /// Called when the list scrolled by (<paramref name="dx"/>, <paramref name="dy"/>).
        /// </summary>
        public virtual void OnScrolled(int dx, int dy)
        {
        }

        private void DispatchOnScrolled(int dx, int dy)
        {
            OnScrolled(dx, dy);
            foreach (var listener in scrollListeners.ToArray())
            {
                listener.OnScrolled(this, dx, dy);
            }
        }

        /// <summary>
        /// Lays out the rows; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        #endregion
    }
}
