/*
 * Lets the user pick one entry from a searchable wage list held by the shared ProfileViewModel. A
 * search bar sits over the top of the list; the list is padded by the bar's height, and while the
 * user scrolls, the bar slides out of view and the padding shrinks by the same distance, then both
 * come back when scrolling the other way. Typing sets the view model's filter and rebinds the
 * adapter to FilteredWages, and tapping an entry stores its position in the filtered list as
 * CurrentWageIndex before going back. Pull-to-refresh reloads the wages and rebinds the list.
 */
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using System;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;
using static global::Android.Widget.AbsListView;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class SelectWagePage : BasePage
    {
        protected LinearLayout searchSection;
        protected MidaToEditText searchEditText;
        protected SwipeRefreshLayout wageSwipeRefreshLayout;
        protected ListView wageListView;

        /// <summary>
        /// previousY is the last seen top of the first visible row, and originalHeight is the
        /// search bar height in pixels, used both as top padding and as the bar's slide distance.
        /// </summary>
        protected int previousY;
        protected int originalHeight;

        protected int previousVisibleItem;
        protected int lastOrientation;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SelectWagePage, null);

            searchSection = view.FindViewById<LinearLayout>(Resource.Id.searchSection);
            searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            wageSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.wageSwipeRefreshLayout);
            wageListView = view.FindViewById<ListView>(Resource.Id.wageListView);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            var adapter = new WageAdapter(Activity, ViewModel.FilteredWages);
            // Requires FilteredWages to hold CurrentWageIndex; an empty list or an index out of
            // range throws here.
            adapter.SelectedItem = ViewModel.FilteredWages[ViewModel.CurrentWageIndex];
            wageListView.Adapter = adapter;

            // 56 dp converted to pixels, for example 168 px at three times density.
            originalHeight = ValueConverterManager.DpToPx(56);
            wageListView.SetPadding(0, originalHeight, 0, 0);

            // The refresh spinner starts at the bar's height and settles at twice that height, so
            // it appears below the search bar rather than behind it.
            wageSwipeRefreshLayout.SetProgressViewOffset(false, originalHeight, this.originalHeight + this.originalHeight);
        }

        private ProfileViewModel ViewModel => ProfileViewModel.Instance;

        protected void WageListView_Scroll(object sender, ScrollEventArgs e)
        {
            // The scroll distance comes from how far the first child's Top moved since the last
            // event; with no child the bar and padding stay as they are.
            var firstChild = wageListView.GetChildAt(0);
            if (firstChild != null)
            {
                var y = firstChild.Top;
                // When a new row becomes first, its Top is not comparable with the old row's, so
                // the baseline is reset and that event moves nothing.
                if (previousVisibleItem != e.FirstVisibleItem)
                {
                    previousY = y;
                }

                var searchSectionY = searchSection.GetY();

                // Content moved up: the bar slides up and the padding shrinks by the same
                // distance, clamped at -originalHeight and 0. With originalHeight 168 and a 30 px
                // move, the bar goes from 0 to -30 and the padding from 168 to 138.
                if (previousY > y)
                {
                    var newSearchSectionY = searchSectionY - Math.Abs(previousY - y);
                    if (newSearchSectionY < -originalHeight)
                        newSearchSectionY = -originalHeight;

                    lastOrientation = searchSection.GetY() > newSearchSectionY ? 0 : 1;

                    searchSection.SetY(newSearchSectionY);

                    var newPadding = wageListView.PaddingTop - Math.Abs(previousY - y);
                    if (newPadding < 0)
                        newPadding = 0;

                    wageListView.SetPadding(0, (int)newPadding, 0, 0);
                }
                else
                {
                    System.Console.WriteLine("Scroll <");
                    // Content moved down or did not move: the bar slides back and the padding
                    // grows, clamped at 0 and originalHeight; a zero move leaves both unchanged.
                    var newSearchSectionY = searchSectionY + Math.Abs(previousY - y);
                    if (newSearchSectionY > 0)
                        newSearchSectionY = 0;

                    lastOrientation = searchSection.GetY() > newSearchSectionY ? 0 : 1;

                    searchSection.SetY(newSearchSectionY);

                    var newPadding = wageListView.PaddingTop + Math.Abs(previousY - y);
                    if (newPadding > this.originalHeight)
                        newPadding = this.originalHeight;

                    wageListView.SetPadding(0, (int)newPadding, 0, 0);
                }

                previousY = y;
            }

            previousVisibleItem = e.FirstVisibleItem;
        }

        protected void WageListView_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {

        }

        protected void SearchSectionVisibility(bool hide)
        {
            // Animates the bar's Y over 240 ms from where it is now to 0 when hide is true, or to
            // -originalHeight when it is false.
            var anim = new global::Android.Animation.ValueAnimator();
            anim.SetDuration(240);

            if (hide)
            {
                anim.SetFloatValues(searchSection.GetY(), 0);
            }
            else
            {
                anim.SetFloatValues(searchSection.GetY(), -originalHeight);
            }

            anim.Update += (object sender, global::Android.Animation.ValueAnimator.AnimatorUpdateEventArgs e) => {
                searchSection.SetY((float)e.Animation.AnimatedValue);
            };

            anim.Start();
        }

        protected void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (wageListView.Adapter is WageAdapter adapter)
            {
                // The filter is set first, because FilteredWages is read right after and must
                // reflect the new text.
                ViewModel.WagesSearchFilter = searchEditText.Text;

                adapter.UpdateAll(ViewModel.FilteredWages);
            }
        }

        protected async void WageSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();

            // Handlers, including the search box, are detached while the wages reload, so typing
            // or tapping during the refresh is not handled.
            var result = await this.ViewModel.RefreshWagesAsync();

            ((WageAdapter)wageListView.Adapter).UpdateAll(ViewModel.FilteredWages);
            wageSwipeRefreshLayout.Refreshing = false;

            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
        }

        protected void WageListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The keyboard is hidden before navigating back, so it does not stay open over the
            // previous page.
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            if (wageListView.Adapter is WageAdapter adapter)
            {
                // e.Position is a position in FilteredWages, the same list Initialize indexes with
                // CurrentWageIndex.
                this.ViewModel.CurrentWageIndex = e.Position;
            }

            NavigationManager.Backward(false);
        }

        protected override void AssignEvents()
        {
            searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            wageSwipeRefreshLayout.Refresh += WageSwipeRefreshLayout_Refresh;
            wageListView.ItemClick += WageListView_ItemClick;
            wageListView.Scroll += WageListView_Scroll;
            wageListView.ScrollStateChanged += WageListView_ScrollStateChanged;
        }

        protected override void UnassignEvents()
        {
            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
            wageSwipeRefreshLayout.Refresh -= WageSwipeRefreshLayout_Refresh;
            wageListView.ItemClick -= WageListView_ItemClick;
            wageListView.Scroll -= WageListView_Scroll;
            wageListView.ScrollStateChanged -= WageListView_ScrollStateChanged;
        }
    }
}
