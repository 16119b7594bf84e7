/*
 * Lists consumption registrations from the shared GoodsViewModel singleton in a paging list with
 * pull-to-refresh, swipe-to-delete rows and a statistics button. OnCreateView finds the views, and
 * Initialize binds an adapter to ViewModel.Consumptions. AssignEvents and UnassignEvents override
 * BasePage and attach and detach every handler as matching pairs. Each handler awaits a view-model
 * call and reports a non-OK status through AlertManager. On success it copies the view model's
 * list and paging flag back into the adapter and list view, or navigates onward.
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
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.ViewModels;


namespace MidaTo.Android.Pages
{
    public class ConsumptionOverviewPage : BasePage
    {

        SwipeRefreshLayout swipeRefreshLayout;
        MidaToListView listView;
        FrameLayout statisticButton;
        ConsumptionOverviewAdapter adapter;

        /// <summary>
        /// Every access returns the same GoodsViewModel.Instance, so this page and
        /// ConsumptionStatisticsPage read and write one shared Consumptions list and
        /// StatisticsFilter.
        /// </summary>
        public GoodsViewModel ViewModel { get { return GoodsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.GoodsOverviewPage, null);
            listView = view.FindViewById<MidaToListView>(Resource.Id.ListView);
            // With splitting off, a multi-touch gesture is not dispatched to two rows at once, so
            // two rows cannot be tapped or swiped at the same time.
            listView.MotionEventSplittingEnabled = false;
            statisticButton = view.FindViewById<FrameLayout>(Resource.Id.StatisticsButton);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayout);
            Initialize();
            return view;
        }


        void Initialize()
        {

            // The adapter receives the view model's list when it is created. In this page, later
            // changes reach it only through the UpdateAll and Remove calls in the handlers below.
            adapter = new ConsumptionOverviewAdapter(Activity, ViewModel.Consumptions);
            // The offline flag is read once, when the view is built, to decide whether the
            // statistics button is shown.
            statisticButton.GoneIfTrue(ViewModelBase.IsOffline);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            // Every += here has a matching -= in UnassignEvents. The refresh handler calls both
            // methods, so a handler added on only one side would end up attached twice after a
            // refresh.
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
        /// e is the row index into ViewModel.Consumptions. The item is first made the view model's
        /// current item, and the page navigates only on an OK status. Otherwise the progress
        /// message is closed, the error is shown, and the user stays on the list.
        /// </summary>
        private async void Adapter_ItemClickCallback(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.SetCurrentItemAsync(ViewModel.Consumptions[e], -1, null, false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            ProgressManager.End();
            // The registration page's static Erase is called before navigating to it. Both steps
            // happen only after the current item was set successfully.
            ConsumptionRegistrationPage.Erase();
            NavigationManager.Forward(typeof(ConsumptionRegistrationPage));
        }

       
        /// <summary>
        /// Deletion needs confirmation. On confirm, the Id is read from Consumptions[e] at that
        /// moment, and the row view passed as sender is removed from the adapter only on an OK
        /// status. On cancel, the row's SlideState is set back to Right. sender must be a
        /// MidaToOverviewConsumptionView, or the casts throw InvalidCastException.
        /// </summary>
        private void Adapter_DeletedCallback(object sender, int e)
        {
            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("DeleteRegistration"), LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"));
                ConsumptionsResult result = await ViewModel.DeleteConsumptionByIdAsync(ViewModel.Consumptions[e].Id);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    return;
                }
                ProgressManager.End();
                adapter.Remove((MidaToOverviewConsumptionView)sender);

            }, () => { ((MidaToOverviewConsumptionView)sender).SlideState = SlideStates.Right; }, false);
        }


        /// <summary>
        /// Events are detached and the list disabled for the whole reload, so taps, deletes,
        /// load-more and a second pull cannot start another request while this one is awaited. This
        /// handler passes true, while load-more calls GetConsumptionsAsync with no argument.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            Console.WriteLine("==================SwipeRefreshLayout_Refresh");
            UnassignEvents();
            listView.Enabled = false;
            BaseResult result = await ViewModel.GetConsumptionsAsync(true);
            // BottomReached, the adapter, the spinner and event reattachment are all handled
            // whatever the status, and only then is an error alert shown.
            listView.BottomReached = ViewModel.ConsumptionOverwiewBottomReached;
            adapter.UpdateAll(ViewModel.Consumptions);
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
            // The shared filter is reset before navigating. ConsumptionStatisticsPage then sets
            // its GoodsType and period text from this filter when it resumes.
            ViewModel.ResetStatisticsFilter();

            NavigationManager.Forward(typeof(ConsumptionStatisticsPage));

        }

        /// <summary>
        /// Requests the next items using the default argument. On failure, the adapter and
        /// BottomReached are left unchanged and only an alert is shown.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await ViewModel.GetConsumptionsAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                listView.BottomReached = ViewModel.ConsumptionOverwiewBottomReached;
                adapter.UpdateAll(ViewModel.Consumptions);
            }
            // Cleared on both the success and failure paths, so the list's loading flag does not
            // stay set after an error.
            listView.IsLoadMore = false;
        }


        public override void OnResume()
        {
            base.OnResume();
            // While this page is visible the window does not resize for the soft keyboard, and
            // OnPause restores AdjustResize for whatever is shown next.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }



    }
}
