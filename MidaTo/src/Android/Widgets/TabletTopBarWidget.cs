/*
 * Tablet header that shows a paging, bouncing carousel of day items plus a loading overlay. There
 * is a SetSource overload each for work hours, tools and form images; each builds the matching
 * adapter sized to the current display width, routes its item clicks to ItemClick and subscribes
 * to the collection so any change refreshes the pager. Only one collection is observed at a time,
 * and UpdateOrientation rebuilds the adapter from it with the last reverse flag so a changed
 * display width is picked up. Initialize hands this widget to the pager as its Widget, and
 * PerformAlmostEnd raises AlmostEnd.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using System.Collections.Specialized;
using MidaTo.Shared.Models.Widgets;
using System.Collections.ObjectModel;
using MidaTo.Android.Widgets.Interfaces;
using AndroidX.ViewPager.Widget;

namespace MidaTo.Android.Widgets
{
    /// <summary>
    /// Tablet top bar widget
    /// </summary>
    public class TabletTopBarWidget : LinearLayout, IPerformAlmostEnd
    {
        private MidaToViewPagerBounce workhoursViewPager;
        private FrameLayout progressSection;
		/// <summary>
		/// Backing field for IsLoading; the property setter also toggles the progress overlay.
		/// </summary>
		private bool isLoading;
		
		/// <summary>
		/// Occurs when item click.
		/// </summary>
		public event EventHandler<int> ItemClick;

        /// <summary>
        /// The collection currently observed and its adapter; RegisterSource swaps both together,
        /// so only one CollectionChanged subscription is active.
        /// </summary>
        private INotifyCollectionChanged _adapterSource;
        private IUpdateableItemCount _currentAdapter;

        /// <summary>
        /// Setting true shows the progress section, and setting false collapses it with Gone so it
        /// takes no layout space.
        /// </summary>
        public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set 
			{
				isLoading = value;
				if (isLoading) {
					progressSection.Visibility = ViewStates.Visible;
				}
				else 
				{
					progressSection.Visibility = ViewStates.Gone;
				}
			}
		}

		/// <summary>
		/// Occurs when almost end of carousel bounce.
		/// </summary>
		public event EventHandler<BounceDirections>
			AlmostEnd;
		
		public TabletTopBarWidget(Context context) : base(context)
        {
            Initialize();
        }

        public TabletTopBarWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs before ParseAttributes, so the child views already exist when attributes
        /// are read.
        /// </summary>
        public TabletTopBarWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public TabletTopBarWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
			LayoutInflater lv = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
			lv.Inflate (Resource.Layout.TabletTopBarWidget, this);
			workhoursViewPager = FindViewById<MidaToViewPagerBounce>(Resource.Id.workhoursViewPager);
            workhoursViewPager.ViewPager.PageScrollStateChanged += WorkhoursViewPager_PageScrollStateChanged;
			progressSection = FindViewById<FrameLayout>(Resource.Id.progressSection);
			workhoursViewPager.ViewPager.SetPageMarginDrawable(Resource.Drawable.CarouselPageMargin);
			// A 1 dp margin between pages, filled with the CarouselPageMargin drawable, draws a
			// thin divider.
			workhoursViewPager.ViewPager.PageMargin = ValueConverterManager.DpToPx (1);
            workhoursViewPager.Widget = this;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// The last reverse flag given to SetSource, replayed by UpdateOrientation.
        /// </summary>
        private bool _reverse = false;

        /// <summary>
        /// Updates the orientation by applying the current source again.
        /// </summary>
        public void UpdateOrientation()
        {
            // The runtime type of the stored collection picks the overload, so a collection of any
            // other type is ignored, and nothing happens before the first SetSource.
            if (_adapterSource is ObservableCollection<DayTool>)
            {
                SetSource(_adapterSource as ObservableCollection<DayTool>, _reverse);
            }
            else if (_adapterSource is ObservableCollection<DayWorkHour>)
            {
                SetSource(_adapterSource as ObservableCollection<DayWorkHour>, _reverse);
            }
            else if (_adapterSource is ObservableCollection<DayFormImage>)
            {
                SetSource(_adapterSource as ObservableCollection<DayFormImage>, _reverse);
            }
        }
        
        protected void WorkhoursViewPager_PageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raises AlmostEnd with this widget as the sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void PerformAlmostEnd(BounceDirections d)
        {
            if (AlmostEnd != null)
            {
                AlmostEnd(this, d);
            }
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
        }




        public void SetSource(ObservableCollection<DayWorkHour> source, bool reverse = false)
        {
            // The cast returns null unless the current adapter is a
            // TabletWorkhoursTopBarWidgetAdapter, and only in that case is the old click handler
            // detached before the adapter is replaced.
            TabletWorkhoursTopBarWidgetAdapter adapter = workhoursViewPager.ViewPager.Adapter as TabletWorkhoursTopBarWidgetAdapter;

            if (adapter != null)
            {
                adapter.ItemClick -= Adapter_ItemClick;
            }

            // Context must be a FragmentActivity to provide its support fragment manager,
            // otherwise the cast throws InvalidCastException. The display width is captured at
            // this moment, which is why UpdateOrientation builds a new adapter.
            adapter = new TabletWorkhoursTopBarWidgetAdapter(((AndroidX.Fragment.App.FragmentActivity)Context).SupportFragmentManager, Context, source, workhoursViewPager.ViewPager, Resources.DisplayMetrics.WidthPixels);
            RegisterSource(source, adapter);
            adapter.ItemClick += Adapter_ItemClick;
            workhoursViewPager.ViewPager.Adapter = adapter;
            // Reverse starts on the last page: with 5 pages the index is 4, and without reverse it
            // is page 0. With an empty source the reverse index is -1. Smooth scrolling is off, so
            // the jump is instant.
            int index = reverse == true ? workhoursViewPager.ViewPager.Adapter.Count - 1 : 0;
            _reverse = reverse;
            workhoursViewPager.ViewPager.SetCurrentItem(index, false);
        }

        /// <summary>
        /// Same steps as the work-hours overload, using the tools adapter.
        /// </summary>
        public void SetSource(ObservableCollection<DayTool> source, bool reverse = false)
        {
            TabletToolsTopBarWidgetAdapter adapter = workhoursViewPager.ViewPager.Adapter as TabletToolsTopBarWidgetAdapter;

            if (adapter != null)
            {
                adapter.ItemClick -= Adapter_ItemClick;
            }

            adapter = new TabletToolsTopBarWidgetAdapter(((AndroidX.Fragment.App.FragmentActivity)Context).SupportFragmentManager, Context, source, workhoursViewPager.ViewPager, Resources.DisplayMetrics.WidthPixels);
            RegisterSource(source, adapter);
            adapter.ItemClick += Adapter_ItemClick;
            workhoursViewPager.ViewPager.Adapter = adapter;
            int index = reverse == true ? workhoursViewPager.ViewPager.Adapter.Count - 1 : 0;
            _reverse = reverse;
            workhoursViewPager.ViewPager.SetCurrentItem(index, false);
        }

        /// <summary>
        /// Same steps as the work-hours overload, using the forms adapter.
        /// </summary>
        public void SetSource(ObservableCollection<DayFormImage> source, bool reverse = false)
        {
            TabletFormsTopBarWidgetAdapter adapter = workhoursViewPager.ViewPager.Adapter as TabletFormsTopBarWidgetAdapter;

            if (adapter != null)
            {
                adapter.ItemClick -= Adapter_ItemClick;
            }

            adapter = new TabletFormsTopBarWidgetAdapter(((AndroidX.Fragment.App.FragmentActivity)Context).SupportFragmentManager, Context, source, workhoursViewPager.ViewPager, Resources.DisplayMetrics.WidthPixels);
            RegisterSource(source, adapter);
            adapter.ItemClick += Adapter_ItemClick;
            workhoursViewPager.ViewPager.Adapter = adapter;
            int index = reverse == true ? workhoursViewPager.ViewPager.Adapter.Count - 1 : 0;
            _reverse = reverse;
            workhoursViewPager.ViewPager.SetCurrentItem(index, false);
        }

        /// <summary>
        /// Detaches UpdateAdapter from the previous collection before attaching it to the new one.
        /// A replaced collection therefore no longer refreshes the pager, and calling SetSource
        /// again with the same collection does not stack handlers.
        /// </summary>
        private void RegisterSource(INotifyCollectionChanged source, IUpdateableItemCount adapter)
        {
            if (_adapterSource != null)
            {
                _adapterSource.CollectionChanged -= UpdateAdapter;
            }

            _currentAdapter = adapter;
            _adapterSource = source;
            _adapterSource.CollectionChanged += UpdateAdapter;
        }
        /// <summary>
        /// Any change in the observed collection makes the pager's current adapter re-query its
        /// items.
        /// </summary>
        private void UpdateAdapter(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (workhoursViewPager.ViewPager.Adapter != null)
            {
                workhoursViewPager.ViewPager.Adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Re-raises the adapter's item clicks with the adapter as the sender and the adapter's int
        /// argument passed on unchanged.
        /// </summary>
        protected void Adapter_ItemClick(object sender, int e)
        {
            if (ItemClick != null)
            {
                ItemClick(sender, e);
            }
        }

        protected void Adapter_AlmostEnd(object sender, BounceDirections d)
        {
            if (AlmostEnd != null)
            {
                AlmostEnd(sender, d);
            }
        }

		/// <summary>
		/// How many items of MidaToWorkhourItem.MinWidth fit across the full display width,
		/// rounded down by integer division. For example, a 1280 px display with 160 px items gives
		/// 8. A converted width of 0 throws DivideByZeroException.
		/// </summary>
		public int OptimalItemCountPerPage()
		{
			var displayWidth = Resources.DisplayMetrics.WidthPixels;
			var singleWidthDp = MidaToWorkhourItem.MinWidth;
			var singleWidthPixels = ValueConverterManager.DpToPx (singleWidthDp);

			var pagerWidth = displayWidth;
			var pagerSingleWidth = singleWidthPixels;

			return pagerWidth / pagerSingleWidth;
		}
    }
}
