// Stand-in for AndroidX ViewPager (Xamarin.AndroidX.ViewPager binding): androidx.viewpager.widget.ViewPager.
// The pager keeps the pages of its adapter around the current item as its children (the current one
// and one on each side, as the real pager's default offscreen limit), makes them through the
// adapter's InstantiateItem and drops them through DestroyItem. There is no drawing or scrolling.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>
    /// A layout that pages through the pages of a PagerAdapter.
    /// </summary>
    [Register("androidx/viewpager/widget/ViewPager", DoNotGenerateAcw = true)]
    public partial class ViewPager : ViewGroup
    {
        private const int OffscreenPageLimit = 1;

        /// <summary>
        /// A page that the adapter made, with its position.
        /// </summary>
        private sealed class ItemInfo
        {
            public Java.Lang.Object Object;
            public int Position;
        }

        private readonly List<ItemInfo> items = new List<ItemInfo>();
        private PagerAdapter adapter;
        private int currentItem;
        private bool firstLayout = true;
        private bool layoutPosted;

        /// <summary>
        /// Creates a pager.
        /// </summary>
        public ViewPager(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a pager from layout attributes.
        /// </summary>
        public ViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates a pager for a Java reference.
        /// </summary>
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #region Events

        /// <summary>
        /// Raised when a new page becomes the current one.
        /// </summary>
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>
        /// Raised when the pages are scrolled.
        /// </summary>
        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        /// <summary>
        /// Raised when the scroll state changes (idle, dragging, settling); this pager is never
        /// dragged.
        /// </summary>
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        /// <summary>
        /// Arguments of PageSelected.
        /// </summary>
        public partial class PageSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            /// <summary>
            /// The position of the newly selected page.
            /// </summary>
            public int Position { get; private set; }
        }

        /// <summary>
        /// Arguments of PageScrolled.
        /// </summary>
        public partial class PageScrolledEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
            {
                Position = position;
                PositionOffset = positionOffset;
                PositionOffsetPixels = positionOffsetPixels;
            }

            /// <summary>
            /// The position of the first page shown.
            /// </summary>
            public int Position { get; private set; }

            /// <summary>
            /// How far, from 0 to 1, the next page is shown.
            /// </summary>
            public float PositionOffset { get; private set; }

            /// <summary>
            /// The offset in pixels.
            /// </summary>
            public int PositionOffsetPixels { get; private set; }
        }

        /// <summary>
        /// Arguments of PageScrollStateChanged.
        /// </summary>
        public partial class PageScrollStateChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public PageScrollStateChangedEventArgs(int state)
            {
                State = state;
            }

            /// <summary>
            /// The new scroll state.
            /// </summary>
            public int State { get; private set; }
        }

        #endregion

        /// <summary>
        /// The adapter that supplies the pages; setting it drops the old pages and makes the new
        /// ones around the first item.
        /// </summary>
        public PagerAdapter Adapter
        {
            get
            {
                return adapter;
            }

            set
            {
                if (adapter != null)
                {
                    foreach (var item in items)
                    {
                        adapter.DestroyItem(this, item.Position, item.Object);
                    }

                    items.Clear();
                    adapter.Pager = null;
                    currentItem = 0;
                }

                adapter = value;
                if (adapter != null)
                {
                    adapter.Pager = this;
                    RequestPopulate();
                    OnPageScrolled(currentItem, 0f, 0);
                }
            }
        }

        /// <summary>
        /// The position of the current page.
        /// </summary>
        public int CurrentItem
        {
            get { return currentItem; }
            set { SetCurrentItem(value, false); }
        }

        /// <summary>
        /// The gap between pages in pixels.
        /// </summary>
        public int PageMargin { get; set; }

        /// <summary>
        /// Sets the drawable of the gap between pages; nothing is drawn here.
        /// </summary>
        public void SetPageMarginDrawable(int resId)
        {
        }

        /// <summary>
        /// Makes <paramref name="item"/> the current page.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0)
            {
                return;
            }

            if (item < 0)
            {
                item = 0;
            }
            else if (item >= adapter.Count)
            {
                item = adapter.Count - 1;
            }

            var changed = item != currentItem;
            currentItem = item;
            RequestPopulate();
            if (changed && PageSelected != null)
            {
                PageSelected(this, new PageSelectedEventArgs(item));
            }

            OnPageScrolled(item, 0f, 0);
        }

        /// <summary>
        /// Whether a child of the pager is the current page, the one Android shows in the pager's bounds (the
        /// others lie beside it, off the screen); the device's host part shows only that one.
        /// </summary>
        public bool IsCurrentPage(View child)
        {
            var current = items.Find(i => i.Position == currentItem);
            return current != null && adapter != null && adapter.IsViewFromObject(child, current.Object);
        }

        /// <summary>
        /// Lays out the pages; there is no layout pass here.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>
        /// Called when the pages are scrolled; raises PageScrolled.
        /// </summary>
        protected virtual void OnPageScrolled(int position, float offset, int offsetPixels)
        {
            if (PageScrolled != null)
            {
                PageScrolled(this, new PageScrolledEventArgs(position, offset, offsetPixels));
            }
        }

        /// <summary>
        /// Called by the adapter's NotifyDataSetChanged: asks where each page went, drops the
        /// pages that are gone and makes the missing ones.
        /// </summary>
        internal void DataSetChanged()
        {
            foreach (var item in items.ToArray())
            {
                var newPosition = adapter.GetItemPosition(item.Object);
                if (newPosition == PagerAdapter.PositionUnchanged)
                {
                    continue;
                }

                if (newPosition == PagerAdapter.PositionNone)
                {
                    items.Remove(item);
                    adapter.DestroyItem(this, item.Position, item.Object);
                }
                else
                {
                    if (item.Position == currentItem)
                    {
                        currentItem = newPosition;
                    }

                    item.Position = newPosition;
                }
            }

            if (currentItem >= adapter.Count)
            {
                currentItem = Math.Max(0, adapter.Count - 1);
            }

            Populate();
        }

        /// <summary>
        /// Makes the pages now, or, before the first layout pass, on that pass (a posted action), as
        /// ViewPager does: an adapter and a current item set one after the other make only the pages
        /// around that item; the first layout scrolls to the current item, which reports PageScrolled.
        /// </summary>
        private void RequestPopulate()
        {
            if (!firstLayout)
            {
                Populate();
                return;
            }

            if (!layoutPosted)
            {
                layoutPosted = true;
                Post(() =>
                {
                    layoutPosted = false;
                    firstLayout = false;
                    if (adapter != null)
                    {
                        Populate();
                        OnPageScrolled(currentItem, 0f, 0);
                    }
                });
            }
        }

        /// <summary>
        /// Drops the pages outside the offscreen limit and makes the missing ones inside it.
        /// </summary>
        private void Populate()
        {
            var count = adapter.Count;
            var start = Math.Max(0, currentItem - OffscreenPageLimit);
            var end = (int)Math.Min((long)count - 1, (long)currentItem + OffscreenPageLimit);

            foreach (var item in items.ToArray())
            {
                if (item.Position < start || item.Position > end)
                {
                    items.Remove(item);
                    adapter.DestroyItem(this, item.Position, item.Object);
                }
            }

            for (var position = start; position <= end; position++)
            {
                if (items.Exists(i => i.Position == position))
                {
                    continue;
                }

                var made = adapter.InstantiateItem(this, position);
                items.Add(new ItemInfo { Object = made, Position = position });
            }
        }
    }
}
