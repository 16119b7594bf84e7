/*
 * Pages a list of tools across a ViewPager, fitting as many items on each page as the current
 * width allows. GetItem builds a page fragment for the slice of the source that starts at page
 * times the per-page count. The live fragments are tracked so Update can refresh them all. Because
 * GetItemPosition returns PositionNone, NotifyDataSetChanged rebuilds every page, which is how
 * UpdateItemsCount applies a new width.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MidaTo.Shared.Models.Widgets;

namespace MidaTo.Android
{
    public class TabletToolsTopBarWidgetAdapter : FragmentStatePagerAdapter, IClickableAdapter, IUpdateable, IUpdateableItemCount
    {
        private Context context;
        private IList<DayTool> source;
        private LayoutInflater inflater;
        private ViewPager viewPager;
        private const int POSITION_FOR_ALMOST_END = 2;
        private List<Fragment> fragments;
        /// <summary>
        /// Available width in pixels; UpdateItemsCount replaces it, and OptimalItemCountPerPage
        /// divides it into items.
        /// </summary>
        private int allWidth;

        public event EventHandler<int> ItemClick;

        public TabletToolsTopBarWidgetAdapter(FragmentManager fragmentManager, Context context, IList<DayTool> source, ViewPager viewPager, int width) : base(fragmentManager)
        {
            this.context = context;
            this.source = source;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
            this.viewPager = viewPager;
            this.fragments = new List<Fragment>();
            this.allWidth = width;
        }

        public override Fragment GetItem(int position)
        {
            // Example: at 2 items per page, page 3 starts at source index 6.
            int currentPosition = position * OptimalItemCountPerPage();

            var fragment = new TabletToolsTopBarWidgetItem(source, currentPosition, OptimalItemCountPerPage(), this) { Position = position };

            // Tracked so Update can reach every page the pager holds; DestroyItem removes it
            // again.
            fragments.Add(fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            fragments.Remove((Fragment)objectValue);
        }

        public void Update()
        {
            foreach (var f in fragments)
            {
                ((TabletToolsTopBarWidgetItem)f).Update();
            }
        }

        public void UpdateItemsCount(int w)
        {
            this.allWidth = w;

            NotifyDataSetChanged();
        }

        public override int Count
        {
            get
            {
                // The per-page count is at least 1, so the division is always defined. Example: 5
                // tools at 2 per page give 3 pages.
                return (int)Math.Ceiling((float)source.Count / (float)OptimalItemCountPerPage());
            }
        }

        public void PerformItemClick(object sender)
        {
            // The clicked view's Tag is converted to int and reported as the item index, with the
            // view as sender.
            ItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }

        /// <summary>
        /// Width divided by minimum item width, rounded down. A width below one minimum item gives
        /// 1.
        /// </summary>
        public int OptimalItemCountPerPage()
        {
            int minWidth = ValueConverterManager.DpToPx(MidaToWorkhourItem.MinWidth);

            return Math.Max(1, allWidth / minWidth);
        }

        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            // PositionNone tells the pager that no existing page is still valid, so every data
            // change recreates them all.
            return PositionNone;
        }
    }
}
