/*
 * Lists transport registrations from the shared GoodsViewModel singleton in a paging list with
 * pull-to-refresh, swipe-to-delete rows and a statistics button. It reuses the GoodsOverviewPage
 * layout with a TransportationOverviewAdapter bound to ViewModel.Transportations. Handlers are
 * attached and detached in pairs by the BasePage overrides AssignEvents and UnassignEvents. Each
 * handler awaits a view-model call, shows a non-OK status through AlertManager, and on success
 * pushes the view model's list and paging flag into the adapter and list view, or navigates
 * onward.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class TransportationOverviewPage : BasePage
    {
        SwipeRefreshLayout swipeRefreshLayout;
        MidaToListView listView;
        FrameLayout statisticButton;
        TransportationOverviewAdapter adapter;

        /// <summary>
        /// Returns GoodsViewModel.Instance on every access, so the Transportations list and
        /// StatisticsFilter are the same objects TransportationStatisticsPage uses.
        /// </summary>
        public GoodsViewModel ViewModel { get { return GoodsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.GoodsOverviewPage, null);
            listView = view.FindViewById<MidaToListView>(Resource.Id.ListView);
            statisticButton = view.FindViewById<FrameLayout>(Resource.Id.StatisticsButton);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayout);
            Initialize();
            return view;
        }


        void Initialize()
        {

            // Bound once per view. After this, the adapter changes only through UpdateAll and
            // Remove below.
            adapter = new TransportationOverviewAdapter(Activity, ViewModel.Transportations);
            // The statistics button's visibility is tied to ViewModelBase.IsOffline, which is read
            // only when the view is created.
            statisticButton.GoneIfTrue(ViewModelBase.IsOffline);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            // Keep this list in step with UnassignEvents. The refresh handler calls both, so an
            // unpaired += would attach a handler twice.
            adapter.ItemClickCallback += Adapter_ItemClickCallback;
            adapter.DeletedCallback += Adapter_DeletedCallback;
            listView.LoadMore += ListView_LoadMore;
            statisticButton.Click += StatisticButton_Click;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            adapter.ItemClickCallback -= Adapter_ItemClickCallback;
            adapter.DeletedCallback -= Adapter_DeletedCallback;
            listView.LoadMore -= ListView_LoadMore;
            statisticButton.Click -= StatisticButton_Click;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;

        }

        /// <summary>
        /// e is the index into ViewModel.Transportations. Navigation happens only after
        /// SetCurrentItemAsync returns OK. On any other status the progress message ends, an alert
        /// is shown, and the user stays on the list.
        /// </summary>
        private async void Adapter_ItemClickCallback(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.SetCurrentItemAsync(ViewModel.Transportations[e]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            ProgressManager.End();
            // The registration page's static scroll position is set to 0 before it is opened.
            TransportationRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(TransportationRegistrationPage));

        }

        /// <summary>
        /// Asks before deleting. On confirm, the Id comes from Transportations[e] at that time, and
        /// the sender row is removed from the adapter only after an OK status. On cancel, the row
        /// slides back by setting SlideState to Right. Both lambdas cast sender to
        /// MidaToOverviewTransportationView and throw InvalidCastException for any other type.
        /// </summary>
        private void Adapter_DeletedCallback(object sender, int e)
        {
            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("DeleteRegistration"), LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"));
                TransportationsResult result = await ViewModel.DeleteTransportationByIdAsync(ViewModel.Transportations[e].Id);

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    return;
                }
                ProgressManager.End();
                adapter.Remove((MidaToOverviewTransportationView)sender);

            }, () => { ((MidaToOverviewTransportationView)sender).SlideState = SlideStates.Right; }, false);
        }


        /// <summary>
        /// The whole reload runs with events detached and the list disabled, so no tap, delete,
        /// load-more or second pull can start another request while GetTransportationsAsync(true)
        /// is pending.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            UnassignEvents();
            listView.Enabled = false;
            BaseResult result = await ViewModel.GetTransportationsAsync(true);
            // BottomReached and the adapter are updated, the spinner is stopped, and events are
            // reattached regardless of status, before any error alert is shown.
            listView.BottomReached = ViewModel.TransportationOverwiewBottomReached;
            adapter.UpdateAll(ViewModel.Transportations);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }

        }

        private void StatisticButton_Click(object sender, EventArgs e)
        {
            // Resetting the shared filter here gives TransportationStatisticsPage a fresh filter,
            // on which it sets GoodsType when resuming.
            ViewModel.ResetStatisticsFilter();

            NavigationManager.Forward(typeof(TransportationStatisticsPage));
        }

        /// <summary>
        /// Fetches the next items using the default argument, unlike the refresh handler, which
        /// passes true. A failure leaves BottomReached and the adapter untouched.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await ViewModel.GetTransportationsAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                listView.BottomReached = ViewModel.TransportationOverwiewBottomReached;
                adapter.UpdateAll(ViewModel.Transportations);
            }
            // Reset after both outcomes so that a failed request does not leave the list marked as
            // loading.
            listView.IsLoadMore = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The window does not resize for the keyboard on this page, and OnPause switches back
            // to AdjustResize.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }



    }
}
