/*
 * Shows the IAS overview list and routes user actions to the shared IASViewModel instance, which
 * holds the list data and paging state. OnCreateView inflates the layout and binds an adapter over
 * the view model's OverviewList. AssignEvents and UnassignEvents attach and detach the four
 * handlers. Pull-to-refresh and load-more both call GetIASOverviewAsync, then copy the view
 * model's bottom-reached flag and list into the list view and adapter. Tapping a row or the plus
 * button has the view model prepare an item, and IASEditPage opens only on an OK status.
 */
using System;

using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Adapters.IAS;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;

namespace MidaTo.Android.Pages.Mobile.IAS
{
    public class IASOverviewPage : BasePage
    {
        #region Init

        private SwipeRefreshLayout swipeRefreshLayout;
        private MidaToListView listView;
        private FrameLayout plusButton;
        private IASOverviewAdapter adapter;

        /// <summary>
        /// Every access returns IASViewModel.Instance, so the list and bottom-reached flag read on
        /// this page are the ones stored in that shared instance.
        /// </summary>
        private IASViewModel ViewModel { get { return IASViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ias_overview_page, null);

            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            listView = view.FindViewById<MidaToListView>(Resource.Id.main_list_view);   
            plusButton = view.FindViewById<FrameLayout>(Resource.Id.PlusBackground);

            Initialize();

            return view;
        }

        private void Initialize()
        {
            // The adapter starts from the view model's current list; later loads push new contents
            // through UpdateAll.
            adapter = new IASOverviewAdapter(this.Activity, this.ViewModel.OverviewList);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListViewItemClick;
            listView.LoadMore += ListView_LoadMore;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            plusButton.Click += PlusButton_Click;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListViewItemClick;
            listView.LoadMore -= ListView_LoadMore;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            plusButton.Click -= PlusButton_Click;            
        }

        private async void PlusButton_Click(object sender, EventArgs e)
        {
            var result = await this.ViewModel.CreateNewAsync();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                NavigationManager.Forward(typeof(IASEditPage));
            }
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Detaching all handlers, this one included, keeps taps, load-more and the plus button
            // from firing while the list reloads; they are attached again once the adapter is
            // updated.
            this.UnassignEvents();

            listView.Enabled = false;

            // Passing true here, where ListView_LoadMore passes false, is the only difference
            // between the two loads on this page.
            var result = await this.ViewModel.GetIASOverviewAsync(true, 0, 0);

            // Unlike load-more, the list and adapter are updated even when the call fails, and the
            // error is shown afterwards.
            listView.BottomReached = this.ViewModel.OverwiewBottomReached;
            this.adapter.UpdateAll(this.ViewModel.OverviewList);

            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;

            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        private async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await this.ViewModel.GetIASOverviewAsync(false, 0, 0);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                listView.BottomReached = this.ViewModel.OverwiewBottomReached;
                this.adapter.UpdateAll(this.ViewModel.OverviewList);
            }

            // Cleared on success and failure alike, so the list view can raise LoadMore again.
            listView.IsLoadMore = false;
        }

        private async void ListViewItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // e.Position indexes OverviewList directly, so the adapter must show the items in the
            // same order as the list.
            var item = this.ViewModel.OverviewList[e.Position];
            BaseResult result = await this.ViewModel.SetCurrentItemAsync(item);

            // The progress message is ended on both paths, before the alert or before navigation.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            else
            {
                ProgressManager.End();
                NavigationManager.Forward(typeof(IASEditPage));
            }
        }

        #endregion
    }
}
