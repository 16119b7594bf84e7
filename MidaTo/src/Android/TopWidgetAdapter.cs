/*
 * Pages a list of day entries across a ViewPager, five days per page. Each page is a fragment that
 * builds weighted day views with thin separators from its slice of the shared list. The adapter
 * tracks the live pages so that Update can rebuild them all. GetItemPosition answering
 * PositionNone makes the pager recreate pages when notified of changes. A tap on a day goes from
 * the view to its page and then to the adapter's ItemClick, which reports the day's index in the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.IO;
using Newtonsoft.Json;

namespace MidaTo.Android
{
    public class TopWidgetAdapter : FragmentStatePagerAdapter
    {
        #region Members
        private const int ITEMS_PER_PAGE = 5;
        private const int POSITION_FOR_ALMOST_END = 2;

        private Context context;
        private IList<Shared.Models.Widgets.IDay> source;
        private LayoutInflater inflater;
        private ViewPager viewPager;
        /// <summary>
        /// Live pages: added in GetItem and removed in DestroyItem, so Update only reaches pages
        /// the pager currently holds.
        /// </summary>
        private List<TopWidgetPage> pages;
        #endregion

        #region Events
        public event EventHandler<int> ItemClick;
        #endregion

        #region Constructor
        public TopWidgetAdapter(FragmentManager manager, Context context, IList<Shared.Models.Widgets.IDay> source, ViewPager viewPager) : base (manager)
        {
            this.context = context;
            this.source = source;
            inflater = LayoutInflater.FromContext(context);
            this.viewPager = viewPager;

            pages = new List<TopWidgetPage>();
        }
        #endregion

        #region Methods
        public override Fragment GetItem(int position)
        {
            // E.g. position 2 starts at index 10 and covers items 10 to 14.
            var start = position * ITEMS_PER_PAGE;

            var page = new TopWidgetPage(source, start, ITEMS_PER_PAGE, this);
            page.Position = position;
            pages.Add(page);

            return page;
        }

        // NOTE! Luultavasti jos devicestä on nuspillattu tää objekti, ni tätä ei kannata enää uppaa ollenkaan
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            pages.Remove(((TopWidgetPage)objectValue));
            base.DestroyItem(container, position, objectValue);
        }

        public void Update()
        {
            foreach (var page in pages)
            {
                page.Update();
            }
        }

        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            // PositionNone tells the pager that every page is stale, so all of them are destroyed
            // and rebuilt on a data-set change.
            return PositionNone;
        }
        #endregion

        #region Properties
        public override int Count
        {
            get
            {
                // Rounds up so a partial page counts: 12 days gives ceil(2.4) = 3 pages, and an
                // empty list gives 0.
                return (int)(Math.Ceiling((float)source.Count / ITEMS_PER_PAGE));
            }
        }
        #endregion

        #region Run Time
        public void PerformItemClick(object sender)
        {
            if (ItemClick != null)
            {
                // The int passed on is the list index that Initialize stored in the clicked view's
                // Tag.
                ItemClick(sender, (int)((View)sender).Tag);
            }
        }
        #endregion
    }

    public class TopWidgetPage : Fragment
    {
        private IList<Shared.Models.Widgets.IDay> source;
        private int startIndex;
        private int itemsPerPage;
        private TopWidgetAdapter adapter;

        private LinearLayout currentView;

        public int Position
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves source and adapter unset; only the four-argument constructor gives the page data
        /// to draw.
        /// </summary>
        public TopWidgetPage()
        {
        }

        public TopWidgetPage(IList<Shared.Models.Widgets.IDay> source, int startIndex, int itemsPerPage, TopWidgetAdapter adapter)
        {
            this.source = source;
            this.startIndex = startIndex;
            this.itemsPerPage = itemsPerPage;
            this.adapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            currentView = new LinearLayout(Activity);
            // A weight sum equal to the page size makes each weight-1 day take a fifth of the
            // width, even on a short last page.
            currentView.WeightSum = itemsPerPage;
            // Children are inserted at index 0 and the container is mirrored, so after the flip
            // the first day of the slice sits at the left.
            currentView.ScaleX = -1f;
            currentView.SetGravity(GravityFlags.Right);
            currentView.MotionEventSplittingEnabled = false;

            return Initialize(currentView);
        }

        private View Initialize(LinearLayout view)
        {
            if (view != null)
            {
                for (int i = 0; i < itemsPerPage; i++)
                {
                    var index = startIndex + i;
                    // The last page stops early when the list runs out, leaving its remaining
                    // slots empty.
                    if (index >= source.Count)
                    {
                        return view;
                    }

                    var item = BuildWorkhourItem(source[index]);
                    item.Tag = index;
                    item.Click += WorkhourItem_Click;
                    view.AddView(item, 0);
                    
                    // A separator goes only between two days: not after the list's last day and
                    // not after the page's last slot.
                    if (index < source.Count - 1 && i < itemsPerPage - 1)
                    {
                        view.AddView(BuildSeparator(), 0);
                    }
                }
            }

            return view;
        }

        /// <summary>
        /// Depends on OnCreateView having set currentView; it rebuilds this page's views from the
        /// list's current contents at the same start index.
        /// </summary>
        public void Update()
        {
            currentView.RemoveAllViews();
            Initialize(currentView);
        }

        protected void WorkhourItem_Click(object sender, EventArgs e)
        {
            if (adapter != null)
            {
                adapter.PerformItemClick(sender);
            }
        }
        
        public MidaToWorkhourItem BuildWorkhourItem(Shared.Models.Widgets.IDay source)
        {
            // Sundays are highlighted, and today is marked only on non-tablet devices.
            var isHighlighted = source.Date.DayOfWeek == DayOfWeek.Sunday;
            var isToday = !DeviceManager.IsTablet && source.Date == DateTime.Today;

            // "ddd" gives the abbreviated weekday name in the current culture.
            return new MidaToWorkhourItem(Activity, source.AmountName, source.DayName, source.Date.ToString("ddd"))
            {
                IsHighlighted = isHighlighted,
                IsToday = isToday,
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                {
                    Weight = 1
                }
            };
        }

        public View BuildSeparator()
        {
            var view = new View(Activity);
            // A 1dp-wide, full-height line inset 20dp at the top and 15dp at the bottom.
            var layoutParams = new LinearLayout.LayoutParams(ValueConverterManager.DpToPx(1), ViewGroup.LayoutParams.MatchParent);
            layoutParams.TopMargin = ValueConverterManager.DpToPx(20);
            layoutParams.BottomMargin = ValueConverterManager.DpToPx(15);

            view.LayoutParameters = layoutParams;
            view.SetBackgroundColor(global::Android.Graphics.Color.Argb(38, 75, 76, 76));

            return view;
        }
    }
}
