// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView binding): the nested types of
// androidx.recyclerview.widget.RecyclerView that the app uses: LayoutManager, ItemDecoration,
// OnScrollListener, State and LayoutParams. Nothing is drawn or measured here.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        /// <summary>
        /// Places the rows of a RecyclerView.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
        public abstract partial class LayoutManager : Java.Lang.Object
        {
            /// <summary>The list this manager places, or null.</summary>
            internal RecyclerView Recycler;

            /// <summary>
            /// Creates the manager.
            /// </summary>
            protected LayoutManager()
            {
            }

            /// <summary>
            /// Creates the manager for a Java reference.
            /// </summary>
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// The number of items in the adapter of the list.
            /// </summary>
            public int ItemCount
            {
                get
                {
                    var adapter = Recycler == null ? null : Recycler.GetAdapter();
                    return adapter == null ? 0 : adapter.ItemCount;
                }
            }

            /// <summary>
            /// The row view at adapter <paramref name="position"/>, or null.
            /// </summary>
            public virtual View FindViewByPosition(int position)
            {
                var holder = Recycler == null ? null : Recycler.HolderAt(position);
                return holder == null ? null : holder.ItemView;
            }
        }

        /// <summary>
        /// Draws around and over the rows; nothing is drawn here.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$ItemDecoration", DoNotGenerateAcw = true)]
        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            /// <summary>
            /// Creates the decoration.
            /// </summary>
            protected ItemDecoration()
            {
            }

            /// <summary>
            /// Creates the decoration for a Java reference.
            /// </summary>
            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Sets the space around the row <paramref name="view"/>; none by default.
            /// </summary>
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
                outRect.Set(0, 0, 0, 0);
            }

            /// <summary>
            /// Draws under the rows.
            /// </summary>
            public virtual void OnDraw(Canvas c, RecyclerView parent)
            {
            }

            /// <summary>
            /// Draws over the rows.
            /// </summary>
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        /// <summary>
        /// Told when a RecyclerView scrolls.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$OnScrollListener", DoNotGenerateAcw = true)]
        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            /// <summary>
            /// Creates the listener.
            /// </summary>
            protected OnScrollListener()
            {
            }

            /// <summary>
            /// Creates the listener for a Java reference.
            /// </summary>
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Called after <paramref name="recyclerView"/> scrolled by (<paramref name="dx"/>,
            /// <paramref name="dy"/>).
            /// </summary>
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        /// <summary>
        /// The state of a layout pass, handed to decorations.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$State", DoNotGenerateAcw = true)]
        public partial class State : Java.Lang.Object
        {
            /// <summary>
            /// The number of items the pass lays out.
            /// </summary>
            public int ItemCount { get; internal set; }
        }

        /// <summary>
        /// The layout parameters of a row.
        /// </summary>
        [Register("androidx/recyclerview/widget/RecyclerView$LayoutParams", DoNotGenerateAcw = true)]
        public partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// Creates parameters of the given size.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }
}
