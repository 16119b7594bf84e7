/*
 * Lists production registrations from the GoodsViewModel singleton's Productions list and keeps
 * the adapter refilled from it. The adapter reports row clicks and delete requests through
 * callbacks that carry the row index: a click loads the item and opens the registration page, and
 * a delete asks for confirmation before calling the server. Swipe-refresh and load-more call
 * GetProductionsAsync with true and false respectively and copy ProductionsOverwiewBottomReached
 * to the list. A statistics button, hidden when offline, resets the statistics filter and opens
 * the statistics page.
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

namespace MidaTo.Android.Pages
{
    public class ProductsOverviewPage : BasePage
    {
        private SwipeRefreshLayout swipeRefreshLayout;
        private MidaToListView listView;
        private FrameLayout statisticButton;

        private ProductionOverviewAdapter adapter;

        public GoodsViewModel ViewModel
        {
            get
           {
                return GoodsViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ProductionFragment, null);

            this.listView = view.FindViewById<MidaToListView>(Resource.Id.listView);
            // Turning off motion event splitting keeps the list from sending one multi-touch
            // gesture to two rows at once, such as two rows sliding together.
            this.listView.MotionEventSplittingEnabled = false;

            this.statisticButton = view.FindViewById<FrameLayout>(Resource.Id.statisticButton);

            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);

            this.Initialize();

            return view;
        }

        private void Initialize()
        {
            this.adapter = new ProductionOverviewAdapter(this.Activity, ViewModel.Productions);

            // IsOffline is read only here, so the button's visibility is fixed for the life of
            // this view.
            this.statisticButton.GoneIfTrue(ViewModelBase.IsOffline);

            this.listView.Adapter = this.adapter;
        }

        protected override void AssignEvents()
        {
            this.adapter.ItemClickCallback += this.Adapter_ItemClickCallback;
            this.adapter.DeletedCallback += this.Adapter_DeletedCallback;
            this.listView.LoadMore += this.ListView_LoadMore;
            this.statisticButton.Click += this.StatisticButton_Click;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.adapter.ItemClickCallback -= this.Adapter_ItemClickCallback;
            this.adapter.DeletedCallback -= this.Adapter_DeletedCallback;
            this.listView.LoadMore -= this.ListView_LoadMore;
            this.statisticButton.Click -= this.StatisticButton_Click;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// e is an index into Productions; a non-OK result ends the progress message and alerts,
        /// and the page stays where it is.
        /// </summary>
        private async void Adapter_ItemClickCallback(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await this.ViewModel.SetCurrentItemAsync(this.ViewModel.Productions[e], -1, null);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                ProgressManager.End();
                // The registration page's static ScrollPosition is reset before navigating, so it
                // opens at the top.
                ProductionRegistrationPage.ScrollPosition = 0;
                NavigationManager.Forward(typeof(ProductionRegistrationPage));
            }
        }

        /// <summary>
        /// sender must be the row's MidaToOverviewProductionView, because both dialog callbacks
        /// cast it. Productions[e] is read only when the user confirms, and the row is removed from
        /// the adapter only after an OK delete.
        /// </summary>
        private void Adapter_DeletedCallback(object sender, int e)
        {
            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("DeleteRegistration"), LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () => {
                ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"));
                var result = await this.ViewModel.DeleteProductionByIdAsync(this.ViewModel.Productions[e].Id);

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                else
                {
                    ProgressManager.End();
                    this.adapter.Remove((MidaToOverviewProductionView)sender);
                }

                return;
            }, () => {
                ((MidaToOverviewProductionView)sender).SlideState = SlideStates.Right;
                return;
            });
        }

        /// <summary>
        /// Handlers are detached and the list disabled during the reload; the adapter and
        /// BottomReached are updated even on failure, and the alert comes only after the handlers
        /// are attached again.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.listView.Enabled = false;

            var result = await this.ViewModel.GetProductionsAsync(true, 0, 0);
            this.listView.BottomReached = this.ViewModel.ProductionsOverwiewBottomReached;
            this.adapter.UpdateAll(this.ViewModel.Productions);

            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        private void StatisticButton_Click(object sender, EventArgs e)
        {
            // The statistics filter is reset before navigating, so the statistics page starts from
            // that reset state.
            this.ViewModel.ResetStatisticsFilter();
            NavigationManager.Forward(typeof(ProductionStatisticsPage));
        }

        /// <summary>
        /// A non-OK result leaves BottomReached and the rows unchanged; IsLoadMore is cleared after
        /// either outcome so the list can ask for more again.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await this.ViewModel.GetProductionsAsync(false, 0, 0);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                this.listView.BottomReached = this.ViewModel.ProductionsOverwiewBottomReached;
                this.adapter.UpdateAll(this.ViewModel.Productions);
            }

            this.listView.IsLoadMore = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Prevents the window from resizing under the keyboard while this page is shown;
            // OnPause restores AdjustResize.
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
