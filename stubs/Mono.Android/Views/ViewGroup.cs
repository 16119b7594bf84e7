// Stand-in for the Android platform (Xamarin.Android binding): android.view.ViewGroup, the view
// that holds child views: adding, removing, ordering and finding children, attach and detach of the
// subtree, touch dispatch to children, focus within the subtree, and its layout parameters; a plain
// measure and layout pass (each child measured by its layout parameters and placed at the top left).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A view that contains other views.
    /// </summary>
    public abstract partial class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> children = new List<View>();
        bool disallowIntercept;

        /// <summary>
        /// Creates a view group in the given context.
        /// </summary>
        public ViewGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a view group from the attributes of a layout XML element.
        /// </summary>
        public ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates a view group from the attributes of a layout XML element with a default style.
        /// </summary>
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Creates a view group from the attributes of a layout XML element with default styles.
        /// </summary>
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Creates a view group for a Java reference.
        /// </summary>
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Children

        /// <summary>
        /// The number of children.
        /// </summary>
        public virtual int ChildCount => children.Count;

        /// <summary>
        /// The child at an index, or null.
        /// </summary>
        public virtual View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        /// <summary>
        /// The index of a child, or -1.
        /// </summary>
        public virtual int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        /// <summary>
        /// Adds a child at the end.
        /// </summary>
        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        /// <summary>
        /// Adds a child at an index (-1 for the end).
        /// </summary>
        public virtual void AddView(View child, int index)
        {
            var parameters = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            AddView(child, index, parameters);
        }

        /// <summary>
        /// Adds a child at the end with layout parameters of the given width and height.
        /// </summary>
        public virtual void AddView(View child, int width, int height)
        {
            var parameters = GenerateDefaultLayoutParams();
            parameters.Width = width;
            parameters.Height = height;
            AddView(child, -1, parameters);
        }

        /// <summary>
        /// Adds a child at the end with the given layout parameters.
        /// </summary>
        public virtual void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1, @params);
        }

        /// <summary>
        /// Adds a child at an index (-1 for the end) with the given layout parameters.
        /// </summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            }
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            AddViewInner(child, index, @params);
        }

        /// <summary>
        /// Adds a child during layout.
        /// </summary>
        protected bool AddViewInLayout(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            AddViewInner(child, index, @params);
            return true;
        }

        void AddViewInner(View child, int index, LayoutParams @params)
        {
            if (@params != null && !CheckLayoutParams(@params))
            {
                @params = GenerateLayoutParams(@params);
            }
            if (@params != null)
            {
                child.SetLayoutParametersQuietly(@params);
            }
            if (index < 0 || index > children.Count)
            {
                index = children.Count;
            }
            children.Insert(index, child);
            child.Parent = this;
            child.MergeTreeObserverInto(RootView);
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
            RequestLayout();
        }

        /// <summary>
        /// Removes a child.
        /// </summary>
        public virtual void RemoveView(View view)
        {
            int index = children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        /// <summary>
        /// Removes the child at an index.
        /// </summary>
        public virtual void RemoveViewAt(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                return;
            }
            View child = children[index];
            bool hadFocus = child.HasFocus;
            if (hadFocus)
            {
                child.FindFocus()?.ClearFocus();
            }
            children.RemoveAt(index);
            if (child.IsAttachedToWindow)
            {
                child.DispatchDetachedFromWindow();
            }
            child.Parent = null;
            OnViewRemoved(child);
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
            RequestLayout();
        }

        /// <summary>
        /// Removes count children from position start on.
        /// </summary>
        public virtual void RemoveViews(int start, int count)
        {
            for (int i = start + count - 1; i >= start; i--)
            {
                RemoveViewAt(i);
            }
        }

        /// <summary>
        /// Removes every child.
        /// </summary>
        public virtual void RemoveAllViews()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                RemoveViewAt(i);
            }
        }

        /// <summary>
        /// Takes every child out without the detach calls.
        /// </summary>
        protected void DetachAllViewsFromParent()
        {
            foreach (var child in children)
            {
                child.Parent = null;
            }
            children.Clear();
        }

        /// <summary>
        /// Moves a child to the end, in front of the others.
        /// </summary>
        public virtual void BringChildToFront(View child)
        {
            if (children.Remove(child))
            {
                children.Add(child);
            }
        }

        /// <summary>
        /// Called when a child was added.
        /// </summary>
        public virtual void OnViewAdded(View child)
        {
        }

        /// <summary>
        /// Called when a child was removed.
        /// </summary>
        public virtual void OnViewRemoved(View child)
        {
        }

        /// <summary>
        /// Raised when a child was added.
        /// </summary>
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        /// <summary>
        /// Raised when a child was removed.
        /// </summary>
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            base.DispatchAttachedToWindow();
            foreach (var child in children.ToArray())
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
            {
                return;
            }
            foreach (var child in children.ToArray())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        #endregion

        #region Layout

        /// <summary>
        /// The layout parameters a child gets when it is added without any.
        /// </summary>
        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        /// <summary>
        /// Layout parameters of this group's kind read from a layout XML element.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Layout parameters of this group's kind made from others.
        /// </summary>
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p)
        {
            return p;
        }

        /// <summary>
        /// Whether the layout parameters are of this group's kind.
        /// </summary>
        protected virtual bool CheckLayoutParams(LayoutParams p)
        {
            return p != null;
        }

        /// <summary>
        /// The measure spec of a child from the parent's spec, the padding and the child's wanted size.
        /// </summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var specMode = MeasureSpec.GetMode(spec);
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }
            if (childDimension == LayoutParams.MatchParent)
            {
                return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, specMode);
            }
            return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        /// <summary>
        /// Measures the group at the size its specs allow and each shown child within it by its layout parameters.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (var child in children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    var p = child.LayoutParameters;
                    child.Measure(GetChildMeasureSpec(widthMeasureSpec, 0, p?.Width ?? LayoutParams.MatchParent), GetChildMeasureSpec(heightMeasureSpec, 0, p?.Height ?? LayoutParams.MatchParent));
                }
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Places each shown child at the group's top left corner in its measured size (no gravity, weights or stacking).
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    child.Layout(0, 0, child.MeasuredWidth, child.MeasuredHeight);
                }
            }
        }

        /// <summary>
        /// Whether children are clipped to the padding; nothing is drawn here.
        /// </summary>
        public virtual bool ClipToPadding { get; private set; } = true;

        /// <summary>
        /// Sets whether children are clipped to the padding.
        /// </summary>
        public virtual void SetClipToPadding(bool clipToPadding)
        {
            ClipToPadding = clipToPadding;
        }

        /// <summary>
        /// Whether touch events may be split among children.
        /// </summary>
        public virtual bool MotionEventSplittingEnabled { get; set; } = true;

        #endregion

        #region Touch and focus

        /// <summary>
        /// Gives a touch event to the children under it, unless the group intercepts it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!disallowIntercept && OnInterceptTouchEvent(e))
            {
                return base.DispatchTouchEvent(e);
            }
            for (int i = children.Count - 1; i >= 0; i--)
            {
                View child = children[i];
                if (child.Visibility != ViewStates.Visible)
                {
                    continue;
                }
                float x = e.GetX() + ScrollX - child.Left;
                float y = e.GetY() + ScrollY - child.Top;
                if (x < 0 || y < 0 || x >= child.Width || y >= child.Height)
                {
                    continue;
                }
                e.OffsetLocation(ScrollX - child.Left, ScrollY - child.Top);
                bool handled = child.DispatchTouchEvent(e);
                e.OffsetLocation(child.Left - ScrollX, child.Top - ScrollY);
                if (handled)
                {
                    return true;
                }
            }
            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// Whether the group takes a touch event from its children.
        /// </summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        /// <summary>
        /// Asks the group and its ancestors not to take touch events from their children.
        /// </summary>
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            this.disallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        /// <summary>
        /// Whether the group or one of its descendants has the focus.
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                if (base.HasFocus)
                {
                    return true;
                }
                foreach (var child in children)
                {
                    if (child.HasFocus)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The focused view among the group and its descendants, or null.
        /// </summary>
        public override View FindFocus()
        {
            if (base.IsFocused)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindFocus();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the focus from the focused view of the group.
        /// </summary>
        public override void ClearFocus()
        {
            base.ClearFocus();
            FindFocus()?.ClearFocus();
        }

        #endregion

        /// <summary>
        /// How wide and tall a child wants to be in its parent.
        /// </summary>
        public partial class LayoutParams : Java.Lang.Object
        {
            /// <summary>As big as the parent, less its padding.</summary>
            public const int MatchParent = -1;

            /// <summary>As big as the content.</summary>
            public const int WrapContent = -2;

            /// <summary>
            /// Creates layout parameters of the given width and height.
            /// </summary>
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>
            /// Copies layout parameters.
            /// </summary>
            public LayoutParams(LayoutParams source)
            {
                Width = source.Width;
                Height = source.Height;
            }

            /// <summary>
            /// Reads layout_width and layout_height from a layout XML element.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var set = attrs as LayoutAttributeSet;
                Width = ReadSize(set, "android:layout_width");
                Height = ReadSize(set, "android:layout_height");
            }

            static int ReadSize(LayoutAttributeSet set, string name)
            {
                string value = set?.GetText(name);
                if (value == null || value == "wrap_content")
                {
                    return WrapContent;
                }
                if (value == "match_parent" || value == "fill_parent")
                {
                    return MatchParent;
                }
                return set.GetDimensionPixels(name, WrapContent);
            }

            /// <summary>
            /// Wanted width in pixels, or MatchParent / WrapContent.
            /// </summary>
            public int Width { get; set; }

            /// <summary>
            /// Wanted height in pixels, or MatchParent / WrapContent.
            /// </summary>
            public int Height { get; set; }
        }

        /// <summary>
        /// Layout parameters with margins.
        /// </summary>
        public partial class MarginLayoutParams : LayoutParams
        {
            /// <summary>
            /// Creates margin layout parameters of the given width and height.
            /// </summary>
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>
            /// Copies layout parameters, with their margins if they have any.
            /// </summary>
            public MarginLayoutParams(LayoutParams source)
                : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    LeftMargin = margins.LeftMargin;
                    TopMargin = margins.TopMargin;
                    RightMargin = margins.RightMargin;
                    BottomMargin = margins.BottomMargin;
                }
            }

            /// <summary>
            /// Copies margin layout parameters.
            /// </summary>
            public MarginLayoutParams(MarginLayoutParams source)
                : this((LayoutParams)source)
            {
            }

            /// <summary>
            /// Reads the size and the layout_margin* attributes from a layout XML element.
            /// </summary>
            public MarginLayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                var set = attrs as LayoutAttributeSet;
                if (set == null)
                {
                    return;
                }
                int margin = set.GetDimensionPixels("android:layout_margin", 0);
                int horizontal = set.GetDimensionPixels("android:layout_marginHorizontal", margin);
                int vertical = set.GetDimensionPixels("android:layout_marginVertical", margin);
                LeftMargin = set.GetDimensionPixels("android:layout_marginLeft", set.GetDimensionPixels("android:layout_marginStart", horizontal));
                RightMargin = set.GetDimensionPixels("android:layout_marginRight", set.GetDimensionPixels("android:layout_marginEnd", horizontal));
                TopMargin = set.GetDimensionPixels("android:layout_marginTop", vertical);
                BottomMargin = set.GetDimensionPixels("android:layout_marginBottom", vertical);
            }

            /// <summary>Left margin in pixels.</summary>
            public int LeftMargin { get; set; }

            /// <summary>Top margin in pixels.</summary>
            public int TopMargin { get; set; }

            /// <summary>Right margin in pixels.</summary>
            public int RightMargin { get; set; }

            /// <summary>Bottom margin in pixels.</summary>
            public int BottomMargin { get; set; }

            /// <summary>
            /// Sets the four margins.
            /// </summary>
            public virtual void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        /// <summary>
        /// Arguments of the ChildViewAdded event.
        /// </summary>
        public partial class ChildViewAddedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ChildViewAddedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            /// <summary>The group.</summary>
            public View Parent { get; }

            /// <summary>The child that was added.</summary>
            public View Child { get; }
        }

        /// <summary>
        /// Arguments of the ChildViewRemoved event.
        /// </summary>
        public partial class ChildViewRemovedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ChildViewRemovedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            /// <summary>The group.</summary>
            public View Parent { get; }

            /// <summary>The child that was removed.</summary>
            public View Child { get; }
        }
    }

    /// <summary>
    /// The parent of a view.
    /// </summary>
    public partial interface IViewParent : IJavaObject
    {
        /// <summary>
        /// The parent of this parent, or null.
        /// </summary>
        IViewParent Parent { get; }

        /// <summary>
        /// Asks for a new layout.
        /// </summary>
        void RequestLayout();

        /// <summary>
        /// Asks the parent and its ancestors not to take touch events from their children.
        /// </summary>
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    /// <summary>
    /// Adds and removes views.
    /// </summary>
    public partial interface IViewManager : IJavaObject
    {
        /// <summary>
        /// Adds a view with layout parameters.
        /// </summary>
        void AddView(View view, ViewGroup.LayoutParams @params);

        /// <summary>
        /// Removes a view.
        /// </summary>
        void RemoveView(View view);
    }
}
