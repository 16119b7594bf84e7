// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView binding): androidx.recyclerview.widget.RecyclerView.Adapter
// and RecyclerView.ViewHolder. A change reported by the adapter makes the lists that show it build
// their rows anew through OnCreateViewHolder/OnBindViewHolder.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        /// <summary>
        /// Makes and binds the view holders of a RecyclerView's rows.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
        public abstract partial class Adapter : Java.Lang.Object
        {
            /// <summary>
            /// The lists that show this adapter.
            /// </summary>
            internal readonly List<RecyclerView> Attached = new List<RecyclerView>();

            /// <summary>
            /// Creates the adapter.
            /// </summary>
            protected Adapter()
            {
            }

            /// <summary>
            /// Creates the adapter for a Java reference.
            /// </summary>
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// The number of items.
            /// </summary>
            public abstract int ItemCount { get; }

            /// <summary>
            /// Makes a holder for a row of <paramref name="viewType"/>.
            /// </summary>
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            /// <summary>
            /// Shows the item at <paramref name="position"/> in <paramref name="holder"/>.
            /// </summary>
            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>
            /// The view type of the item at <paramref name="position"/>; 0 unless overridden.
            /// </summary>
            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            /// <summary>
            /// Tells the lists that every item may have changed.
            /// </summary>
            public void NotifyDataSetChanged()
            {
                RequestRows();
            }

            /// <summary>
            /// Tells the lists that the item at <paramref name="position"/> changed.
            /// </summary>
            public void NotifyItemChanged(int position)
            {
                RequestRows();
            }

            /// <summary>
            /// Tells the lists that an item moved.
            /// </summary>
            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                RequestRows();
            }

            /// <summary>
            /// Tells the lists that the item at <paramref name="position"/> was removed.
            /// </summary>
            public void NotifyItemRemoved(int position)
            {
                RequestRows();
            }

            private void RequestRows()
            {
                foreach (var recyclerView in Attached.ToArray())
                {
                    recyclerView.RequestRows();
                }
            }
        }

        /// <summary>
        /// Holds the view of one row and its place in the list.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
        public abstract partial class ViewHolder : Java.Lang.Object
        {
            /// <summary>The list the row is in, or null.</summary>
            internal RecyclerView OwnerRecyclerView;

            /// <summary>The row's position, or NoPosition.</summary>
            internal int LayoutPositionValue = NoPosition;

            /// <summary>
            /// Creates a holder of <paramref name="itemView"/>.
            /// </summary>
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            /// <summary>
            /// Creates a holder for a Java reference.
            /// </summary>
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// The row's view.
            /// </summary>
            public View ItemView { get; set; }

            /// <summary>
            /// The position of the row's item in the adapter, or NoPosition.
            /// </summary>
            public int AdapterPosition
            {
                get { return OwnerRecyclerView == null ? NoPosition : LayoutPositionValue; }
            }

            /// <summary>
            /// The position of the row in the list, or NoPosition.
            /// </summary>
            public int LayoutPosition
            {
                get { return LayoutPositionValue; }
            }

            /// <summary>
            /// Old name of LayoutPosition.
            /// </summary>
            public int Position
            {
                get { return LayoutPositionValue; }
            }
        }
    }
}
