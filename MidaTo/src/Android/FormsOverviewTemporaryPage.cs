/*
 * Lists the projects or machine categories that hold drafts, taken from ItemsTempForms on the
 * FormsViewModel singleton and shown through FormsCategoriesTemporaryAdapter. Pull-to-refresh
 * reloads that list from the view model and hands it to the adapter. A tap makes the tapped item
 * the current category and loads its drafts; only when both calls return OK does the page move
 * forward to FormsTemporarySubprojectOverviewPage. Each async handler detaches all handlers before
 * its first await, so no second refresh or tap can start against a list that is being replaced.
 * OnCreateView must find the views before Initialize runs, and Initialize must create the adapter
 * before AssignEvents subscribes to it.
 */
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    /// <summary>
    /// Top level of the temporarily saved (draft) forms: lists the projects or machine categories
    /// that hold drafts. A tap loads the drafts of that item and opens its overview.
    /// </summary>
    public class FormsOverviewTemporaryPage : BasePage
    {
        #region Fields
        private MidaToTextView headerSection;
        private FormsCategoriesTemporaryAdapter itemsAdapter;
        private ListView listView;
        private LinearLayout searchSection;
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        #endregion

        #region Properties
        /// <summary>
        /// Read through the singleton on every access, so the current category and the draft lists
        /// set here stay on the view model after the page is gone.
        /// </summary>
        private FormsViewModel ViewModel => FormsViewModel.Instance;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.layout_forms_overview_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.header_section);
            searchSection = view.FindViewById<LinearLayout>(Resource.Id.search_section);
            swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefresh);
            listView = view.FindViewById<ListView>(Resource.Id.listView);

            Initialize();
            return view;
        }

        #region Base

        protected void Initialize()
        {
            // The mode picks the translation key: "SelectPoject" in project mode and
            // "SelectCategory" otherwise, each passed as it stands.
            headerSection.Text = LocalizationManager.Translate(ViewModel.Mode == Shared.Models.Forms.FormsMode.ProjectMode
                ? "SelectPoject"
                : "SelectCategory");

            // The drafts are not searched, so the search box stays hidden.
            searchSection.Visibility = ViewStates.Gone;
            // The adapter starts from the view model's current list, and later changes reach it
            // only through UpdateAll.
            itemsAdapter = new FormsCategoriesTemporaryAdapter(Activity, ViewModel.ItemsTempForms);
            listView.Adapter = itemsAdapter;
        }

        #endregion

        #region Events

        protected override void AssignEvents()
        {
            this.itemsAdapter.ItemClicked += this.ItemsAdapter_ItemClicked;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.itemsAdapter.ItemClicked -= this.ItemsAdapter_ItemClicked;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            listView.Enabled = false;

            BaseResult result = await ViewModel.GetItemsWithTemporaryFormsAsync(true);

            // The spinner, the list and the handlers are restored whether or not the load
            // succeeded. Only the adapter update waits for OK, so on failure the old rows stay.
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                this.itemsAdapter.UpdateAll(ViewModel.ItemsTempForms);
            }
        }

        /// <summary>
        /// e indexes the items with drafts; handlers stay detached while the drafts load, and on
        /// success the page navigates away.
        /// </summary>
        private async void ItemsAdapter_ItemClicked(object sender, int e)
        {
            this.UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            BaseResult result = await this.ViewModel.SetCurrentCategoryAsync(ViewModel.ItemsTempForms[e]);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Runs only after the category was set. The result variable is reused, so the
                // check below reports whichever call failed first.
                result = await this.ViewModel.GetTemporaryFormsAsync(true);
            }

            ProgressManager.End();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // Handlers come back only on failure, so the user can tap again; on success they
                // stay detached while the page is left.
                this.AssignEvents();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            NavigationManager.Forward(typeof(FormsTemporarySubprojectOverviewPage));
        }

        #endregion
    }
}
