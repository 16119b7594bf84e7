/*
 * List view with percent-of-display sizing plus an infinite-scroll footer. Unless the layout marks
 * the list as server-arranged, ParseAttributes adds a hidden progress footer and registers the
 * list as its own scroll listener. OnScroll records the visible window, and when scrolling stops
 * near the end, OnScrollStateChanged shows the footer, sets IsLoadMore and raises LoadMore. The
 * consumer loads data and then sets IsLoadMore back to false, which hides the footer and allows
 * the next request.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToListView : ListView, global::Android.Widget.AbsListView.IOnScrollListener
    {
        public event EventHandler LoadMore;

        /// <summary>
        /// Set by the consumer once there is nothing more to load; while it is true, LoadMore is
        /// not raised.
        /// </summary>
        public bool BottomReached { get; set; }

        public bool AllowLoadMore
        {
            get { return allowLoadMore; }
            set { allowLoadMore = value; }
        }

        public bool IsLoadMore
        {
            get { return isLoadMore; }
            set
            {
                isLoadMore = value;
                // Server-arranged lists and lists built in code have no footer to show.
                if (loadMoreFooter != null)
                {
                    loadMoreFooter.Visibility = isLoadMore ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        public int WidthPercent
        {
            get { return widthPercent; }
            set { widthPercent = value; }
        }

        public int HeightPercent
        {
            get { return heightPercent; }
            set { heightPercent = value; }
        }

        /// <summary>
        /// These hold the last values from OnScroll and are read by OnScrollStateChanged. They stay
        /// 0 until the first scroll callback, and a total of 0 blocks loading.
        /// </summary>
        private int firstVisibleItem;
        private int visibleItemCount;
        private int totalItemCount;
        private int widthPercent = -1;
        private int heightPercent = -1;
        private bool isLoadMore;
        private bool allowLoadMore = true;
        private View loadMoreFooter;

        public MidaToListView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToListView(IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToListView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToListView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }
              
        protected void Initialize()
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // -1 leaves the spec unchanged; views built in code start at -1 too.
            if (widthPercent > -1)
            {
                // For example, 1080 pixels at 50 percent gives exactly 540; fractional results
                // round up.
                int actualWidth = (int)Math.Ceiling(Resources.DisplayMetrics.WidthPixels / 100f * widthPercent);
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec(actualWidth, MeasureSpecMode.Exactly);
            }

            if (heightPercent > -1)
            {
                int actualHeight = (int)Math.Ceiling(Resources.DisplayMetrics.HeightPixels / 100f * heightPercent);
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(actualHeight, MeasureSpecMode.Exactly);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = Context.ObtainStyledAttributes(
                attrs, Resource.Styleable.MidaToSizeInPercents))
            {
                widthPercent = a.GetInt(
                    Resource.Styleable.MidaToSizeInPercents_WidthPercent, -1);

                heightPercent = a.GetInt(
                    Resource.Styleable.MidaToSizeInPercents_HeightPercent, -1);

                a.Recycle();
            }

            // The footer and the scroll listener exist only for lists not marked server-arranged.
            // OnScrollStateChanged uses the footer without a null check, which holds only because
            // the listener is registered in the same branch.
            using (var a = Context.ObtainStyledAttributes(
                attrs, Resource.Styleable.MidaToListAttributes))
            {
                var isServerArrangement = a.GetBoolean(Resource.Styleable.MidaToListAttributes_IsServerArrangement, false);

                if (!isServerArrangement)
                {
                    loadMoreFooter = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.SDIndeterminateProgress, null);
                    // The footer spans the list width at 55 dp high and stays hidden until a load
                    // begins.
                    loadMoreFooter.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                    ((SDProgressView)((global::Android.Widget.FrameLayout)loadMoreFooter).GetChildAt(0)).ApplyColorFilter(new global::Android.Graphics.Color());
                    loadMoreFooter.Visibility = ViewStates.Gone;
                    AddFooterView(loadMoreFooter);

                    SetOnScrollListener(this);
                }

                a.Recycle();
            }
        }

        protected virtual void OnLoadMore()
        {
            // Copying the delegate to a local keeps a subscriber removed between the check and the
            // call from leaving a null delegate.
            EventHandler handler = LoadMore;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            this.firstVisibleItem = firstVisibleItem;
            this.visibleItemCount = visibleItemCount;
            this.totalItemCount = totalItemCount;
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
            // This fires only once scrolling has stopped and fewer than 4 items lie beyond the
            // last visible one. With a total of 20, first 12 and 6 visible, 2 remain and a load
            // starts; with first 8, 6 remain and nothing happens.
            if (!isLoadMore && !BottomReached && AllowLoadMore && scrollState == ScrollState.Idle && totalItemCount > 0 &&
                    (totalItemCount - (firstVisibleItem + visibleItemCount)) < 4)
            {
                // The flag is set before the event is raised, so a second idle callback cannot
                // start another load, and the handler already sees IsLoadMore as true.
                isLoadMore = true;
                loadMoreFooter.Visibility = ViewStates.Visible;
                OnLoadMore();
            }
        }
    }
}
