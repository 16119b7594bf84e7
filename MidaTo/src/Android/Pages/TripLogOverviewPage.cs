/*
 * Shows the trip logs held in Triplogs on the TriplogViewModel singleton through
 * TripLogOverviewListAdapter. They sit in a MidaToListView that raises LoadMore to fetch further
 * pages and stops once BottomReached is set from the view model. Opening an entry and creating one
 * both prepare the view model's current item first, then erase RegistrationNewTripLogPage and
 * navigate to it. Deleting asks for confirmation, deletes on the server and only then removes the
 * row. Every adapter position is an index into Triplogs, so the adapter's rows must stay in the
 * same order as that list; refresh and load-more keep them matched by passing the whole list to
 * UpdateAll.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using static global::Android.Views.GestureDetector;

using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Android.Adapters;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
    /// <summary>
    /// Paged list of trip logs with open, delete, create and pull-to-refresh.
    /// </summary>
    public class TripLogOverviewPage : BasePage
    {

        /// <summary>
        /// A shared singleton, so Triplogs and the current item outlive this page.
        /// </summary>
        public TriplogViewModel ViewModel => TriplogViewModel.Instance;

        #region Controls

        private SwipeRefreshLayout swipeRefreshLayout;
        private MidaToListView listView;
        private FrameLayout registerNewTripLogButton;
        #endregion


        #region Adapters

        private TripLogOverviewListAdapter adapter;

        #endregion

        #region Initialize Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.TripLogOverview, null);
            listView = rootView.FindViewById<MidaToListView>(Resource.Id.generalListView);
            registerNewTripLogButton = rootView.FindViewById<FrameLayout>(Resource.Id.registerNewTripLogButton);
            swipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);

            Initialize();

            return rootView;
        }

        private void Initialize()
        {
            // The cast means the page must be hosted by a MidaToActivityBase.
            adapter = new TripLogOverviewListAdapter((MidaToActivityBase)Activity, ViewModel.Triplogs);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            adapter.ItemClickCallback += Adapter_ItemClickCallback;
            adapter.DeletedCallback += Adapter_DeletedCallback;
            // LoadMore is raised by the list view, and ListView_LoadMore clears IsLoadMore when it
            // finishes.
            listView.LoadMore += ListView_LoadMore;
            registerNewTripLogButton.Click += RegisterNewTripLogButton_Click;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
        }


        protected override void UnassignEvents()
        {
            adapter.ItemClickCallback -= Adapter_ItemClickCallback;
            adapter.DeletedCallback -= Adapter_DeletedCallback;
            listView.LoadMore -= ListView_LoadMore;
            registerNewTripLogButton.Click -= RegisterNewTripLogButton_Click;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
        }

        private async void Adapter_ItemClickCallback(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // The index is into Triplogs, so it must match the adapter's order.
            MidaTo.Shared.Models.Results.BaseResult listResults = await ViewModel.SetCurrentItemAsync(ViewModel.Triplogs[e]);

            if (listResults.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // Progress is ended on both paths before anything else is shown, so no overlay
                // stays above the alert.
                ProgressManager.End();
                AlertManager.Show(listResults.Title, listResults.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();

            // Resets the registration page's saved state before opening it for a different entry.
            RegistrationNewTripLogPage.Erase();
            NavigationManager.Forward(typeof(RegistrationNewTripLogPage));
        }

        private void Adapter_DeletedCallback(object sender, int e)
        {
            // The sender is the swiped row view. The confirm lambda deletes the entry and removes
            // that row; the cancel lambda deletes nothing and only sets the row's slide state to
            // Right.
            AlertManager.Show(
                LocalizationManager.Translate("AlertInformation"),
                LocalizationManager.Translate("DeleteRegistration"),
                LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"),
              async () =>
              {
                  // Runs only when the user confirms, and the progress message stays until the
                  // delete returns.
                  ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"), false);

                  // Triplogs[e] is read after the dialog, so the index must still point at the
                  // same entry if the list changed meanwhile.
                  var result = await ViewModel.DeleteTriplogItemAsync(ViewModel.Triplogs[e].Id);

                  if (result.StatusCode != System.Net.HttpStatusCode.OK)
                  {
                      ProgressManager.End();
                      AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                      return;
                  }

                  ProgressManager.End();

                  // The row is removed only after the server confirms the delete.
                  adapter.Remove((MidaToOverviewTripLogView)sender);
              },
              () =>
              {
                  ((MidaToOverviewTripLogView)sender).SlideState = SlideStates.Right;
              });
        }

        /// <summary>
        /// The list is disabled and handlers detached so no tap indexes Triplogs while it is
        /// replaced; the adapter is updated even on failure.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            UnassignEvents();
            listView.Enabled = false;
            // Called with true, where load-more passes false; the two zeros are passed as they
            // stand.
            var result = await ViewModel.GetTriplogItemsAsync(true, 0, 0);
            // BottomReached is set again from the view model on every refresh, so a list that had
            // reached its end can page again if the view model says so.
            listView.BottomReached = ViewModel.TriplogsOverwiewBottomReached;
            adapter.UpdateAll(ViewModel.Triplogs);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        private async void RegisterNewTripLogButton_Click(object sender, System.EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // Creates the entry first, so the registration page opens with a current item.
            MidaTo.Shared.Models.Results.BaseResult overviewResult = await ViewModel.CreateNewAsync();

            // On failure no entry is opened and the page stays as it was.
            if (overviewResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(overviewResult.Title, overviewResult.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();

            RegistrationNewTripLogPage.Erase();
            NavigationManager.Forward(typeof(RegistrationNewTripLogPage));
        }

        protected async void ListView_LoadMore(object sender, System.EventArgs e)
        {
            // A failure leaves BottomReached and the adapter as they were.
            MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.GetTriplogItemsAsync(false, 0, 0);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                listView.BottomReached = ViewModel.TriplogsOverwiewBottomReached;
                adapter.UpdateAll(ViewModel.Triplogs);
            }
            // Cleared on success and failure alike, after any update.
            listView.IsLoadMore = false;
        }
        #endregion

        public override void OnResume()
        {
            base.OnResume();
            // While this page is visible the keyboard does not resize the window. OnPause sets
            // AdjustResize back for the pages that follow.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
