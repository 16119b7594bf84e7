/*
 * Shows the user's companies in a list inside the base popup and switches the current company when
 * the user confirms a choice. Initialize fills the content area and wires the list and
 * pull-to-refresh. The actual change runs only after the popup has been dismissed: it stores the
 * chosen index, calls the view model's change request, and on success re-registers push
 * notifications, refreshes the main page, and either reloads the tablet dashboard in place or
 * returns to the root page. A failed request hides the progress indicator and shows the server's
 * error.
 */
using System;
using global::Android.Views;
using global::Android.Widget;

using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using global::Android.Icu.Text;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Services;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Android
{
    public class ChangeCompanyPopup : BasePopup
    {
        #region members

        #region Private

        private SwipeRefreshLayout companiesSwipeRefreshLayout;
        private ListView companiesListView;

        #endregion

        #endregion

        #region properties

        #region Private

        private MainViewModel ViewModel { get { return MainViewModel.Instance; } }

        #endregion

        public override int WidthInPercentsPortrait { get { return 76; } }
        public override int HeightInPercentsPortrait { get { return 78; } }
        public override int WidthInPercentsLandscape { get { return 67; } }
        public override int HeightInPercentsLandscape { get { return 71; } }
        /// <summary>
        /// One 72 dp row for the header plus one per company; with 3 companies this is 288 dp,
        /// converted to pixels, and the base class caps it at the available height.
        /// </summary>
        public override int OptimalHeight { get { return ValueConverterManager.DpToPx(72) + ValueConverterManager.DpToPx(72) * ViewModel.Companies.Count; } }


        #endregion

        #region .ctor

        public ChangeCompanyPopup(global::Android.Content.Context context)
            : base(context)
        {
        }

        #endregion

        #region methods

        #region Protected

        /// <summary>
        /// Called from the base constructor, so inflater, context and content are already set while
        /// this class's own constructor body has not run yet.
        /// </summary>
        protected override void Initialize()
        {
            var view = inflater.Inflate(Resource.Layout.CompaniesPopup, null);

            companiesListView = view.FindViewById<ListView>(Resource.Id.CompaniesListView);
            companiesListView.SetFooterDividersEnabled(false);
            companiesSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.CompaniesSwipeRefreshLayout);
            content.AddView(view);

            var companies = ViewModel.Companies;

            // With no companies the list gets no adapter, and the refresh handler then only stops
            // the spinner.
            if (companies != null && companies.Count > 0)
            {
                companiesListView.Adapter = new CompaniesAdapter(context, companies);
            }

            companiesListView.VerticalScrollBarEnabled = false;
            companiesListView.ItemClick += CompanyListView_ItemClick;
            companiesSwipeRefreshLayout.Refresh += NewsSwipeRefreshLayout_Refresh;
            Title = LocalizationManager.Translate("ChangeCompany") + ":";
        }

        protected void CompanyListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var companies = ViewModel.Companies;

            // The click position indexes straight into the view model's list, the same collection
            // the adapter was built from.
            var selectedCompany = companies[e.Position];

            string confirmText = string.Format(LocalizationManager.Translate("AreYouSureCompanyChange"), selectedCompany.Name, selectedCompany.CompanyName);
            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), confirmText, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), () =>
            {
                // The handler is attached before Dismiss is called, so the slow change work starts
                // only once the popup has closed.
                DismissEvent += async (o, args) =>
                 {
                     ProgressManager.Message(LocalizationManager.Translate("CompanyChanging"), false);
                     ViewModel.CurrentCompanyIndex = e.Position;

                     var result = await ViewModel.ChangeCompanyAsync();
                     // On failure the progress indicator is hidden before the error alert, and
                     // none of the later refresh steps run.
                     if (result.StatusCode != System.Net.HttpStatusCode.OK)
                     {
                         ProgressManager.End();
                         AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                         return;
                     }

                     PushNotificationService.Instance.RegisterHandle();

                     MainPage mainPage = BaseManager.CurrentActivity as MainPage;
                     if (mainPage != null)
                     {
                         mainPage.ChangeUser();
                     }
                     // Reset before the dashboard is reloaded so it does not treat the new
                     // company's data as already loaded.
                     TabletDashboardPage.IsNotFirstTime = false;

                     TabletDashboardPage tabletDashboard = NavigationManager.CurrentPage as TabletDashboardPage;
                     if (tabletDashboard != null)
                     {
                         // Top bar data and widgets are awaited in this order before
                         // FastInitialize rebuilds the page; off the tablet dashboard, navigation
                         // goes back and the back stack is cleared instead.
                         await tabletDashboard.PullDataForTopBarWidget();
                         await DashboardViewModel.Instance.GetWidgetsAsync();
                         tabletDashboard.FastInitialize();
                     }
                     else
                     {
                         NavigationManager.Backward(false);
                         NavigationManager.EraseBackStack();
                     }

                     ProgressManager.End();
                 };
                Dismiss();
            });
        }

        #endregion

        #region Private

        /// <summary>
        /// Makes no request: it hands the view model's current list to the adapter and stops the
        /// refresh spinner at once.
        /// </summary>
        protected async void NewsSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            if (companiesListView != null && companiesListView.Adapter != null)
            {
                ((CompaniesAdapter)companiesListView.Adapter).UpdateAll(ViewModel.Companies);
            }

            companiesSwipeRefreshLayout.Refreshing = false;
        }

        #endregion

        #endregion
    }
}
