/*
 * Shows the list of companies held by the shared MainViewModel and switches the active company
 * when one is tapped and confirmed. OnCreateView inflates the layout and binds the list once, and
 * the handlers attached in AssignEvents then drive scrolling, tapping and pull-to-refresh. A
 * confirmed tap stores the tapped position in CurrentCompanyIndex, awaits ChangeCompanyAsync, then
 * re-registers push notifications, refreshes the main page's user and leaves this page. Refresh
 * does not fetch anything; it re-reads the view model's current Companies list.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Results;
using MidaTo.Android.Adapters;
using static global::Android.Widget.AbsListView;
using AndroidX.SwipeRefreshLayout.Widget;

namespace MidaTo.Android
{
    public class ChangeCompanyPage : BasePage
    {
        protected SwipeRefreshLayout companiesSwipeRefreshLayout;
        protected ListView companiesListView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ChangeCompanyPage, null);

            companiesListView = view.FindViewById<ListView>(Resource.Id.companiesListView);
            companiesSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.companiesSwipeRefreshLayout);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            // An adapter is created only when there is at least one company, so after an empty or
            // null list the ListView has no adapter; the refresh handler covers this by calling
            // Initialize again.
            var companies = ViewModel.Companies;
            if (companies != null && companies.Count > 0)
            {
                companiesListView.Adapter = new CompaniesAdapter(Activity, companies);
            }

            // The scroll bar starts hidden and is shown only while the list is moving, as handled
            // in CompaniesListView_ScrollStateChanged.
            companiesListView.VerticalScrollBarEnabled = false;
        }

        private MainViewModel ViewModel => MainViewModel.Instance;

        protected void CompaniesListView_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState != ScrollState.Idle)
            {
                companiesListView.VerticalScrollBarEnabled = true;
            }
            else
            {
                companiesListView.VerticalScrollBarEnabled = false;
            }
        }

        protected void CompanyListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes ViewModel.Companies directly, which holds because the adapter was
            // built from that same list.
            var item = ViewModel.Companies[e.Position];

            // The localized template is formatted with the tapped item's Name as {0} and its
            // CompanyName as {1}.
            var message = $"{string.Format(LocalizationManager.Translate("AreYouSureCompanyChange"), item.Name, item.CompanyName)}";

            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), message,
                LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("CompanyChanging"));

                // ChangeCompanyAsync takes no argument, so the chosen company reaches it only
                // through this index, and the index must be set before the call.
                this.ViewModel.CurrentCompanyIndex = e.Position;

                var result = await this.ViewModel.ChangeCompanyAsync();

                // Any status other than OK ends the progress display and shows the result's title
                // and error; the index stays at the new position and the page stays open.
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();

                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);

                    return;
                }

                // Push registration runs only after a successful change, before the progress
                // display ends.
                PushNotificationService.Instance.RegisterHandle();

                ProgressManager.End();

                // Only when the current activity is MainPage is it told to refresh its user;
                // otherwise this step is skipped.
                if (BaseManager.CurrentActivity is MainPage page)
                {
                    page.ChangeUser();
                }

                // Goes back one page and then clears the back stack, so the user cannot navigate
                // back into this page.
                NavigationManager.Backward(false);
                NavigationManager.EraseBackStack();

            }, null, false);
        }

        protected async void NewsSwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // When an adapter exists it is refilled with the current Companies; otherwise
            // Initialize tries to create one, which still leaves none if the list is empty.
            if (companiesListView.Adapter is CompaniesAdapter adapter)
            {
                adapter.UpdateAll(ViewModel.Companies);
            }
            else
            {
                Initialize();
            }
            // The spinner is stopped right away, because this handler finishes without waiting on
            // any network call.
            companiesSwipeRefreshLayout.Refreshing = false;
        }

        protected override void AssignEvents()
        {
            this.companiesListView.ItemClick += CompanyListView_ItemClick;
            this.companiesListView.ScrollStateChanged += CompaniesListView_ScrollStateChanged;
            this.companiesSwipeRefreshLayout.Refresh += NewsSwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.companiesListView.ItemClick -= CompanyListView_ItemClick;
            this.companiesListView.ScrollStateChanged -= CompaniesListView_ScrollStateChanged;
            this.companiesSwipeRefreshLayout.Refresh -= NewsSwipeRefreshLayout_Refresh;
        }
    }
}
