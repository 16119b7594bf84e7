/*
 * Pages a DayWorkHour list across a ViewPager, giving each page as many cells as fit in the known
 * width. GetItem creates a fragment for a page's slice and records it, so Update can refresh every
 * page that is still alive. A width change from UpdateItemsCount recomputes the page size and,
 * because GetItemPosition rejects every old fragment, rebuilds all pages. Cell taps come back
 * through PerformItemClick as an ItemClick event carrying the entry's list index.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using global::Android.Content;
using global::Android.Views;
using global::Android.OS;
using AndroidX.ViewPager.Widget;
using MidaTo.Shared.Models.Widgets;
using XamSvg;
using global::Android.Widget;
using global::Android.Graphics.Drawables;
using global::Android.Graphics.Drawables.Shapes;
using global::Android.Views.Animations;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views.InputMethods;
using static global::Android.Widget.TextView;
using global::Android.Locations;
using MidaTo.Geopositioning;
using MidaTo.Shared.Models;
using Java.Lang;

namespace MidaTo.Android
{
    public class TabletWorkhoursTopBarWidgetAdapter : FragmentStatePagerAdapter, IClickableAdapter, IUpdateable, IUpdateableItemCount
    {
        private Context context;
        private IList<DayWorkHour> source;
        private LayoutInflater inflater;
        private ViewPager viewPager;
        /// <summary>
        /// Holds pages created by GetItem and not yet destroyed; Update refreshes only these.
        /// </summary>
        private List<AndroidX.Fragment.App.Fragment> fragments;
        private int allWidth;

        public event EventHandler<int> ItemClick;

        public TabletWorkhoursTopBarWidgetAdapter(FragmentManager fragmentManager, Context context, IList<DayWorkHour> source, ViewPager viewPager, int width) : base(fragmentManager)
        {
            this.context = context;
            this.source = source;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
            this.viewPager = viewPager;
            this.fragments = new List<AndroidX.Fragment.App.Fragment>();
            this.allWidth = width;
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            // Page 2 at 5 cells per page starts at entry 10.
            var startIdx = position * OptimalItemCountPerPage();
            var result = new TabletWorkhourTopBarWidgetItem(this.source, startIdx, this.OptimalItemCountPerPage(), this) { Position = position };
            this.fragments.Add(result);
            return result;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            // Drops the page from the tracking list so Update stops refreshing it.
            this.fragments.Remove((AndroidX.Fragment.App.Fragment)objectValue);
        }

        public void Update()
        {
            foreach (TabletWorkhourTopBarWidgetItem fragment in this.fragments)
                fragment.Update();
        }

        public void UpdateItemsCount(int w)
        {
            this.allWidth = w;
            // Together with GetItemPosition returning PositionNone, this makes the pager recreate
            // every page with the new per-page count.
            NotifyDataSetChanged();
            this.viewPager.Invalidate();
        }

        public override int Count
        {
            get
            {
                // Rounds up so a partial last page still shows: 11 entries at 5 per page gives 3
                // pages. The per-page count is never below one, so the division stays finite.
                return (int)System.Math.Ceiling((float)this.source.Count / (float)this.OptimalItemCountPerPage());
            }
        }

        public void PerformItemClick(object sender)
        {
            // Tag holds the entry's index in source, set by the page when it built the cell.
            this.ItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }

        public int OptimalItemCountPerPage()
        {
            var itemWidth = ValueConverterManager.DpToPx(MidaToWorkhourItem.MinWidth);
            // Integer division rounds down: 1000 px at 120 px per cell gives 8 cells. A width
            // narrower than one cell gives 0, which is raised to 1.
            return System.Math.Max(1, this.allWidth / itemWidth);
        }

        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            return PositionNone;
        }
    }
}
