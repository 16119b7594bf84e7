/*
 * Tracks whether the user has scrolled a page to its end and reports changes through
 * PageStateChanged. When the view is created it finds the first ScrollView and the first exact
 * ListView in the view tree and registers for global layout callbacks. Scroll handlers are
 * attached in OnResume and detached in OnPause. Each handler tests for the end of the content,
 * latches bottomReached and raises the event once. A change in orientation during layout also
 * raises the event, so that listeners read BottomReached again.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class BaseScrollBottomReachedPage : BasePage, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Raised with null event args when the end is first reached, or when orientation changes
        /// while the end has not been reached yet.
        /// </summary>
        public event EventHandler PageStateChanged;

        /// <summary>
        /// Latch: once this is true, no code here sets it back to false, and the scroll handlers
        /// stop checking.
        /// </summary>
        protected bool bottomReached;

        public bool BottomReached
        {
            // Returns the latched value or computes it now, so a page whose content fits without
            // scrolling reports true on first read. Reading it this way does not raise
            // PageStateChanged.
            get
            {
                if (bottomReached)
                    return true;
                else if (CheckBottomReached())
                {
                    bottomReached = true;
                    return true;
                }
                else
                    return false;
            }
            private set
            {
                bottomReached = value;
            }
        }

        protected ScrollView MainScrollView;
        protected ListView ListView;
        global::Android.Content.Res.Orientation lastOrirentation;

        /// <summary>
        /// Only a ViewGroup root is searched; for any other root both views stay null and
        /// CheckBottomReached returns true.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (view is ViewGroup vg)
            {
                MainScrollView = InitMainScrollView(vg);
                ListView = InitViewByType<ListView>(vg);
                view.ViewTreeObserver.AddOnGlobalLayoutListener(this);
                // Stored so OnGlobalLayout can detect a rotation by comparing against the current
                // configuration.
                lastOrirentation = Activity.Resources.Configuration.Orientation;
            }
            base.OnViewCreated(view, savedInstanceState);

        }
        public override void OnResume()
        {
            // Subscribing here and removing in OnPause keeps a handler from being attached twice
            // across pause and resume cycles.
            if (MainScrollView != null)
                MainScrollView.ScrollChange += MainScrollViewOnScrollChange;
            if (ListView != null)
                ListView.Scroll += ListViewOnScroll;
            // Refreshed on resume so a rotation that happened while paused is not reported as a
            // new change.
            lastOrirentation = Activity.Resources.Configuration.Orientation;
            base.OnResume();
        }

        public override void OnPause()
        {
            if (MainScrollView != null)
                MainScrollView.ScrollChange -= MainScrollViewOnScrollChange;
            if (ListView != null)
                ListView.Scroll -= ListViewOnScroll;
            base.OnPause();
        }

        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }

        /// <summary>
        /// Depth-first search that returns the root itself or the first ScrollView found, including
        /// subclasses, since it matches with 'is'; returns null if there is none.
        /// </summary>
        ScrollView InitMainScrollView(ViewGroup vg)
        {
            if (vg is ScrollView sc)
                return sc;
            else
            {
                for (int i = 0; i < vg.ChildCount; i++)
                {
                    var view = vg.GetChildAt(i);
                    if (view is ScrollView _sc)
                        return _sc;
                    else if(view is ViewGroup _vg)
                    {
                        var found = InitMainScrollView(_vg);
                        if (found != null)
                            return found;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Like InitMainScrollView but matches the exact runtime type, so a subclass of T is not
        /// found.
        /// </summary>
        T InitViewByType<T>(ViewGroup vg) where T : View
        {
            if (vg.GetType() == typeof(T))
                return vg as T;
            else
            {
                for (int i = 0; i < vg.ChildCount; i++)
                {
                    var view = vg.GetChildAt(i);
                    if (view.GetType() == typeof(T))
                        return view as T;
                    else if (view is ViewGroup _vg)
                    {
                        var found = InitViewByType<T>(_vg);
                        if (found != null)
                            return found;
                    }
                }
            }
            return null;
        }

        void MainScrollViewOnScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            if (bottomReached) return;

            if (CheckBottomReached())
            {
                bottomReached = true;
                PageStateChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// End test from the scroll callback: for example FirstVisibleItem 12 plus VisibleItemCount
        /// 8 equals TotalItemCount 20. An empty list (0 + 0 == 0) also counts as reached.
        /// </summary>
        void ListViewOnScroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (bottomReached) return;

            if (e.FirstVisibleItem + e.VisibleItemCount == e.TotalItemCount)
            {
                bottomReached = true;
                PageStateChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The ScrollView takes precedence over the ListView. Worked example: child bottom 1500,
        /// bottom padding 20, height 800, ScrollY 720 gives 1520 - 1520 = 0, which is reached. With
        /// neither view, there is nothing to scroll and the result is true.
        /// </summary>
        bool CheckBottomReached()
        {
            if (MainScrollView != null)
                return MainScrollView.GetChildAt(0).Bottom + MainScrollView.PaddingBottom - ((MainScrollView).Height + (MainScrollView).ScrollY) <= 0;
            else if (ListView != null)
                return ListView.LastVisiblePosition == ListView.Count - 1;
            else
                return true;
        }

        /// <summary>
        /// Called on every layout pass; it only raises the event when the orientation differs from
        /// the stored value, and does nothing once the end is latched.
        /// </summary>
        public void OnGlobalLayout()
        {
            if (bottomReached)
                return;

            if (lastOrirentation != Activity.Resources.Configuration.Orientation)
            {
                lastOrirentation = Activity.Resources.Configuration.Orientation;
                PageStateChanged?.Invoke(this, null);
            }
        }
    }
}
