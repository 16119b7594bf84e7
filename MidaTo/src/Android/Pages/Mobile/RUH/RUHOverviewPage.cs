/*
 * Lists the user's deviation reports from the shared RUHViewModel and sends each action to another
 * RUH page. The adapter wraps RUHOverviewItems and is refreshed with UpdateAll after each load.
 * The plus button asks for a report type, creates a new report and opens RUHEditPage with
 * AddReportCallback as its parameter. Tapping a row loads that report into the view model and
 * opens the edit page, while tapping its messages does the same but opens RUHCommentsPage with the
 * edit page placed behind it. Load-more and swipe-to-refresh fetch reports with false and true
 * respectively, and the filter button opens RUHFilterPage.
 */
#region Using Directives

using global::Android.OS;
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.RUH;
using MidaTo.Android.Pages.Mobile.RUH;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

#endregion

namespace MidaTo.Android.Pages.Mobile.RUH
{
    public class RUHOverviewPage : BasePage
    {
        private MidaToListView listView;
        private MidaToTextView headerTextView;
        private FrameLayout plusLayout;
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;

        /// <summary>
        /// Built over ViewModel.RUHOverviewItems, whose indexes double as the row positions used by
        /// the click handlers.
        /// </summary>
        private RUHOverviewAdapter adapter;

        private RelativeLayout ruhFilterBtn;
        private MidaToTextView txtButtonRuhFilter;

        private RUHViewModel ViewModel
        {
            get { return RUHViewModel.Instance; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            view = inflater.Inflate(Resource.Layout.FragmentOverviewRUH, null);

            listView = view.FindViewById<MidaToListView>(Resource.Id.listView);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerTextView);
            plusLayout = view.FindViewById<FrameLayout>(Resource.Id.plusLayout);
            swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
          
            ruhFilterBtn = view.FindViewById<RelativeLayout>(Resource.Id.ruhFilterBtn);
            txtButtonRuhFilter = view.FindViewById<MidaToTextView>(Resource.Id.txt_ButtonRuhFilter);

            Initialize();

            return view;
        }

        private void Initialize()
        {
            // The adapter is created here, before AssignEvents subscribes to it; AssignEvents
            // still skips it when it is null.
            adapter = new RUHOverviewAdapter(Activity, ViewModel.RUHOverviewItems);

            headerTextView.Text = LocalizationManager.Translate("MyDeviationRegistrations");

            listView.Adapter = adapter;

            InitializeFilterBtn();
        }

        private void InitializeFilterBtn()
        {
            ruhFilterBtn.Clickable = true;

            string txtButtonRuhFilter = LocalizationManager.Translate("ChangeSelection");
            this.txtButtonRuhFilter.Text = txtButtonRuhFilter;
        }

        private void PlusLayoutOnClick(object sender, EventArgs e)
        {
            // The first popup button starts an RUE report and the second a quality deviation
            // report.
            TwoButtonsPopup popup = new TwoButtonsPopup(Activity, LocalizationManager.Translate("RUE"), LocalizationManager.Translate("QualityDeviation"),
                 async () =>
                 {
                     await RUHReport(Shared.Models.RUH.ReportType.RUE);
                 },
                 async () =>
                 {
                     await RUHReport(Shared.Models.RUH.ReportType.QD);
                 }
            );

            popup.SetIconVisibility(ViewStates.Gone);
            popup.SetHeaderTextWithHtml(LocalizationManager.Translate("DeviationType"));
            popup.SetHeaderVisibility(ViewStates.Visible);
            popup.SetTitleTextWithHtml(LocalizationManager.Translate("DeviationTypeDialogMessage"));
            popup.Show(true);
        }

