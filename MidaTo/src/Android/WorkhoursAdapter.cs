/*
 * Pages a day list into a ViewPager five items at a time. Each page is a MobileWorkhours fragment
 * created on demand and tracked while it lives, so Update can rebuild every live page in place.
 * Returning PositionNone from GetItemPosition makes NotifyDataSetChanged recreate all pages, and
 * an observable source triggers that on the UI thread whenever it changes. Card taps come back
 * through PerformItemClick and go out as ItemClick with the tapped item's index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Widgets;
using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;
using AFragment = AndroidX.Fragment.App.Fragment;
using AFragmentManager = AndroidX.Fragment.App.FragmentManager;
using AFragmentStatePagerAdapter = AndroidX.Fragment.App.FragmentStatePagerAdapter;
using AViewPager = AndroidX.ViewPager.Widget.ViewPager;

namespace MidaTo.Android
{
    public class WorkhoursAdapter<T> : AFragmentStatePagerAdapter, IUpdateable where T : IDay
    {
        const int ITEMS_PER_PAGE = 5;
        const int POSITION_FOR_ALMOST_END = 2;

        Context context;
        IList<T> source;
        LayoutInflater inflater;
        AViewPager viewPager;
        List<AFragment> fragments;

        public event EventHandler<int> ItemClick;

        public WorkhoursAdapter(AFragmentManager fragmentManager, Context context, IList<T> source, AViewPager viewPager) : base(fragmentManager)
        {
            this.context = context;
            this.source = source;
            this.inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
            this.viewPager = viewPager;

            this.fragments = new List<AFragment>();
            if (source is ObservableCollection<T> observableItems)
            {
                observableItems.CollectionChanged += (sender, args) =>
                {
                    // CollectionChanged can fire on any thread, and pager adapters must be
                    // notified on the main thread.
                    Resolver.Resolve<ICurrentActivity>().Activity.RunOnUiThread(() => NotifyDataSetChanged());
                };
            }
        }

        public override AFragment GetItem(int position)
        {
            // Example: page 2 starts at item 10.
            var currentItemPosition = position * ITEMS_PER_PAGE;
            var activityFragment = new MobileWorkhours<T>(source, currentItemPosition, ITEMS_PER_PAGE, this) { Position = position };
            fragments.Add(activityFragment);
            return activityFragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            // Keeps fragments limited to the pages the pager still holds, so Update doesn't
            // rebuild destroyed ones.
            fragments.Remove((AFragment)objectValue);
            base.DestroyItem(container, position, objectValue);
        }

        public void Update()
        {
            foreach (var item in fragments)
            {
                ((MobileWorkhours<T>)item).Update();
            }
        }

        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            // Every page counts as changed, so a data-set change drops and recreates all of them
            // instead of keeping stale pages.
            return PositionNone;
        }

        /// <summary>
        /// Rounds up so a partial last page still counts: 12 items give 3 pages, and 0 items give
        /// 0.
        /// </summary>
        public override int Count => (int)Math.Ceiling((float)source.Count / ITEMS_PER_PAGE);

        public void PerformItemClick(object sender)
        {
            // The sender is the card view, whose tag holds the item's index in source, as set by
            // the page.
            ItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }
    }
}
