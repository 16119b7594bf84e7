/*
 * Shows the list of available orders from the shared OrdersViewModel and lets the user open one or
 * pull to reload. OnCreateView binds the views, and Initialize builds an OrderOverviewAdapter over
 * ViewModel.AvailableOrders. Tapping a row sets that order as the view model's current item, then
 * moves forward to OrderAvailableDetailsPage. Pulling down forces a reload, which detaches the
 * handlers while it runs and then pushes the new collection into the adapter. A response other
 * than OK is shown as an alert.
 */
using System;
using global::Android.App;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using global::Android.Views.InputMethods;
using global::Android.Content;
using global::Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
    public class OrderAvailableOverviewPage : BasePage
    {
        ListView listView;
        OrderOverviewAdapter adapter;
        MidaToTextView headerTextView;

        SwipeRefreshLayout swipeRefreshLayout;

        /// <summary>
        /// Every access returns the same OrdersViewModel.Instance, so the adapter and both handlers
        /// work on one AvailableOrders collection.
        /// </summary>
        public MidaTo.Shared.ViewModels.OrdersViewModel ViewModel => MidaTo.Shared.ViewModels.OrdersViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AvailableOrdersOverviewPage, null);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.topNavText);
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);

            Initialize();

            return view;
        }

        void Initialize()
        {
            headerTextView.Text = LocalizationManager.Translate("AvailableOrders");
            // The adapter is created once, over the collection as it is now. Later data reaches it
            // only through UpdateAll in the refresh handler.
            adapter = new OrderOverviewAdapter(Activity, ViewModel.AvailableOrders);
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

        async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // e.Position indexes AvailableOrders directly, so the adapter rows must keep the same
            // order as that collection.
            var result = await ViewModel.SetCurrentItemAsync(ViewModel.AvailableOrders[e.Position]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // The progress indicator is ended only on this failure path. On success it is
                // still showing when navigation starts.
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            OrderAvailableDetailsPage.Erase();
            NavigationManager.Forward(typeof(OrderAvailableDetailsPage), false);
        }

        async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // Handlers stay detached and the list stays disabled for the whole reload, so a tap
            // cannot index into a collection that is being replaced. They are reattached before
            // any alert.
            UnassignEvents();
            listView.Enabled = false;
            var result = await ViewModel.GetAvailableOrdersAsync(force: true);
            // The adapter is updated even when the request failed, so the list always shows what
            // AvailableOrders holds after the call.
            adapter.UpdateAll(ViewModel.AvailableOrders);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
        }
    }
}
