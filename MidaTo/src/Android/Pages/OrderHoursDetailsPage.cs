/*
 * Shows the hours logged on the order held by the shared OrdersViewModel singleton, with their
 * summed total in a footer. OnCreateView finds the views and fills the list and footer from data
 * the view model already holds, so nothing is fetched when the page is created. A pull-to-refresh
 * reloads the hours, pushes the new collection into the adapter and recomputes the footer. The
 * refresh handler is re-attached before any error alert is shown.
 */
using System;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Interfaces;

namespace MidaTo.Android.Pages
{
    /// <summary>
    /// Logged hours of the current order with a footer showing their total.
    /// </summary>
    public class OrderHoursDetailsPage : BasePage, ISlideTransition
    {
        private ListView listView;
        private OrderHoursDetailsAdapter adapter;
        private SwipeRefreshLayout swipeRefreshLayout;
        private MidaToTextView footerValueTextView;

        /// <summary>
        /// Every access returns the same shared instance, so this page reads the order and hours
        /// that other code stored there.
        /// </summary>
        public OrdersViewModel ViewModel
        {
            get
            {
                return OrdersViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.OrderHoursDetailsFragment, null);
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            this.footerValueTextView = view.FindViewById<MidaToTextView>(Resource.Id.footerValueTextView);
            this.listView = view.FindViewById<ListView>(Resource.Id.listView);

            // Initialize uses the views found above, so it must run after those lookups.
            this.Initialize();
            return view;
        }

        /// <summary>
        /// ViewModel.CurrentItem must already be set, because SumHours is read from it without a
        /// null check.
        /// </summary>
        private void Initialize()
        {
            // Total rounded to two decimals before formatting, e.g. 7.456 shows as 7.46.
            this.footerValueTextView.Text = NumbersManager.Convert(Math.Round(this.ViewModel.CurrentItem.SumHours, 2));
            this.adapter = new OrderHoursDetailsAdapter(this.Activity, this.ViewModel.OrderHoursCollection);
            this.listView.Adapter = this.adapter;
        }

        protected override void AssignEvents()
        {
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Refresh is detached so a second pull cannot start an overlapping load.
            this.UnassignEvents();
            // Disabling the list keeps it from taking input while its collection is being
            // replaced.
            this.listView.Enabled = false;
            var result = await this.ViewModel.GetOrderHoursAsync(true);
            // The adapter is updated even when the request failed, so the list mirrors whatever
            // the view model holds after the call.
            this.adapter.UpdateAll(this.ViewModel.OrderHoursCollection);

            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;
            // The footer is recomputed after the reload because the refreshed hours can change the
            // total.
            this.footerValueTextView.Text = NumbersManager.Convert(Math.Round(this.ViewModel.CurrentItem.SumHours, 2));
            this.AssignEvents();

            // The alert comes last, after the spinner stops and the list is re-enabled, so a
            // failed refresh still leaves the page usable.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }
    }
}
