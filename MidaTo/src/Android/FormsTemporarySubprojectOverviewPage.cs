/*
 * Shows the current forms category as a two-section list: its subprojects (or subcategories) first
 * and its temporarily saved forms second. Both sections read from the FormsViewModel singleton's
 * CurrentCategory, so every handler refreshes the adapters from that shared state after a
 * view-model call. The flow runs from OnCreateView, which finds the views and calls Initialize to
 * build the header and adapters, to AssignEvents, which must run after Initialize because it
 * subscribes to the adapters created there. Tapping a subproject or a form loads it through the
 * view model and navigates forward. Paging, swipe refresh and back navigation also go through the
 * view model, and any result other than HTTP 200 OK shows an alert.
 */
using global::Android.OS;

using global::Android.Views;
using AndroidX.RecyclerView.Widget;

using MidaTo.Android.Adapters;
using MidaTo.Android.Pages.Mobile.Forms;

using MidaTo.Shared.ViewModels;

using System.Threading.Tasks;
using MidaTo.Shared.Models.Forms;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using MidaTo.Shared.Models.Projects;
using global::Android.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class FormsTemporarySubprojectOverviewPage : BasePage
    {
        #region View objects
        /// <summary>
        /// Headline text showing the current category's name.
        /// </summary>
        private MidaToTextView headerSection;
        private FormsCategoriesTemporaryAdapter subcategoriesAdapter;
        private FormsTemporarySavedProjectWithoutSubprojectAssignedListAdapter formsAdapter;
        /// <summary>
        /// Outer list adapter that stacks the two section adapters under their titles.
        /// </summary>
        private SectionsAdapter adapter;
        private MidaToListView listView;
        private RelativeLayout btnAllSubmittedForms;
        private SwipeRefreshLayout swipeRefreshLayout;
        #endregion
        #region Properties


        private FormsViewModel ViewModel => FormsViewModel.Instance;

        /// <summary>
        /// Temporary-forms filter from the same singleton; Backward resets it through
        /// ResetTempFormsFilter.
        /// </summary>
        private FormsFilter Filter => FormsViewModel.Instance.TempFilter;

        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent, so the layout's root layout parameters are not applied.
            View view = inflater.Inflate(Resource.Layout.page_mobile_forms_index_subcategories, null);

            #region Find Controls
            this.headerSection = view.FindViewById<MidaToTextView>(Resource.Id.forms_headline); //header section
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.inspections_swipe_refresh_layout);
            this.listView = view.FindViewById<MidaToListView>(Resource.Id.forms_list_view);

            this.btnAllSubmittedForms = view.FindViewById<RelativeLayout>(Resource.Id.btnAllSubmittedForms);
           

            #endregion
            #region Initialize

            //Initialize all elements
            this.Initialize();
            #endregion


            return view;
        }
        protected void Initialize()
        {
            
            #region Initialize Header Section
            // Order matters only in that CategoriesSection must create the adapters before
            // AssignEvents subscribes to them.
            this.HeaderSection();
         
            this.FilterSection();

            this.CategoriesSection();
            #endregion
        }
        private void HeaderSection()
        {
            // Falls back to the literal placeholder text when no category is selected.
            this.headerSection.Text = ViewModel.CurrentCategory != null ? this.ViewModel.CurrentCategory.Name: "NoCurrItem" ;
        }
        private void FilterSection()
        {
        }

        /// <summary>
        /// Builds one section adapter per data list and wraps both in the sections adapter. In
        /// project mode the titles are "SelectSubproject" and "SelectForms". Otherwise they are
        /// "SelectSubcategory" and an empty string for the forms section.
        /// </summary>
        private void CategoriesSection()
        {
            this.adapter = new SectionsAdapter(this.Activity);
            this.subcategoriesAdapter = new FormsCategoriesTemporaryAdapter(this.Activity, this.ViewModel.CurrentCategory.SubProjects);
            this.formsAdapter = new FormsTemporarySavedProjectWithoutSubprojectAssignedListAdapter(this.Activity, this.ViewModel.CurrentCategory.TemporaryForms);
            this.adapter.AddSection(this.ViewModel.Mode == FormsMode.ProjectMode ? LocalizationManager.Translate("SelectSubproject") : LocalizationManager.Translate("SelectSubcategory"), this.subcategoriesAdapter);
            this.adapter.AddSection(this.ViewModel.Mode == FormsMode.ProjectMode ? LocalizationManager.Translate("SelectForms") : string.Empty, this.formsAdapter);

            this.listView.Adapter = this.adapter;
            // Copies the view model's end-of-data flag so the list knows whether to request more
            // pages; ListView_LoadMore updates it after each page.
            this.listView.BottomReached = this.ViewModel.TemporaryFormsOverwiewBottomReached;
        }
        /// <summary>
        /// Steps back to the parent category on the server side. Returns false on a non-OK result,
        /// after ending the progress display and alerting. On success it clears the temporary
        /// filter and returns true.
        /// </summary>
        public async override Task<bool> Backward(bool showCancelDialog = true)
        {

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await ViewModel.BackCategory();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return false;
            }
            ViewModel.ResetTempFormsFilter();

            return true;
        }
        #region Events
        protected override void AssignEvents()
        {
            this.subcategoriesAdapter.ItemClicked += this.SubcategoriesAdapter_ItemClicked;
            this.btnAllSubmittedForms.Click += this.BtnAllSubmittedForms_Click;
            this.formsAdapter.ItemClicked += this.FormsAdapter_ItemClicked;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
            this.listView.LoadMore += this.ListView_LoadMore;
        }

        protected override void UnassignEvents()
        {
            this.subcategoriesAdapter.ItemClicked -= this.SubcategoriesAdapter_ItemClicked;
            this.btnAllSubmittedForms.Click -= BtnAllSubmittedForms_Click;
            this.formsAdapter.ItemClicked -= this.FormsAdapter_ItemClicked;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
            this.listView.LoadMore -= this.ListView_LoadMore;
        }

        /// <summary>
        /// Loads the next page of temporary forms; false is passed to GetTemporaryFormsAsync here,
        /// whereas swipe refresh uses RefreshCurrentCategoryAsync instead.
        /// </summary>
        protected async void ListView_LoadMore(object sender, System.EventArgs e)
        {

            var result = await this.ViewModel.GetTemporaryFormsAsync(false);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {

                this.listView.BottomReached = this.ViewModel.TemporaryFormsOverwiewBottomReached;


                // Click and refresh handlers are detached while both adapters take the new lists,
                // then attached once each again, so each stays subscribed exactly once.
                this.subcategoriesAdapter.ItemClicked -= this.SubcategoriesAdapter_ItemClicked;
                this.formsAdapter.ItemClicked -= this.FormsAdapter_ItemClicked;
                this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;

                this.formsAdapter.UpdateAll(this.ViewModel.CurrentCategory.TemporaryForms);
                this.subcategoriesAdapter.UpdateAll(ViewModel.CurrentCategory.SubProjects);
                this.subcategoriesAdapter.ItemClicked += this.SubcategoriesAdapter_ItemClicked;
                this.formsAdapter.ItemClicked += this.FormsAdapter_ItemClicked;
                this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;


                // Tells the outer sections adapter to redraw after the inner lists change.
                this.adapter.NotifyDataSetChanged();
            }
            // Runs on success and failure alike, so the list is not left flagged as loading.
            this.listView.IsLoadMore = false;
        }

        private void BtnAllSubmittedForms_Click(object sender, System.EventArgs e)
        {
            NavigationManager.Forward(typeof(FormsTemporaryFilterPage), false, null, false);

        }

        /// <summary>
        /// The index e is a position within the subcategory adapter and indexes SubProjects
        /// directly; for example, tapping the third row gives e = 2 and selects SubProjects[2].
        /// </summary>
        private async void SubcategoriesAdapter_ItemClicked(object sender, int e)
        {
            // Detaching every handler first keeps further taps, paging or refresh from starting
            // while the category request is pending.
            this.UnassignEvents();

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await ViewModel.SetCurrentCategoryAsync(this.ViewModel.CurrentCategory.SubProjects[e]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // On failure the handlers are reattached so the page stays usable; on success the
                // page navigates away without reattaching them here.
                this.AssignEvents();

                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }
            ProgressManager.End();
            NavigationManager.Forward(typeof(FormsTemporarySavedPage), false, null, false);
        }
        private async void FormsAdapter_ItemClicked(object sender, int position)
        {
            this.UnassignEvents();

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            // Indexes TemporaryForms with the position from the forms adapter, the same way
            // subcategory clicks index SubProjects.
            var result = await ViewModel.SetCurrentItemAsync(this.ViewModel.CurrentCategory.TemporaryForms[position]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();

                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }
            // Clears FormsBasePage's state before navigating so the selected form opens fresh.
            FormsBasePage.Erase();

            NavigationManager.Forward(typeof(FormsBasePage), false, null, false);
        }

        /// <summary>
        /// Disables the list while the category reloads, then clears the spinner and re-enables the
        /// list. Handlers are reattached before the result is checked, so both outcomes leave the
        /// page interactive.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            this.UnassignEvents();


            this.listView.Enabled = false;
            var result = await this.ViewModel.RefreshCurrentCategoryAsync();
            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;

            this.AssignEvents();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                // The subcategory adapter gets SubProjects here, as in creation and paging.
                this.subcategoriesAdapter.UpdateAll(this.ViewModel.CurrentCategory.SubProjects);
                this.formsAdapter.UpdateAll(this.ViewModel.CurrentCategory.TemporaryForms);
                this.adapter.NotifyDataSetChanged();
            }
        }
        #endregion
    }
}
