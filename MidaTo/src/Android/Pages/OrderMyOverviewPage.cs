/*
 * Lists ViewModel.MyOrders from the shared OrdersViewModel singleton with pull-to-refresh. Tapping
 * an order makes it the current order and opens OrderMyDetailsPage. OnCreateView finds the views
 * and calls Initialize, which sets the translated header and binds an adapter to MyOrders.
 * AssignEvents and UnassignEvents attach and detach the tap and refresh handlers in pairs. Unlike
 * the goods overview pages, there is no paging or deletion.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models.Contacts;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class OrderMyOverviewPage : BasePage
    {

        private ListView listView;
        private OrderOverviewAdapter adapter;

        private MidaToTextView headerTextView;
        private SwipeRefreshLayout swipeRefreshLayout;

        public OrdersViewModel ViewModel { get { return OrdersViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.OrdersMyOverviewPage, null);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.HeaderText);
            listView = view.FindViewById<ListView>(Resource.Id.ListView);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayout);


            Initialize();

            return view;
        }

        void Initialize()
        {
            headerTextView.Text = LocalizationManager.Translate("MyOrders");
            // The adapter is built once per view and afterwards changes only through UpdateAll in
            // the refresh handler.
            adapter = new OrderOverviewAdapter(Activity, ViewModel.MyOrders);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
        }


        /// <summary>
        /// e.Position indexes ViewModel.MyOrders directly, which relies on the adapter showing that
        /// list in the same order. On a non-OK status the progress message is closed, the error is
        /// shown, and no navigation happens.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)

        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.SetCurrentItemAsync(ViewModel.MyOrders[e.Position]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            // The details page's static Erase is called before navigating to it, and only when the
            // order was set as current.
            OrderMyDetailsPage.Erase();
            NavigationManager.Forward(typeof(OrderMyDetailsPage));

        }

        /// <summary>
        /// Handlers are detached and the list disabled while GetMyOrdersAsync(true) is awaited, so
        /// neither a tap nor another pull reaches this page mid-reload.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            UnassignEvents();
            listView.Enabled = false;

            var result = await ViewModel.GetMyOrdersAsync(true);
            // The adapter is refreshed, the spinner stopped and the handlers reattached whatever
            // the status. Any error alert comes last.
            adapter.UpdateAll(ViewModel.MyOrders);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;

            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }

        }



    }
}
