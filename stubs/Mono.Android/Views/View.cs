// Stand-in for the Android platform (Xamarin.Android binding): android.view.View.
// A node of the device's view tree: id, visibility, enabled and focus state, tags, padding, size,
// the click/touch/focus events with their listener interfaces, and the lifecycle calls
// (OnAttachedToWindow, OnMeasure, OnLayout, ...) that the app's views override. Drawing does nothing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// The basic building block of the user interface.
    /// </summary>
    public partial class View : Java.Lang.Object
    {
        static int nextGeneratedId = 1;

        ViewStates visibility = ViewStates.Visible;
        bool enabled = true;
        bool clickable;
        bool longClickable;
        bool focusable;
        bool focused;
        Java.Lang.Object tag;
        Dictionary<int, Java.Lang.Object> keyedTags;
        ViewGroup.LayoutParams layoutParameters;
        IOnClickListener onClickListener;
        IOnTouchListener onTouchListener;
        IOnFocusChangeListener onFocusChangeListener;
        IOnKeyListener onKeyListener;
        List<IOnAttachStateChangeListener> attachStateListeners;
        ViewTreeObserver viewTreeObserver;
        int left;
        int top;
        int right;
        int bottom;
        int measuredWidth;
        int measuredHeight;
        int scrollX;
        int scrollY;

        /// <summary>
        /// Creates a view in the given context.
        /// </summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Creates a view from the attributes of a layout XML element.
        /// </summary>
        public View(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Creates a view from the attributes of a layout XML element with a default style.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>
        /// Creates a view from the attributes of a layout XML element with default styles.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            ApplyAttributes(attrs as LayoutAttributeSet);
        }

        /// <summary>
        /// Creates a view for a Java reference.
        /// </summary>
        protected View(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Reads the attributes that every view takes (visibility, enabled, padding, tag). The id is given by the
        /// inflater once the constructor has run, so a compound view that inflates its own layout in its constructor
        /// finds its inner views by ids that its element in the page layout also carries.
        /// </summary>
        void ApplyAttributes(LayoutAttributeSet attrs)
        {
            if (attrs == null)
            {
                return;
            }
            int visibilityValue;
            if (FrameworkAttributeValues.TryGet("visibility", attrs.GetValue("android:visibility"), out visibilityValue))
            {
                visibility = (ViewStates)visibilityValue;
            }
            string enabledValue = attrs.GetValue("android:enabled");
            if (enabledValue != null)
            {
                enabled = !string.Equals(ResourceTable.Resolve(enabledValue), "false", StringComparison.OrdinalIgnoreCase);
            }
            string clickableValue = attrs.GetValue("android:clickable");
            if (clickableValue != null)
            {
                clickable = string.Equals(ResourceTable.Resolve(clickableValue), "true", StringComparison.OrdinalIgnoreCase);
            }
            string focusableValue = attrs.GetValue("android:focusable");
            if (focusableValue != null)
            {
                focusable = string.Equals(ResourceTable.Resolve(focusableValue), "true", StringComparison.OrdinalIgnoreCase);
            }
            string tagValue = attrs.GetValue("android:tag");
            if (tagValue != null)
            {
                tag = new Java.Lang.String(ResourceTable.Resolve(tagValue));
            }
            int padding = attrs.GetDimensionPixels("android:padding", -1);
            if (padding >= 0)
            {
                PaddingLeft = PaddingTop = PaddingRight = PaddingBottom = padding;
            }
            PaddingLeft = attrs.GetDimensionPixels("android:paddingLeft", attrs.GetDimensionPixels("android:paddingStart", PaddingLeft));
            PaddingRight = attrs.GetDimensionPixels("android:paddingRight", attrs.GetDimensionPixels("android:paddingEnd", PaddingRight));
            PaddingTop = attrs.GetDimensionPixels("android:paddingTop", PaddingTop);
            PaddingBottom = attrs.GetDimensionPixels("android:paddingBottom", PaddingBottom);
            string backgroundValue = attrs.GetValue("android:background");
            if (backgroundValue != null && backgroundValue.StartsWith("@drawable/", StringComparison.Ordinal))
            {
                SetBackgroundResource(ResourceTable.GetReferenceId(backgroundValue));
            }
            float alpha;
            if (float.TryParse(attrs.GetValue("android:alpha"), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out alpha))
            {
                Alpha = alpha;
            }
        }

        #region Identity and tags

        /// <summary>
        /// The context the view runs in.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// The resources of the view's context.
        /// </summary>
        public virtual Resources Resources => Resources.System;

        /// <summary>
        /// The number that identifies the view in its tree (Resource.Id.*), or -1.
        /// </summary>
        public virtual int Id { get; set; } = -1;

        /// <summary>
        /// A free object kept with the view.
        /// </summary>
        public virtual Java.Lang.Object Tag
        {
            get => tag;
            set => tag = value;
        }

        /// <summary>
        /// Keeps an object with the view under a key.
        /// </summary>
        public virtual void SetTag(int key, Java.Lang.Object tag)
        {
            if (keyedTags == null)
            {
                keyedTags = new Dictionary<int, Java.Lang.Object>();
            }
            keyedTags[key] = tag;
        }

        /// <summary>
        /// The object kept with the view under a key, or null.
        /// </summary>
        public virtual Java.Lang.Object GetTag(int key)
        {
            return keyedTags != null && keyedTags.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// A new number for <see cref="Id"/> that no resource uses.
        /// </summary>
        public static int GenerateViewId()
        {
            return global::System.Threading.Interlocked.Increment(ref nextGeneratedId);
        }

        /// <summary>
        /// Finds the view with the given id among this view and its descendants.
        /// </summary>
        public View FindViewById(int id)
        {
            if (id == -1)
            {
                return null;
            }
            return FindViewTraversal(id);
        }

        /// <summary>
        /// Finds the view with the given id among this view and its descendants.
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// This view when its id matches; view groups also search their children.
        /// </summary>
        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        #endregion

        #region State

        /// <summary>
        /// Whether the view is visible, invisible or gone.
        /// </summary>
        public virtual ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value)
                {
                    return;
                }
                visibility = value;
                if (value != ViewStates.Visible && focused)
                {
                    ClearFocus();
                }
                OnVisibilityChanged(this, value);
            }
        }

        /// <summary>
        /// Called when the visibility of the view or an ancestor changes.
        /// </summary>
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
        }

        /// <summary>
        /// Whether the view and all its ancestors are visible, in a tree attached to a window.
        /// </summary>
        public virtual bool IsShown
        {
            get
            {
                View current = this;
                while (true)
                {
                    if (current.visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    if (!(current.Parent is View parent))
                    {
                        return current.IsAttachedToWindow;
                    }
                    current = parent;
                }
            }
        }

        /// <summary>
        /// Whether the view takes input.
        /// </summary>
        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        /// <summary>
        /// Whether the view reacts to clicks.
        /// </summary>
        public virtual bool Clickable
        {
            get => clickable;
            set => clickable = value;
        }

        /// <summary>
        /// Whether the view reacts to long clicks.
        /// </summary>
        public virtual bool LongClickable
        {
            get => longClickable;
            set => longClickable = value;
        }

        /// <summary>
        /// Whether the view is pressed.
        /// </summary>
        public virtual bool Pressed { get; set; }

        /// <summary>
        /// Whether the view is selected.
        /// </summary>
        public virtual bool Selected { get; set; }

        /// <summary>
        /// Whether the view saves its state.
        /// </summary>
        public virtual bool SaveEnabled { get; set; } = true;

        /// <summary>
        /// Whether the view's state is saved with its parent.
        /// </summary>
        public virtual bool SaveFromParentEnabled { get; set; } = true;

        /// <summary>
        /// Whether the view keeps the screen on while shown.
        /// </summary>
        public virtual bool KeepScreenOn { get; set; }

        /// <summary>
        /// How the view scrolls over its end.
        /// </summary>
        public virtual OverScrollMode OverScrollMode { get; set; }

        /// <summary>
        /// Whether the vertical scroll bar is drawn.
        /// </summary>
        public virtual bool VerticalScrollBarEnabled { get; set; } = true;

        /// <summary>
        /// Whether the horizontal scroll bar is drawn.
        /// </summary>
        public virtual bool HorizontalScrollBarEnabled { get; set; } = true;

        /// <summary>
        /// Says whether the view's window shrinks for the soft keyboard.
        /// </summary>
        public virtual void SetScrollContainer(bool isScrollContainer)
        {
        }

        /// <summary>
        /// Whether the drawing cache is kept.
        /// </summary>
        public virtual bool DrawingCacheEnabled { get; set; }

        /// <summary>
        /// Whether the layout is going to be computed again.
        /// </summary>
        public virtual bool IsLayoutRequested { get; private set; }

        /// <summary>
        /// Whether the view is attached to a window.
        /// </summary>
        public bool IsAttachedToWindow { get; private set; }

        /// <summary>
        /// The layout direction of the view.
        /// </summary>
        public virtual LayoutDirection LayoutDirection { get; set; }

        /// <summary>
        /// Whether the view sits in a window at design time; never here.
        /// </summary>
        public bool IsInEditMode => false;

        #endregion

        #region Tree

        /// <summary>
        /// The parent of the view, or null.
        /// </summary>
        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// The insets the window gives its views; the phone has no system bars drawn over the window, so none.
        /// </summary>
        public virtual WindowInsets RootWindowInsets => null;

        /// <summary>
        /// The top-most view of the tree the view is in.
        /// </summary>
        public virtual View RootView
        {
            get
            {
                View current = this;
                while (current.Parent is View parent)
                {
                    current = parent;
                }
                return current;
            }
        }

        /// <summary>
        /// How the view is laid out in its parent.
        /// </summary>
        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get => layoutParameters;
            set
            {
                layoutParameters = value;
                RequestLayout();
            }
        }

        /// <summary>
        /// Sets the layout parameters as a parent does when it adds the view.
        /// </summary>
        internal void SetLayoutParametersQuietly(ViewGroup.LayoutParams parameters)
        {
            layoutParameters = parameters;
        }

        /// <summary>
        /// The observer of the tree the view is in.
        /// </summary>
        public virtual ViewTreeObserver ViewTreeObserver
        {
            get
            {
                View root = RootView;
                if (root.viewTreeObserver == null)
                {
                    root.viewTreeObserver = new ViewTreeObserver();
                }
                return root.viewTreeObserver;
            }
        }

        /// <summary>
        /// Moves the listeners of this view's own tree observer to the tree it joins.
        /// </summary>
        internal void MergeTreeObserverInto(View newRoot)
        {
            if (viewTreeObserver == null || ReferenceEquals(this, newRoot))
            {
                return;
            }
            newRoot.ViewTreeObserver.Merge(viewTreeObserver);
            viewTreeObserver = null;
        }

        /// <summary>
        /// Calls OnAttachedToWindow on the view (and, for groups, on its children).
        /// </summary>
        internal virtual void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
            if (attachStateListeners != null)
            {
                foreach (var listener in attachStateListeners.ToArray())
                {
                    listener.OnViewAttachedToWindow(this);
                }
            }
        }

        /// <summary>
        /// Calls OnDetachedFromWindow on the view (and, for groups, on its children).
        /// </summary>
        internal virtual void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = false;
            if (focused)
            {
                focused = false;
            }
            OnDetachedFromWindow();
            ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
            if (attachStateListeners != null)
            {
                foreach (var listener in attachStateListeners.ToArray())
                {
                    listener.OnViewDetachedFromWindow(this);
                }
            }
        }

        /// <summary>
        /// Called when the view is attached to a window.
        /// </summary>
        protected virtual void OnAttachedToWindow()
        {
        }

        /// <summary>
        /// Called when the view is detached from its window.
        /// </summary>
        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>
        /// Called when the view is about to be detached for a short time.
        /// </summary>
        public virtual void OnStartTemporaryDetach()
        {
        }

        /// <summary>
        /// Called when a short detach has ended.
        /// </summary>
        public virtual void OnFinishTemporaryDetach()
        {
        }

        /// <summary>
        /// Called when the window holding the view gains or loses focus.
        /// </summary>
        public virtual void OnWindowFocusChanged(bool hasWindowFocus)
        {
        }

        /// <summary>
        /// Called when the inflater has added all the children of the view from the layout XML.
        /// </summary>
        protected virtual void OnFinishInflate()
        {
        }

        /// <summary>
        /// Lets the inflater call <see cref="OnFinishInflate"/>.
        /// </summary>
        internal void DispatchFinishInflate()
        {
            OnFinishInflate();
        }

        /// <summary>
        /// Adds a listener of attach and detach.
        /// </summary>
        public virtual void AddOnAttachStateChangeListener(IOnAttachStateChangeListener listener)
        {
            if (attachStateListeners == null)
            {
                attachStateListeners = new List<IOnAttachStateChangeListener>();
            }
            attachStateListeners.Add(listener);
        }

        /// <summary>
        /// Raised when the view is attached to a window.
        /// </summary>
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        /// <summary>
        /// Raised when the view is detached from its window.
        /// </summary>
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        /// <summary>
        /// Brings the view in front of its siblings.
        /// </summary>
        public virtual void BringToFront()
        {
            (Parent as ViewGroup)?.BringChildToFront(this);
        }

        #endregion

        #region Size and position

        /// <summary>
        /// Left edge relative to the parent.
        /// </summary>
        public int Left
        {
            get => left;
            set => left = value;
        }

        /// <summary>
        /// Top edge relative to the parent.
        /// </summary>
        public int Top
        {
            get => top;
            set => top = value;
        }

        /// <summary>
        /// Right edge relative to the parent.
        /// </summary>
        public int Right
        {
            get => right;
            set => right = value;
        }

        /// <summary>
        /// Bottom edge relative to the parent.
        /// </summary>
        public int Bottom
        {
            get => bottom;
            set => bottom = value;
        }

        /// <summary>
        /// The laid-out width.
        /// </summary>
        public int Width => right - left;

        /// <summary>
        /// The laid-out height.
        /// </summary>
        public int Height => bottom - top;

        /// <summary>
        /// The width found by the last measure.
        /// </summary>
        public int MeasuredWidth => measuredWidth;

        /// <summary>
        /// The height found by the last measure.
        /// </summary>
        public int MeasuredHeight => measuredHeight;

        /// <summary>
        /// The smallest width the view takes.
        /// </summary>
        public virtual int MinimumWidth { get; set; }

        /// <summary>
        /// The smallest height the view takes.
        /// </summary>
        public virtual int MinimumHeight { get; set; }

        /// <summary>
        /// Sets the smallest height the view takes.
        /// </summary>
        public virtual void SetMinimumHeight(int minHeight)
        {
            MinimumHeight = minHeight;
        }

        /// <summary>
        /// Measures the view within the given measure specs.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Measures the view; the default takes the size the specs allow.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(MinimumWidth, widthMeasureSpec), GetDefaultSize(MinimumHeight, heightMeasureSpec));
        }

        /// <summary>
        /// Stores the measured size; OnMeasure must call it.
        /// </summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            this.measuredWidth = measuredWidth;
            this.measuredHeight = measuredHeight;
        }

        /// <summary>
        /// The size for a measure spec: the spec's size unless it is unspecified.
        /// </summary>
        public static int GetDefaultSize(int size, int measureSpec)
        {
            var mode = MeasureSpec.GetMode(measureSpec);
            return mode == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        }

        /// <summary>
        /// Places the view at the given edges.
        /// </summary>
        public virtual void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width;
            int oldHeight = Height;
            bool changed = l != left || t != top || r != right || b != bottom;
            left = l;
            top = t;
            right = r;
            bottom = b;
            if (changed && (oldWidth != Width || oldHeight != Height))
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            OnLayout(changed, l, t, r, b);
            IsLayoutRequested = false;
        }

        /// <summary>
        /// Lays out the children; nothing for a plain view.
        /// </summary>
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// Called when the size of the view changes.
        /// </summary>
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        /// <summary>
        /// Asks for a new layout of the tree.
        /// </summary>
        public virtual void RequestLayout()
        {
            IsLayoutRequested = true;
        }

        /// <summary>
        /// Asks for the view to be drawn again; nothing is drawn here.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        /// <summary>
        /// Asks from any thread for the view to be drawn again; nothing is drawn here.
        /// </summary>
        public virtual void PostInvalidate()
        {
        }

        /// <summary>
        /// Updates the drawable state; nothing is drawn here.
        /// </summary>
        public virtual void RefreshDrawableState()
        {
        }

        /// <summary>
        /// Says whether the view draws itself; nothing is drawn here.
        /// </summary>
        public virtual void SetWillNotDraw(bool willNotDraw)
        {
        }

        /// <summary>
        /// The drawable state of the view with room for extra states.
        /// </summary>
        protected virtual int[] OnCreateDrawableState(int extraSpace)
        {
            return new int[extraSpace];
        }

        /// <summary>
        /// Joins additional states into a base drawable state.
        /// </summary>
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            int start = baseState.Length - 1;
            while (start >= 0 && baseState[start] == 0)
            {
                start--;
            }
            Array.Copy(additionalState, 0, baseState, start + 1, Math.Min(additionalState.Length, baseState.Length - start - 1));
            return baseState;
        }

        /// <summary>
        /// Left padding.
        /// </summary>
        public virtual int PaddingLeft { get; private set; }

        /// <summary>
        /// Top padding.
        /// </summary>
        public virtual int PaddingTop { get; private set; }

        /// <summary>
        /// Right padding.
        /// </summary>
        public virtual int PaddingRight { get; private set; }

        /// <summary>
        /// Bottom padding.
        /// </summary>
        public virtual int PaddingBottom { get; private set; }

        /// <summary>
        /// Sets the padding.
        /// </summary>
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// Horizontal scroll offset.
        /// </summary>
        public int ScrollX
        {
            get => scrollX;
            set => ScrollTo(value, scrollY);
        }

        /// <summary>
        /// Vertical scroll offset.
        /// </summary>
        public int ScrollY
        {
            get => scrollY;
            set => ScrollTo(scrollX, value);
        }

        /// <summary>
        /// Scrolls the view's content to the given offsets.
        /// </summary>
        public virtual void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY)
            {
                return;
            }
            int oldX = scrollX;
            int oldY = scrollY;
            scrollX = x;
            scrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, oldX, oldY));
        }

        /// <summary>
        /// Called when the view's content scrolled.
        /// </summary>
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        /// <summary>
        /// Called by OverScrollBy with the new scroll offsets.
        /// </summary>
        protected virtual void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {
        }

        /// <summary>
        /// Whether the view can scroll vertically in the given direction.
        /// </summary>
        public virtual bool CanScrollVertically(int direction)
        {
            return false;
        }

        /// <summary>
        /// Whether the view can scroll horizontally in the given direction.
        /// </summary>
        public virtual bool CanScrollHorizontally(int direction)
        {
            return false;
        }

        /// <summary>
        /// Raised when the view's content scrolled.
        /// </summary>
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        /// <summary>
        /// The view's opacity.
        /// </summary>
        public virtual float Alpha { get; set; } = 1f;

        /// <summary>
        /// Horizontal scale.
        /// </summary>
        public virtual float ScaleX { get; set; } = 1f;

        /// <summary>
        /// Rotation in degrees.
        /// </summary>
        public virtual float Rotation { get; set; }

        /// <summary>
        /// Horizontal translation.
        /// </summary>
        public virtual float TranslationX { get; set; }

        /// <summary>
        /// Vertical translation.
        /// </summary>
        public virtual float TranslationY { get; set; }

        /// <summary>
        /// Visual horizontal position (Left + TranslationX).
        /// </summary>
        public virtual float GetX()
        {
            return left + TranslationX;
        }

        /// <summary>
        /// Visual vertical position (Top + TranslationY).
        /// </summary>
        public virtual float GetY()
        {
            return top + TranslationY;
        }

        /// <summary>
        /// Sets the visual vertical position.
        /// </summary>
        public virtual void SetY(float y)
        {
            TranslationY = y - top;
        }

        /// <summary>
        /// Position of the view on the screen (x, y) in the array.
        /// </summary>
        public virtual void GetLocationOnScreen(int[] location)
        {
            GetLocationInWindow(location);
        }

        /// <summary>
        /// Position of the view in its window (x, y) in the array.
        /// </summary>
        public virtual void GetLocationInWindow(int[] location)
        {
            int x = 0;
            int y = 0;
            View current = this;
            while (current != null)
            {
                x += current.left - (current == this ? 0 : current.scrollX);
                y += current.top - (current == this ? 0 : current.scrollY);
                current = current.Parent as View;
            }
            if (location != null && location.Length >= 2)
            {
                location[0] = x;
                location[1] = y;
            }
        }

        /// <summary>
        /// Sets the camera distance for 3D rotations; nothing is drawn here.
        /// </summary>
        public virtual void SetCameraDistance(float distance)
        {
        }

        #endregion

        #region Clicks and touch

        /// <summary>
        /// Raised when the view is clicked.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                clickHandlers += value;
                onClickListener = null;
                clickable = true;
            }
            remove
            {
                clickHandlers -= value;
            }
        }

        EventHandler clickHandlers;

        /// <summary>
        /// Sets the listener of clicks (in place of the Click handlers).
        /// </summary>
        public virtual void SetOnClickListener(IOnClickListener l)
        {
            onClickListener = l;
            clickHandlers = null;
            if (l != null)
            {
                clickable = true;
            }
        }

        /// <summary>
        /// Clicks the view: calls its click listener or Click handlers.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (onClickListener != null)
            {
                onClickListener.OnClick(this);
                return true;
            }
            if (clickHandlers != null)
            {
                clickHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised when a touch event reaches the view.
        /// </summary>
        public event EventHandler<TouchEventArgs> Touch
        {
            add
            {
                touchHandlers += value;
                onTouchListener = null;
            }
            remove
            {
                touchHandlers -= value;
            }
        }

        EventHandler<TouchEventArgs> touchHandlers;

        /// <summary>
        /// Sets the listener of touch events (in place of the Touch handlers).
        /// </summary>
        public virtual void SetOnTouchListener(IOnTouchListener l)
        {
            onTouchListener = l;
            touchHandlers = null;
        }

        /// <summary>
        /// Gives a touch event to the view: its touch listener first, then OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (enabled && onTouchListener != null && onTouchListener.OnTouch(this, e))
            {
                return true;
            }
            if (enabled && touchHandlers != null)
            {
                var args = new TouchEventArgs(true, e);
                touchHandlers(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// Handles a touch event; a clickable view is clicked when the finger goes up.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!enabled)
            {
                return clickable || longClickable;
            }
            if (!(clickable || longClickable))
            {
                return false;
            }
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                case MotionEventActions.Up:
                    Pressed = false;
                    PerformClick();
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Sets the listener of key events.
        /// </summary>
        public virtual void SetOnKeyListener(IOnKeyListener l)
        {
            onKeyListener = l;
            keyPressHandlers = null;
        }

        EventHandler<KeyEventArgs> keyPressHandlers;

        /// <summary>
        /// Gives a key event to the view: its key listener first, then OnKeyDown/OnKeyUp.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (enabled && onKeyListener != null && onKeyListener.OnKey(this, e.KeyCode, e))
            {
                return true;
            }
            if (enabled && keyPressHandlers != null)
            {
                var args = new KeyEventArgs(true, e.KeyCode, e);
                keyPressHandlers(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        /// <summary>
        /// Handles a key press.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        /// <summary>
        /// Handles a key release.
        /// </summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        /// <summary>
        /// Handles a key event before the input method sees it.
        /// </summary>
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        #endregion

        #region Focus

        /// <summary>
        /// Whether the view can take focus.
        /// </summary>
        public virtual bool Focusable
        {
            get => focusable;
            set => focusable = value;
        }

        /// <summary>
        /// Whether the view can take focus in touch mode.
        /// </summary>
        public virtual bool FocusableInTouchMode { get; set; }

        /// <summary>
        /// Whether the view has the focus.
        /// </summary>
        public virtual bool IsFocused => focused;

        /// <summary>
        /// Whether the view or one of its descendants has the focus.
        /// </summary>
        public virtual bool HasFocus => focused;

        /// <summary>
        /// The focused view among this view and its descendants, or null.
        /// </summary>
        public virtual View FindFocus()
        {
            return focused ? this : null;
        }

        /// <summary>
        /// Gives the view the focus, taking it from the view of the tree that had it.
        /// </summary>
        public bool RequestFocus()
        {
            return RequestFocus(FocusSearchDirection.Down);
        }

        /// <summary>
        /// Gives the view the focus, taking it from the view of the tree that had it.
        /// </summary>
        public bool RequestFocus(FocusSearchDirection direction)
        {
            if (visibility != ViewStates.Visible || !enabled)
            {
                return false;
            }
            if (focused)
            {
                return true;
            }
            View previous = RootView.FindFocus();
            if (previous != null && previous != this)
            {
                previous.SetFocused(false, direction);
            }
            SetFocused(true, direction);
            return true;
        }

        /// <summary>
        /// Gives the view the focus from a touch.
        /// </summary>
        public bool RequestFocusFromTouch()
        {
            return RequestFocus();
        }

        /// <summary>
        /// Takes the focus from the view.
        /// </summary>
        public virtual void ClearFocus()
        {
            if (focused)
            {
                SetFocused(false, FocusSearchDirection.Down);
            }
        }

        void SetFocused(bool value, FocusSearchDirection direction)
        {
            focused = value;
            NotifyFocusChanged(value, direction);
            if (onFocusChangeListener != null)
            {
                onFocusChangeListener.OnFocusChange(this, value);
            }
            focusChangeHandlers?.Invoke(this, new FocusChangeEventArgs(true, value));
        }

        /// <summary>
        /// Calls OnFocusChanged (declared with the graphics members).
        /// </summary>
        partial void NotifyFocusChanged(bool gainFocus, FocusSearchDirection direction);

        /// <summary>
        /// Raised when the view gains or loses the focus.
        /// </summary>
        public event EventHandler<FocusChangeEventArgs> FocusChange
        {
            add
            {
                focusChangeHandlers += value;
                onFocusChangeListener = null;
            }
            remove
            {
                focusChangeHandlers -= value;
            }
        }

        EventHandler<FocusChangeEventArgs> focusChangeHandlers;

        #endregion

        #region Animation

        /// <summary>
        /// The view's layer type; nothing is drawn here.
        /// </summary>
        public virtual LayerType LayerType { get; private set; }

        #endregion

        /// <summary>
        /// Helps build measure specs: a size and a mode in one number.
        /// </summary>
        public static partial class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);

            /// <summary>
            /// The mode of a measure spec.
            /// </summary>
            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }

            /// <summary>
            /// The size of a measure spec.
            /// </summary>
            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            /// <summary>
            /// Makes a measure spec of a size and a mode.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }
        }
    }

    /// <summary>
    /// The parts of a window that system bars cover.
    /// </summary>
    public partial class WindowInsets : Java.Lang.Object
    {
        /// <summary>The height the system bars always cover at the bottom.</summary>
        public virtual int StableInsetBottom { get; }
    }
}
