/*
 * Wraps a ViewPager in a RelativeLayout so that a swipe past the first or last page drags the
 * whole container by a fifth of the finger travel and then eases it back. OnInterceptTouchEvent
 * lets the pager handle gestures until a mostly horizontal move passes the touch slop away from an
 * edge page, that is, rightward on the first page or leftward on the last. From then on
 * OnTouchEvent shifts the container with ScrollTo. Release or cancel starts a RunnableAnim that
 * animates the offset to zero over 300 ms, reposting itself each frame and blocking touches while
 * it runs. When it finishes, the optional Widget is told which edge was pulled, based on the sign
 * of the starting offset.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Runtime;
using AndroidX.Core.View;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using Java.Lang;
using System;
using MidaTo.Android.Widgets;
namespace MidaTo.Android
{
    public class MidaToViewPagerBounce : RelativeLayout
    {
        #region Field and Property

        /// <summary>
        /// Created in Initialize and added to fill the container; the bounce moves the container's
        /// scroll offset, not the pager itself.
        /// </summary>
        private AndroidX.ViewPager.Widget.ViewPager mOverscrollView;
        /// <summary>
        /// Optional receiver told, after each bounce-back animation, which edge was pulled; null is
        /// allowed.
        /// </summary>
        public MidaTo.Android.Widgets.IPerformAlmostEnd Widget { get; set; }
        /// <summary>
        /// Set by the intercept logic when an edge drag starts and cleared on Down and on
        /// Up/Cancel. Returning it from OnInterceptTouchEvent is what takes the gesture away from
        /// the pager.
        /// </summary>
        private bool mIsBeingDragged;
        /// <summary>
        /// Touch-down position; both the slop check and the drag offset are measured from it.
        /// </summary>
        private float mMotionBeginX;
        private float mMotionBeginY;
        private int mTouchSlop;

        /// <summary>
        /// The most recent bounce animation. Its InAnimation flag makes both touch handlers swallow
        /// events until it ends.
        /// </summary>
        private RunnableAnim smoothScrollRunnable;

        public AndroidX.ViewPager.Widget.ViewPager ViewPager { get { return mOverscrollView; } }

        #endregion

        #region Callback methods

        /// <summary>
        /// Without an adapter there is no bounce; otherwise only page 0 qualifies.
        /// </summary>
        protected bool CanOverscrollAtStart()
        {
            var viewpager = GetOverscrollView();
            var adapter = viewpager.Adapter;
            if (adapter != null)
            {
                if (viewpager.CurrentItem == 0)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// An empty adapter never bounces; with 5 pages only item 4 qualifies.
        /// </summary>
        protected bool CanOverscrollAtEnd()
        {
            var viewpager = GetOverscrollView();
            var adapter = viewpager.Adapter;
            if (adapter != null)
            {
                if (adapter.Count <= 0)
                {
                    return false;
                }
                if (viewpager.CurrentItem == adapter.Count - 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        protected AndroidX.ViewPager.Widget.ViewPager CreateOverscrollView()
        {
            return new AndroidX.ViewPager.Widget.ViewPager(Context) { Id = 1 };
        }
        #endregion

        #region Constructors
        public MidaToViewPagerBounce(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToViewPagerBounce(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToViewPagerBounce(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToViewPagerBounce(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        #endregion

        /// <summary>
        /// Runs from every constructor. The pager fills the container, and the slop comes from
        /// ViewConfiguration scaled for the screen density.
        /// </summary>
        protected void Initialize()
        {
            mOverscrollView = CreateOverscrollView();
            var lp = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            this.AddView(mOverscrollView, lp);
            mTouchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
        }


        /// <summary>
        /// Overscroll view. By default, this is the child at index 0.
        /// </summary>
        public AndroidX.ViewPager.Widget.ViewPager GetOverscrollView()
        {
            return mOverscrollView;
        }

        /// <summary>
        /// Overscroll direction, always horizontal.
        /// </summary>
        public ViewPagerBounceDirection GetOverscrollDirection()
        {
            return ViewPagerBounceDirection.Horizontal;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While animating, every event is intercepted so the pager gets none. A Down still
            // records its position, so the events that follow measure their offset from it.
            if (smoothScrollRunnable != null && smoothScrollRunnable.InAnimation)
            {
                if (ev.Action == MotionEventActions.Down)
                {
                    mMotionBeginX = ev.GetX();
                    mMotionBeginY = ev.GetY();
                }
                return true;
            }
            var action = ev.Action;

            switch (action)
            {
                case MotionEventActions.Down:
                    {
                        mMotionBeginX = ev.GetX();
                        mMotionBeginY = ev.GetY();
                        mIsBeingDragged = false;
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        if (!mIsBeingDragged)
                        {
                            float deta = 0;
                            float yScroll = 0;
                            if (GetOverscrollDirection() == ViewPagerBounceDirection.Horizontal)
                            {
                                deta = ev.GetX() - mMotionBeginX;
                                yScroll = ev.GetY() - mMotionBeginY;
                            }
                            else if (GetOverscrollDirection() == ViewPagerBounceDirection.Vertical)
                            {
                                deta = ev.GetY() - mMotionBeginY;
                                yScroll = ev.GetX() - mMotionBeginX;
                            }
                            var absDiff = System.Math.Abs(deta);
                            var yAbsDiff = System.Math.Abs(yScroll);
                            // Example with a slop of 16: a move of dx 30, dy 10 on the first page
                            // counts as an edge drag. The same move leftward on the first page of
                            // a multi-page pager is left to the pager.
                            if ((absDiff > mTouchSlop && absDiff > yAbsDiff))
                            {
                                if (CanOverscrollAtStart() && deta > 0)
                                {
                                    mIsBeingDragged = true;
                                }
                                else if (CanOverscrollAtEnd() && deta < 0)
                                {
                                    mIsBeingDragged = true;
                                }
                            }
                        }
                        break;
                    }
            }
            // Once this returns true, Android sends the child a cancel and delivers the rest of
            // the gesture to this view's OnTouchEvent.
            return mIsBeingDragged;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (smoothScrollRunnable != null && smoothScrollRunnable.InAnimation)
            {
                return true;
            }

            var action = ev.Action;
            float deta = 0;
            if (GetOverscrollDirection() == ViewPagerBounceDirection.Horizontal)
            {
                deta = ev.GetX() - mMotionBeginX;
            }
            else if (GetOverscrollDirection() == ViewPagerBounceDirection.Vertical)
            {
                deta = ev.GetY() - mMotionBeginY;
            }
            // Damps the pull: 100 px of finger travel moves the content 20 px.
            deta = deta * 0.2f;
            switch (action)
            {
                case MotionEventActions.Move:
                    {
                        if (GetOverscrollDirection() == ViewPagerBounceDirection.Horizontal)
                        {
                            MoveOverscrollView(deta, 0);
                        }
                        else if (GetOverscrollDirection() == ViewPagerBounceDirection.Vertical)
                        {
                            MoveOverscrollView(0, deta);
                        }

                        break;
                    }
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    {
                        // The damped offset becomes the animation's start, so the content eases
                        // back from where the finger left it.
                        ResetOverscrollViewWithAnimation(deta, ev.GetY());
                        mIsBeingDragged = false;
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// ScrollTo is absolute, not cumulative, and takes the negated offset: a +20 px pull calls
        /// ScrollTo(-20, 0), which shows the content shifted 20 px to the right.
        /// </summary>
        public void MoveOverscrollView(float currentX, float currentY)
        {
            if (GetOverscrollDirection() == ViewPagerBounceDirection.Horizontal)
            {
                ScrollTo(-(int)currentX, 0);
            }
            else if (GetOverscrollDirection() == ViewPagerBounceDirection.Vertical)
            {
                ScrollTo(0, -(int)currentY);
            }
        }

        /// <summary>
        /// Creates a new animation each time, running from currentX to 0 over 300 ms with
        /// deceleration, and posts it to the view's UI thread.
        /// </summary>
        public void ResetOverscrollViewWithAnimation(float currentX, float currentY)
        {
            IInterpolator interpolator = new DecelerateInterpolator();

            smoothScrollRunnable = new RunnableAnim(this, (int)currentX, 0, 300, interpolator);
            smoothScrollRunnable.OperationEnd += SmoothScrollRunnable_OperationEnd;
            this.Post(smoothScrollRunnable);
        }

        /// <summary>
        /// Passes on the edge that RunnableAnim reports to the Widget, if one is set.
        /// </summary>
        private void SmoothScrollRunnable_OperationEnd(object sender, BounceDirections e)
        {
            Widget?.PerformAlmostEnd(e);
        }
    }

    /// <summary>
    /// Frame-by-frame animation of the container's scroll offset. The first Run only records the
    /// start time, and each later Run moves the offset and reposts itself until the target is
    /// reached.
    /// </summary>
    public class RunnableAnim : Java.Lang.Object, IRunnable
    {
        public bool InAnimation { get; set; }

        public event EventHandler<BounceDirections> OperationEnd;

        private bool mContinueRunning = true;
        /// <summary>
        /// -1 marks "not started", so the first Run records the clock instead of moving anything.
        /// </summary>
        private long mStartTime = -1;
        private int mScrollToPosition;
        private int mScrollFromPosition;
        /// <summary>
        /// Starts at -1, which differs from the target 0 that the container passes, so the first
        /// Run reposts rather than ending.
        /// </summary>
        private int mCurrentPosition = -1;
        private long mDuration;
        private IInterpolator mInterpolator;

        private MidaToViewPagerBounce mOverscrollContainer;

        public RunnableAnim(MidaToViewPagerBounce overscrollContainer, int fromPosition, int toPosition, long duration, IInterpolator scrollAnimationInterpolator)
        {
            Console.WriteLine("f {0} t {1}", fromPosition, toPosition);
            mOverscrollContainer = overscrollContainer;
            mScrollFromPosition = fromPosition;
            mScrollToPosition = toPosition;
            mInterpolator = scrollAnimationInterpolator;
            mDuration = duration;
        }

        public void Run()
        {
            InAnimation = true;
            if (mStartTime == -1)
            {
                mStartTime = (long)DateTime.Now.TimeOfDay.TotalMilliseconds;
            }
            else
            {
                // Elapsed time in thousandths of the duration, clamped to 0..1000. Example: 150 ms
                // into 300 ms gives 500, and a DecelerateInterpolator maps 0.5 to 0.75. From 20
                // that gives a delta of round(20 × 0.75) = 15, so the position becomes 5.
                long normalizedTime = (1000 * ((long)DateTime.Now.TimeOfDay.TotalMilliseconds - mStartTime)) / mDuration;
                normalizedTime = System.Math.Max(System.Math.Min(normalizedTime, 1000), 0);
                var deltaY = (int)System.Math.Round((mScrollFromPosition - mScrollToPosition) * mInterpolator.GetInterpolation((normalizedTime / 1000.0f)));
                mCurrentPosition = mScrollFromPosition - deltaY;
                if (mOverscrollContainer.GetOverscrollDirection() == ViewPagerBounceDirection.Horizontal)
                {
                    mOverscrollContainer.MoveOverscrollView(mCurrentPosition, 0);
                }
                else if (mOverscrollContainer.GetOverscrollDirection() == ViewPagerBounceDirection.Vertical)
                {
                    mOverscrollContainer.MoveOverscrollView(0, mCurrentPosition);
                }
            }
            // At 1000 the interpolation reaches 1 and the position equals the target, which ends
            // the loop. OperationEnd is raised before InAnimation is cleared, so handlers still
            // see the animation as running.
            if (mContinueRunning && mScrollToPosition != mCurrentPosition)
            {
                ViewCompat.PostOnAnimation(mOverscrollContainer, this);
            }
            else
            {
                OnOperationEnd();
                InAnimation = false;
            }
        }

        /// <summary> Force the scrolling to stop immediately. </summary>
        public void Stop()
        {
            mContinueRunning = false;

            mOverscrollContainer.RemoveCallbacks(this);
        }

        /// <summary>
        /// A positive start offset, from pulling right on the first page, reports Right. Any other
        /// offset, including zero, reports Left.
        /// </summary>
        protected virtual void OnOperationEnd()
        {
            OperationEnd?.Invoke(this, mScrollFromPosition > 0 ? BounceDirections.Right : BounceDirections.Left);
        }

    }
}
