/*
 * Installs a vertical, non-reversed LinearLayoutManager and a scroll listener that raises
 * OnLoadMore whenever the end of the list is in view, relaying the listener's event through
 * OnLoadMoreInternal. The JNI-handle constructor skips this setup. A nested decoration draws a
 * drawable line between rows.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MidaTo.Android
{
	public class LoadMoreRecyclerView : RecyclerView
	{
		public event Action OnLoadMore;

		public LoadMoreRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public LoadMoreRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Init(context);
		}

		public LoadMoreRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) 
		{
			Init(context);
		}

		public LoadMoreRecyclerView(Context context) : base(context)
		{
			Init(context);
		}

		private void Init(Context context)
		{
			var layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
			SetLayoutManager(layoutManager);
			var loadMoreListener = new RecyclerViewLoadMoreListener(layoutManager);
			AddOnScrollListener(loadMoreListener);
			loadMoreListener.LoadMoreEvent += OnLoadMoreInternal;
        }

		private void OnLoadMoreInternal(object sender, EventArgs e)
		{
			OnLoadMore?.Invoke();
		}

        /// <summary>
        /// After each scroll it compares the rows on screen with the adapter's count; it fires on
        /// every callback while the end stays visible, so subscribers must ignore repeats.
        /// </summary>
        public class RecyclerViewLoadMoreListener : OnScrollListener
        {
            private LinearLayoutManager LayoutManager;
            public event LoadMoreEventHandler LoadMoreEvent;

            /// <summary>
            /// The first callback is skipped, since RecyclerView also calls OnScrolled after its
            /// initial layout without any scrolling.
            /// </summary>
            private bool _firstTimeScroll = true;

            public RecyclerViewLoadMoreListener(LinearLayoutManager layoutManager)
            {
                LayoutManager = layoutManager;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);

                var visibleItemCount = recyclerView.ChildCount;
                var totalItemCount = recyclerView.GetAdapter().ItemCount;
                var firstVisibleItem = LayoutManager.FindFirstVisibleItemPosition();

                // ChildCount counts attached rows, partly visible ones included. Example: 20
                // items, first visible 14 and 6 children gives 20 ≥ 20, so the event fires.
                if (visibleItemCount + firstVisibleItem >= totalItemCount && !_firstTimeScroll)
                {
                    LoadMoreEvent(this, null);//this gets triggered at the bottom of the list
                }
                _firstTimeScroll = false;
            }


            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        }

        /// <summary>
        /// Draws the line drawable under every child except the last, across the padded width,
        /// starting below the child's bottom margin and as tall as the drawable's intrinsic height.
        /// </summary>
        public class SimpleDividerItemDecoration : ItemDecoration
        {
            private Drawable mDivider;

            public SimpleDividerItemDecoration(Context context)
            {
                mDivider = context.Resources.GetDrawable(Resource.Drawable.line);
            }

            public override void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
                var left = parent.PaddingLeft;
                var right = parent.Width - parent.PaddingRight;

                var childCount = parent.ChildCount;
                for (int i = 0; i < childCount - 1; i++)
                {
                    View child = parent.GetChildAt(i);

                    var _params = child.LayoutParameters.JavaCast<RecyclerView.LayoutParams>();

                    var top = child.Bottom + _params.BottomMargin;
                    var bottom = top + mDivider.IntrinsicHeight;

                    mDivider.SetBounds(left, top, right, bottom);
                    mDivider.Draw(c);
                }
            }
        }
    }

 

}