        /// <summary>
        /// Creates a new report of the chosen type, RUE by default. On a non-OK status it ends the
        /// progress message and shows the error. On OK it opens the edit page with
        /// AddReportCallback, which RUHEditPage reads from its Parameter and runs after saving a
        /// new report.
        /// </summary>
        private async System.Threading.Tasks.Task RUHReport(Shared.Models.RUH.ReportType reportType = Shared.Models.RUH.ReportType.RUE)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var result = await ViewModel.CreateNewAsync(reportType);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.ShowFromNavigation(result);

                return;
            }

            Action callback = AddReportCallback;
            NavigationManager.Forward(typeof(RUHEditPage), false, callback);
        }

        /// <summary>
        /// Reloads the list with argument true after a new report is saved, showing a progress
        /// message with empty text while it waits.
        /// </summary>
        private async void AddReportCallback()
        {
            ProgressManager.Message(string.Empty);
            await ViewModel.GetRUHReportsAsync(true);
            ProgressManager.End();
        }

        /// <summary>
        /// The row position indexes RUHOverviewItems directly, so the adapter's row order has to
        /// match that list. The edit page opens only when SetCurrentItemAsync returns OK.
        /// </summary>
        private async void ListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            Shared.Models.RUH.RUHReport item = ViewModel.RUHOverviewItems[e.Position];
            var result = await ViewModel.SetCurrentItemAsync(item);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();
            NavigationManager.Forward(typeof(RUHEditPage));
        }

        /// <summary>
        /// The int argument is the row index. The edit page is added to the back stack before the
        /// comments page opens, so it sits behind the comments page in navigation.
        /// </summary>
        private async void Adapter_ItemMessagesClicked(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            Shared.Models.RUH.RUHReport item = ViewModel.RUHOverviewItems[e];
            var result = await ViewModel.SetCurrentItemAsync(item);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();

            NavigationManager.AddToBackStack(typeof(RUHEditPage));
            NavigationManager.Forward(typeof(RUHCommentsPage));
        }

        /// <summary>
        /// Fetches with false, unlike the refresh paths that pass true. On success the list's
        /// BottomReached flag and its rows are updated. IsLoadMore is reset on both paths.
        /// </summary>
        private async void ListView_LoadMore(object sender, EventArgs e)
        {
            var result = await ViewModel.GetRUHReportsAsync(false);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                listView.BottomReached = ViewModel.RUHOverwiewBottomReached;

                adapter.UpdateAll(ViewModel.RUHOverviewItems);
            }
            listView.IsLoadMore = false;
        }

        /// <summary>
        /// Unhooks all events and disables the list during the fetch, so taps and load-more cannot
        /// start work on a list that is being replaced. The adapter and BottomReached are updated
        /// even on failure, and events are restored before any error alert.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            UnassignEvents();
            listView.Enabled = false;

            var result = await ViewModel.GetRUHReportsAsync(true);

            adapter.UpdateAll(ViewModel.RUHOverviewItems);
            listView.BottomReached = ViewModel.RUHOverwiewBottomReached;

            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;

            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        private void RuhFilterBtn_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(RUHFilterPage));
        }

        #region Base Implementation

        /// <summary>
        /// Skips the adapter subscription when Initialize has not created an adapter.
        /// UnassignEvents mirrors every subscription made here.
        /// </summary>
        protected override void AssignEvents()
        {
            plusLayout.Click += PlusLayoutOnClick;
            listView.ItemClick += ListViewItemClick;
            listView.LoadMore += ListView_LoadMore;
            if (adapter != null)
            {
                adapter.ItemMessagesClicked += Adapter_ItemMessagesClicked;
            }
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

            ruhFilterBtn.Click += RuhFilterBtn_Click;
        }

        protected override void UnassignEvents()
        {
            plusLayout.Click -= PlusLayoutOnClick;
            listView.ItemClick -= ListViewItemClick;
            listView.LoadMore -= ListView_LoadMore;
            if (adapter != null)
            {
                adapter.ItemMessagesClicked -= Adapter_ItemMessagesClicked;
            }
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;

            ruhFilterBtn.Click -= RuhFilterBtn_Click;
        }

        #endregion
    }
}
