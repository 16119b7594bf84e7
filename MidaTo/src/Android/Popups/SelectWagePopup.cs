/*
 * Popup for picking a wage from the profile view model's filtered list, with a search field and
 * pull-to-refresh. The search section overlays the top of the list, and the list gets top padding
 * equal to the section height. While the list scrolls, the section slides up or down and the
 * padding shrinks or grows by the same distance. Typing filters through the view model and refills
 * the adapter. Tapping a row stores its position as the current wage index and dismisses the
 * popup.
 */
using System;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using Plugin.Connectivity;
using MidaTo.Android.Adapters;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Popups
{
    public class SelectWagePopup : BasePopup
    {
        #region "Interface methods"
        #endregion

        #region "Public properties"

        private ProfileViewModel ViewModel
        {
            get { return ProfileViewModel.Instance; }
        }

        public override int WidthInPercentsPortrait
        {
            get { return 76; }
        }

        public override int HeightInPercentsPortrait
        {
            get { return 78; }
        }

        public override int WidthInPercentsLandscape
        {
            get { return 67; }
        }

        public override int HeightInPercentsLandscape
        {
            get { return 71; }
        }

        public override int OptimalHeight
        {
            get
            {
                // Adds 72 dp, one (ITEM_HEIGHT + 1) dp slot per filtered wage, and the search
                // section height. With three wages that is 72 dp + 3 × (ITEM_HEIGHT + 1) dp + 56
                // dp. originalHeight is 0 until Initialize runs.
                return ValueConverterManager.DpToPx(72) + ValueConverterManager.DpToPx(WageAdapter.ITEM_HEIGHT + 1) * ViewModel.FilteredWages.Count + originalHeight;
            }
        }

        #endregion

        #region "Private properties"

        private LinearLayout searchSection;
        private MidaToEditText searchEditText;

        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout wageSwipeRefreshLayout;
        private ListView wageListView;

        private int previousY = 0;
        private int originalHeight;
        private int previousVisibleItem;

        /// <summary>
        /// Set to 0 when the last scroll moved the search section up, 1 otherwise.
        /// </summary>
        private int lastOrientation;

        #endregion

        #region "Constructors"

        public SelectWagePopup(Context context) : base(context)
        {

        }

        #endregion

        #region "Public methods"
        #endregion

        #region "Protected methods"

        protected override void Initialize()
        {
            var popup = inflater.Inflate(Resource.Layout.popup_wage, null);
            searchSection = popup.FindViewById<LinearLayout>(Resource.Id.searchSection);
            searchEditText = popup.FindViewById<MidaToEditText>(Resource.Id.searchEditText);

            wageSwipeRefreshLayout = popup.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.wageSwipeRefreshLayout);
            wageListView = popup.FindViewById<ListView>(Resource.Id.wageListView);
            wageListView.SetFooterDividersEnabled(false);

            content.AddView(popup);

            var adapter = new WageAdapter(context, ViewModel.FilteredWages);
            // CurrentWageIndex must be a valid index into FilteredWages, or this indexer throws
            // before the adapter is bound.
            adapter.SelectedItem = ViewModel.FilteredWages[ViewModel.CurrentWageIndex];
            wageListView.Adapter = adapter;

            searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged; ;
            wageSwipeRefreshLayout.Refresh += WageSwipeRefreshLayout_Refresh;
            wageListView.ItemClick += WageListView_ItemClick;
            wageListView.Scroll += WageListView_Scroll;

            // Padding the list by the search section height keeps its first rows from being
            // covered by the overlaid section.
            originalHeight = ValueConverterManager.DpToPx(56);
            wageListView.SetPadding(0, originalHeight, 0, 0);

            wageSwipeRefreshLayout.SetProgressViewOffset(false, originalHeight, originalHeight + originalHeight);

            Title = LocalizationManager.Translate("SearchForWage");
        }

        protected void WageListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            var firstChild = wageListView.GetChildAt(0);
            if (firstChild != null)
            {
                int top = firstChild.Top;

                // When the first visible row changes, its top has no relation to the previous
                // row's top. The baseline is reset, so that event adds no movement.
                if (previousVisibleItem != e.FirstVisibleItem)
                {
                    previousY = top;
                }

                // Content moved up. Example: originalHeight is 150 px, the section is at Y 0 with
                // padding 150, and top goes from 100 to 60. The section moves to Y -40 and the
                // padding drops to 110. The section stops at -150 and the padding at 0.
                if (previousY > top)
                {
                    var offsetY = searchSection.GetY() - System.Math.Abs(previousY - top);
                    if (offsetY < -originalHeight)
                        offsetY = -originalHeight;

                    lastOrientation = searchSection.GetY() > offsetY ? 0 : 1;

                    searchSection.SetY(offsetY);

                    offsetY = wageListView.PaddingTop - System.Math.Abs(previousY - top);
                    if (offsetY < 0)
                        offsetY = 0;

                    wageListView.SetPadding(0, (int)offsetY, 0, 0);
                }
                else
                {
                    System.Console.WriteLine("Scroll <");
                    // Content moved down or stayed put. The section moves back toward Y 0, and the
                    // padding grows by the same distance, capped at originalHeight.
                    var offsetY = searchSection.GetY() + System.Math.Abs(previousY - top);
                    if (offsetY > 0)
                        offsetY = 0;

                    lastOrientation = searchSection.GetY() > offsetY ? 0 : 1;

                    searchSection.SetY(offsetY);



                    offsetY = wageListView.PaddingTop + System.Math.Abs(previousY - top);
                    if (offsetY > originalHeight)
                        offsetY = originalHeight;

                    wageListView.SetPadding(0, (int)offsetY, 0, 0);
                }
                previousY = top;
            }

            previousVisibleItem = e.FirstVisibleItem;
        }

        /// <summary>
        /// true animates the section to Y 0, where it is fully shown; false moves it to
        /// -originalHeight. The list padding is not animated.
        /// </summary>
        protected void SearchSectionVisibility(bool hide)
        {
            var animator = new global::Android.Animation.ValueAnimator();
            animator.SetDuration(240);

            if (hide)
            {
                animator.SetFloatValues(searchSection.GetY(), 0);
            }
            else
            {
                animator.SetFloatValues(searchSection.GetY(), -originalHeight);
            }

            animator.Update += (sender, e) =>
            {
                searchSection.SetY((float)e.Animation.AnimatedValue);
            };

            animator.Start();
        }

        protected void SearchEditText_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            var adapter = wageListView.Adapter as WageAdapter;
            if (adapter != null)
            {
                // The filter is set before FilteredWages is read, so the adapter receives the
                // newly filtered list.
                ViewModel.WagesSearchFilter = this.searchEditText.Text;
                adapter.UpdateAll(ViewModel.FilteredWages);
            }
        }

        protected async void WageSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // The list is refilled and the spinner stopped whatever the status; a failure is
            // reported afterwards.
            var result = await ViewModel.RefreshWagesAsync();
            ((WageAdapter)wageListView.Adapter).UpdateAll(ViewModel.FilteredWages);
            wageSwipeRefreshLayout.Refreshing = false;

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }
        }

        protected void WageListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(content.WindowToken);

            if (wageListView.Adapter is WageAdapter)
            {
                // The tapped position indexes the filtered list the adapter shows, the same list
                // Initialize reads CurrentWageIndex from.
                ViewModel.CurrentWageIndex = e.Position;
            }

            this.Dismiss();
        }

        #endregion
    }
}
