/*
 * ViewPager that can stop forward swipes until the current page reports its end has been reached.
 * When LockSwipes is on, each page selection looks up the active page in the adapter. It then sets
 * swipeDisabled from that page's BottomReached and listens to its PageStateChanged. Touch handling
 * then lets rightward drags through and blocks others while swipeDisabled is set. CanGoNextChanged
 * reports whether forward movement is allowed.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using AndroidX.ViewPager.Widget;

namespace MidaTo.Android
{
    public class MidaToViewPager : ViewPager
    {
        bool lockSwipes;
        public bool LockSwipes
        {
            get { return lockSwipes; }
            // Turning the lock off also clears swipeDisabled, so no stale block survives; turning
            // it on does not re-evaluate the current page.
            set
            {
                lockSwipes = value;
                if (!lockSwipes)
                    swipeDisabled = false;
            }
        }

        bool swipeDisabled;

        /// <summary>
        /// With position still -1 this reads 0 &lt; Count, so it is true for any non-empty adapter.
        /// </summary>
        public bool CanGoNext => position + 1 < Adapter.Count;

        public bool CanGoBack => position > 0;

        /// <summary>
        /// -1 means no page has been selected or scrolled yet; CurrentPosition reports 0 in that
        /// case.
        /// </summary>
        int position = -1;

        public int CurrentPosition
        {
            get
            {
                if (position >= 0)
                    return position;
                return 0;
            }
        }

        /// <summary>
        /// Cached lazily from Adapter in HandlePageScrolled; once set it is not refreshed if the
        /// Adapter is replaced.
        /// </summary>
        IBasePageHolder adapter;


        protected MidaToViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToViewPager(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public event EventHandler<bool> CanGoNextChanged;
        void Initialize()
        {
            PageSelected += OnPageSelected;
        }

        void OnPageSelected(object sender, PageSelectedEventArgs e)
        {
            position = e.Position;
            HandlePageScrolled(e.Position);

        }

        /// <summary>
        /// With the lock on, Down events and rightward moves always reach the base pager, so
        /// backward swipes still work. Other events are refused only while swipeDisabled is set.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (!lockSwipes)
                return base.OnInterceptTouchEvent(ev);

            if (WasSwipeToLeftEvent(ev))
                return base.OnInterceptTouchEvent(ev);

            return swipeDisabled ? false : base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!lockSwipes)
                return base.OnTouchEvent(e);

            if (WasSwipeToLeftEvent(e))
                return base.OnTouchEvent(e);

            return swipeDisabled ? false : base.OnTouchEvent(e);
        }

        /// <summary>
        /// Reporting no horizontal scroll while blocked keeps parents and children from treating
        /// the pager as scrollable.
        /// </summary>
        public override bool CanScrollHorizontally(int direction)
        {
            return swipeDisabled ? false : base.CanScrollHorizontally(direction);
        }

        float downX;

        /// <summary>
        /// Down stores the start X and returns true. Move or Up return true only when the finger
        /// ended to the right of the start; for example, down at 300 and now at 350 gives deltaX
        /// -50.
        /// </summary>
        bool WasSwipeToLeftEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    downX = ev.GetX();
                    return true;
                case MotionEventActions.Move:
                case MotionEventActions.Up:
                    var deltaX = downX - ev.GetX();
                    if (deltaX < 0) //(-) == right movement, (+) == left movement
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// The first scroll callback before any selection seeds position, so the initial page gets
        /// its lock state evaluated.
        /// </summary>
        protected override void OnPageScrolled(int pos, float offset, int offsetPixels)
        {
            if (position == -1)
            {
                position = pos;
                HandlePageScrolled(pos);
            }
            base.OnPageScrolled(position, offset, offsetPixels);
        }

        /// <summary>
        /// Once the page reports the end, it unsubscribes itself, because BottomReached never
        /// becomes false again.
        /// </summary>
        void ItemOnPageStateChanged(object sender, EventArgs e)
        {
            var item = sender as BaseScrollBottomReachedPage;
            if (item != null)
            {
                swipeDisabled = !item.BottomReached;
                CanGoNextChanged?.Invoke(null, !swipeDisabled);
                if (item.BottomReached)
                    item.PageStateChanged -= ItemOnPageStateChanged;
            }
        }

        void HandlePageScrolled(int pos)
        {
            if (LockSwipes)
            {
                if (adapter == null)
                    adapter = Adapter as IBasePageHolder;
                // Pages that are not active in the holder, or are not BaseScrollBottomReachedPage,
                // never block swiping.
                if (adapter != null && adapter.ActivePages.ContainsKey(pos))
                {
                    var page = adapter.ActivePages[pos] as BaseScrollBottomReachedPage;
                    if (page != null)
                    {
                        swipeDisabled = !page.BottomReached;

                        // Removing before adding keeps exactly one subscription when the same page
                        // is selected again.
                        page.PageStateChanged -= ItemOnPageStateChanged;
                        page.PageStateChanged += ItemOnPageStateChanged;
                    }
                    else
                    {
                        swipeDisabled = false;
                    }
                }
                else
                {
                    swipeDisabled = false;
                }
                CanGoNextChanged?.Invoke(null, !swipeDisabled);
            }
        }

        /// <summary>
        /// Both navigation methods step from the tracked position and do nothing at either end.
        /// </summary>
        public void GoBack(bool smoothScroll = true)
        {
            if (CanGoBack)
                SetCurrentItem(position - 1, smoothScroll);
        }

        public void GoNext(bool smoothScroll = true)
        {
            if (CanGoNext)
                SetCurrentItem(position + 1, smoothScroll);
        }
    }
}
