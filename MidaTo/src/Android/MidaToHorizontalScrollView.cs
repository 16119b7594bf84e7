/*
 * Wraps a HorizontalScrollView as a two-position slider: SlideState Right keeps it scrolled to the
 * left edge, and Left scrolls it fully to the right. Each SlideState change raises
 * SlideStateChanged. Touch handling records where the finger went down, OnScrollChanged marks a
 * user drag as a slide, and on release the view snaps to whichever side the finger moved toward.
 * IsFromFullScroll tells scrolls caused by a snap apart from scrolls caused by dragging. OnMeasure
 * publishes the measured width through WidthOnScreen for children that read it.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	public class MidaToHorizontalScrollView : HorizontalScrollView, IWidthOnScreen
	{
        /// <summary>
        /// Backing field; UpdateState and the release path write it directly to change the state
        /// without scrolling.
        /// </summary>
        SlideStates slideState;
        /// <summary>
        /// Set by OnScrollChanged when a drag scrolls the view and cleared on each Up or Cancel;
        /// only a release that follows such a scroll triggers a snap.
        /// </summary>
        bool isInSliding;
        /// <summary>
        /// X of the touch start in view coordinates, compared with the release X to pick the snap
        /// direction.
        /// </summary>
        float pressedX;

        /// <summary>
        /// While true, every slide release snaps back to Right, and the intercept path stops
        /// updating pressedX.
        /// </summary>
        public virtual bool IsLock { get; set; }

        public virtual bool ScrollDisabled { get; set; }
                
        public event EventHandler SlideStateChanged;

        /// <summary>
        /// Cleared at the start of each OnTouchEvent and set right after a snap, so the scroll
        /// changes the snap produces afterwards don't mark a new slide.
        /// </summary>
        public bool IsFromFullScroll{get;set;}

        public SlideStates SlideState
        {
            get
            {
                return slideState;
            }
            // Every assignment scrolls, even when the value is unchanged, and raises
            // SlideStateChanged after the scroll request.
            set
            {
                slideState = value;

                if(slideState == SlideStates.Right)
                {
                    FullScroll(FocusSearchDirection.Left);
                }
                else
                {
                    FullScroll(FocusSearchDirection.Right);
                }

                OnSlideStateChanged();
            }
        }

        public int WidthOnScreen { get; set; }

        public MidaToHorizontalScrollView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToHorizontalScrollView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToHorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToHorizontalScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
		}

        /// <summary>
        /// Runs from each constructor. Because it is virtual, an override runs before the derived
        /// class's own constructor body, and assigning SlideState here already scrolls and raises
        /// SlideStateChanged.
        /// </summary>
        protected virtual void Initialize()
        {
            SlideState = SlideStates.Right;
		}

        protected void ParseAttributes(IAttributeSet attrs)
        {
            
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Takes the size part of the spec before base measuring, so children measured inside
            // base.OnMeasure read the current width.
            WidthOnScreen = MeasureSpec.GetSize(widthMeasureSpec);
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (!Enabled)
            {
                return false;
            }

            if (!IsLock)
            {
                // Intercept sees Down even when a child consumes it and OnTouchEvent never gets
                // it, so the start X is recorded here too.
                pressedX = ev.GetX();
            }

            // With scrolling disabled the events go to children and this view never starts a drag.
            if (ScrollDisabled)
            { 
                return false;
            }

            return base.OnInterceptTouchEvent(ev);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
            if (!Enabled)
            {
                return false;
            }

            if (ScrollDisabled)
            { 
                return false;
            }

            IsFromFullScroll = false;
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    pressedX = e.GetX();
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    if (isInSliding)
                    {
                        isInSliding = false;

                        if (IsLock)
                        {
                            SlideState = SlideStates.Right;
                            IsFromFullScroll = true;
                            // Returning true consumes the release, so base.OnTouchEvent doesn't
                            // also handle it.
                            return true;
                        }

                        // A positive delta means the finger moved right, toward Right; zero counts
                        // as a move left. Example: press at 300 and release at 120 gives -180, so
                        // the view snaps Left if it can still scroll right.
                        if (e.GetX() - pressedX > 0)
                        {
                            if (CanScrollHorizontally(-1))
                            {
                                SlideState = SlideStates.Right;
                                IsFromFullScroll = true;
                                return true;
                            }
                            else if (SlideState == SlideStates.Left)
                            {
                                // Nothing is left to scroll, so only the field changes and the
                                // event is raised by hand, without calling FullScroll.
                                slideState = SlideStates.Right;
                                OnSlideStateChanged();
                            }
                        }
                        else
                        {
                            if(CanScrollHorizontally(1))
                            {
                                SlideState = SlideStates.Left;
                                IsFromFullScroll = true;
                                return true;
                            }
                            else if (SlideState == SlideStates.Right)
                            {
                                slideState = SlideStates.Left;
                                OnSlideStateChanged();
                            }
                        }
                    }
                    else
                    {
                        isInSliding = false;
                    }
                    break;
            }

            return base.OnTouchEvent(e);
		}

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            // Only drag-driven scrolls count as a slide.
            if (!IsFromFullScroll)
            {
                isInSliding = true;
            }
        }

        protected virtual void OnSlideStateChanged()
        {
            SlideStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateState(SlideStates state)
        {
            // Writes the field without raising SlideStateChanged and jumps without animation: 0
            // for Right, MeasuredWidth for Left.
            slideState = state;
            if(slideState == SlideStates.Right)
            {
                ScrollX = 0;
            }
            else
            {
                ScrollX = MeasuredWidth;
            }
		}
	}
}
