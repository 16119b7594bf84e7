/*
 * A RecyclerView that fixes its own vertical LinearLayoutManager and a 1dp shadow-coloured
 * divider. On downward scrolls it tells an adapter implementing ILoadMoreAdapter to load when the
 * end is near. Setting IsLoadMore on that adapter is the only action taken, and nothing here
 * clears it.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace MidaTo.Android
{
    public class SDLoadMoreRecyclerView : RecyclerView
    {
        /// <summary>
        /// How close, in items, the last visible item may come to the end before loading starts.
        /// </summary>
        const int VISIBLE_THRESHOLD = 5;

        LinearLayoutManager linearLayoutManager;
        ILoadMoreAdapter loadMoreAdapter;

        public SDLoadMoreRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public SDLoadMoreRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public SDLoadMoreRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SDLoadMoreRecyclerView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            linearLayoutManager = new LinearLayoutManager(Context);
            base.SetLayoutManager(linearLayoutManager);
            var divider = new SDDividerItemDecoration(new Color(ContextCompat.GetColor(Context, Resource.Color.color_shadow)), ValueConverterManager.DpToPx(1));
            AddItemDecoration(divider);
        }

        /// <summary>
        /// Empty, so the layout manager installed through base in Initialize cannot be replaced;
        /// the JNI constructor skips Initialize and leaves none.
        /// </summary>
        public override void SetLayoutManager(LayoutManager layout)
        {
        }

        public override void SetAdapter(Adapter adapter)
        {
            base.SetAdapter(adapter);
            // An adapter that does not implement ILoadMoreAdapter leaves this null, which turns
            // load-more off.
            loadMoreAdapter = adapter as ILoadMoreAdapter;
        }

        public override void OnScrolled(int dx, int dy)
        {
            base.OnScrolled(dx, dy);
            
            if(dy < 0)
            {
                return;
            }

            if (loadMoreAdapter != null && !loadMoreAdapter.IsBottomReached && !loadMoreAdapter.IsLoadMore)
            {
                int totalItemCount = linearLayoutManager.ItemCount;
                int lastVisibleItem = linearLayoutManager.FindLastVisibleItemPosition();
                // Example: 30 items with item 25 last visible gives 30 ≤ 30, so loading starts;
                // the IsLoadMore check above stops it being set again mid-load.
                if (totalItemCount <= lastVisibleItem + VISIBLE_THRESHOLD)
                {
                    loadMoreAdapter.IsLoadMore = true;
                }
            }
        }
    }
}
