/*
 * Pages a list of form images across a ViewPager, fitting as many items on each page as the
 * current width allows. GetItem builds a page fragment for the slice of the source that starts at
 * page times the per-page count. The live fragments are tracked so Update can refresh them all.
 * Because GetItemPosition returns PositionNone, NotifyDataSetChanged rebuilds every page, and
 * UpdateItemsCount relies on that after the width changes.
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
    public class TabletFormsTopBarWidgetAdapter : FragmentStatePagerAdapter, IClickableAdapter, IUpdateable, IUpdateableItemCount
    {
        private Context context;
        private IList<DayFormImage> source;
        private LayoutInflater inflater;
        private ViewPager viewPager;
        private const int POSITION_FOR_ALMOST_END = 2;
        private List<Fragment> fragments;
        /// <summary>
        /// Available width in pixels; together with the minimum item width it sets the per-page
        /// count.
        /// </summary>
        private int allWidth;

        public event EventHandler<int> ItemClick;

        public TabletFormsTopBarWidgetAdapter(FragmentManager fragmentManager, Context context, IList<DayFormImage> source, ViewPager viewPager, int width) : base(fragmentManager)
        {
            this.context = context;
            this.source = source;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
            this.viewPager = viewPager;
            fragments = new List<Fragment>();
            this.allWidth = width;
        }

        public override Fragment GetItem(int position)
        {
            // Example: at 3 items per page, page 2 starts at source index 6.
            int currentPosition = position * OptimalItemCountPerPage();

            var fragment = new TabletFormsTopBarWidgetItem(source, currentPosition, OptimalItemCountPerPage(), this) { Position = position };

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
                ((TabletFormsTopBarWidgetItem)f).Update();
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
                // Rounds up so a partial last page is kept. Example: 10 items at 3 per page give 4
                // pages.
                return (int)Math.Ceiling((float)source.Count / (float)OptimalItemCountPerPage());
            }
        }

        public void PerformItemClick(object sender)
        {
            // The clicked view's Tag is converted to int and reported as the item index, with the
            // view as sender.
            ItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }

        public int OptimalItemCountPerPage()
        {
            int minWidth = ValueConverterManager.DpToPx(MidaToWorkhourItem.MinWidth);

            // Integer division rounds down. Example: a 1000 px width with a 300 px minimum gives 3
            // per page.
            return allWidth / minWidth;
        }

        /// <summary>
        /// PositionNone tells the pager that no existing page is still valid, so every data change
        /// recreates them all.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            return PositionNone;
        }
    }
}
