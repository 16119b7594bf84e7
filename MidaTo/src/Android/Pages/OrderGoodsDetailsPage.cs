/*
 * Shows the goods lines of the current order from the shared OrdersViewModel, with the order's
 * goods sum in a footer. OnCreateView binds the views, and Initialize fills the footer and builds
 * an adapter over OrderGoodsCollection. Pull-to-refresh forces a full reload. The list's LoadMore
 * event fetches without force, and both paths copy the view model's bottom flag to the list before
 * updating the adapter. While the page is resumed, the window does not resize for the soft
 * keyboard; pausing restores resizing.
 */
using System;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.ViewModels;

using global::Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Color = global::Android.Graphics.Color;
using MidaTo.Android.Interfaces;

namespace MidaTo.Android.Pages
{
    public class OrderGoodsDetailsPage : BasePage, ISlideTransition
    {
        MidaToListView listView;
        OrderGoodsDetailsAdapter adapter;
        SwipeRefreshLayout swipeRefreshLayout;
        MidaToTextView footerValueTextView;

        public MidaTo.Shared.ViewModels.OrdersViewModel ViewModel => MidaTo.Shared.ViewModels.OrdersViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.OrderGoodsDetailsPage, null);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            footerValueTextView = view.FindViewById<MidaToTextView>(Resource.Id.footerValueText);
            listView = view.FindViewById<MidaToListView>(Resource.Id.listView);

            Initialize();

            return view;
        }

        void Initialize()
        {
            // The sum is formatted with the culture that CultureManager provides, not the device
            // culture.
            footerValueTextView.Text = ViewModel.CurrentItem.SumGoods.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
            adapter = new OrderGoodsDetailsAdapter(Activity, ViewModel.OrderGoodsCollection);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            listView.LoadMore += ListView_LoadMore;
        }

        protected override void UnassignEvents()
        {
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            listView.LoadMore -= ListView_LoadMore;
        }

        /// <summary>
        /// A forced reload detaches both handlers and disables the list for the whole call. This
        /// stops a LoadMore from starting against a collection that is being reloaded.
        /// </summary>
        async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            UnassignEvents();
            listView.Enabled = false;
            var result = await ViewModel.GetOrderGoodsAsync(force: true);
            // The list's bottom flag is copied from the view model after every load, so the list
            // and view model agree on whether more pages exist.
            listView.BottomReached = ViewModel.OrderGoodsOverwiewBottomReached;
            adapter.UpdateAll(ViewModel.OrderGoodsCollection);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            // The footer is recomputed here because a forced reload can change SumGoods. LoadMore
            // leaves the footer as it is.
            footerValueTextView.Text = ViewModel.CurrentItem.SumGoods.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
            AssignEvents();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
        }

        /// <summary>
        /// Without force, the call relies on the view model's own paging state. The list's flag and
        /// rows are updated only when the status is OK.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await ViewModel.GetOrderGoodsAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                listView.BottomReached = ViewModel.OrderGoodsOverwiewBottomReached;
                adapter.UpdateAll(ViewModel.OrderGoodsCollection);
            }
            // IsLoadMore is cleared in both branches, so a failed fetch does not leave the list
            // marked as loading.
            listView.IsLoadMore = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The soft input mode belongs to the activity window, not to this page. That is why
            // OnPause puts AdjustResize back for whatever page is shown next.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }
        
        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
