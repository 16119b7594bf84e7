/*
 * Shows the top level of the forms browser: a list of either projects or categories taken from the
 * shared FormsViewModel singleton, with a search box that appears only in the project view.
 * OnCreateView looks up the views and then builds the header and the list, and the AssignEvents
 * and UnassignEvents overrides attach and detach every handler. Pull-to-refresh and item taps
 * detach all handlers before awaiting the view model and reattach them afterwards, so a second tap
 * or pull cannot start another operation while one is pending. The search term is kept on the view
 * model rather than on this page, and CategoriesSection restores it when the page is built again.
 */
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using AlertDialog = global::Android.App.AlertDialog;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class FormsOverviewPage : BasePage
    {
        #region Fields
        #region Header section
        private MidaToTextView headerSection;
        #endregion

        #region Categories section
        /// <summary>
        /// Created anew by each CategoriesSection call over whichever collection the current view
        /// uses. The refresh and item-click handlers index into that same collection.
        /// </summary>
        private FormsCategoriesAdapter categoriesAdapter;
        private ListView listView;
        private LinearLayout searchSection;
        private MidaToEditText searchEditText;
        private FrameLayout crossFrameLayout;
        #endregion
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        #endregion

        #region Properties
        /// <summary>
        /// The view model is a singleton, so the search term and current category set here are the
        /// same objects the other forms pages read.
        /// </summary>
        private FormsViewModel ViewModel => FormsViewModel.Instance;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.layout_forms_overview_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.header_section);
            searchSection = view.FindViewById<LinearLayout>(Resource.Id.search_section);
            searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.search_pattern_edit_text);
            crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.layoutCross);
            swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefresh);
            listView = view.FindViewById<ListView>(Resource.Id.listView);

            // Must run after all the FindViewById calls above, because it writes to those views
            // and creates the adapter that AssignEvents subscribes to.
            Initialize();
            return view;
        }

        #region Base

        protected void Initialize()
        {
            this.HeaderSection();
            this.CategoriesSection();
        }

        #endregion
        #region HeaderSection
        private void HeaderSection()
        {
            // The project prompt needs both the project view and ProjectMode. For example, a
            // project view in any other mode still shows "SelectCategory".
            headerSection.Text = LocalizationManager.Translate(ViewModel.IsProjectCategoryView && ViewModel.Mode == Shared.Models.Forms.FormsMode.ProjectMode
                ? "SelectPoject"
                : "SelectCategory");
        }
        #endregion

        #region CategoriesSection
        private void CategoriesSection()
        {
            if (ViewModel.IsProjectCategoryView)
            {
                searchSection.Visibility = ViewStates.Visible;
                // Restores the term kept on the view model, so returning to the page shows the
                // earlier search and the cross reflects whether it is empty.
                searchEditText.Text = ViewModel.FormsProjectsSearchTerm;
                crossFrameLayout.Visibility = !string.IsNullOrEmpty(ViewModel.FormsProjectsSearchTerm) ? ViewStates.Visible : ViewStates.Gone;
                categoriesAdapter = new FormsCategoriesAdapter(Activity, ViewModel.FormsProjectsAwareCollection);
            }
            else
            {
                searchSection.Visibility = ViewStates.Gone;
                // The category view hides the search box and lists FormsCategories.
                categoriesAdapter = new FormsCategoriesAdapter(Activity, ViewModel.FormsCategories);
            }

            listView.Adapter = categoriesAdapter;
        }
        #endregion

        #region Events

        protected override void AssignEvents()
        {
            this.categoriesAdapter.ItemClicked += this.CategoriesAdapter_ItemClicked;

            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;

            this.searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            this.crossFrameLayout.Click += CrossFrameLayout_Click;
        }

        protected override void UnassignEvents()
        {
            this.categoriesAdapter.ItemClicked -= this.CategoriesAdapter_ItemClicked;

            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;

            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
            this.crossFrameLayout.Click -= CrossFrameLayout_Click;
        }

        /// <summary>
        /// Shows the clear cross only while there is text and stores the term on the view model. It
        /// then reloads the list from FormsProjectsAwareCollection, which is read after the term is
        /// set, so anything the view model derives from the term reaches the list.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(searchEditText.Text))
            {
                this.crossFrameLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                this.crossFrameLayout.Visibility = ViewStates.Visible;
            }

            ViewModel.FormsProjectsSearchTerm = this.searchEditText.Text;

            (this.listView.Adapter as FormsCategoriesAdapter).UpdateAll(ViewModel.FormsProjectsAwareCollection);
        }

        /// <summary>
        /// Reloads from the view model in whichever view is active, passing true to either loader.
        /// The list is disabled while the call is pending.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            listView.Enabled = false; 
            BaseResult result;

            if (ViewModel.IsProjectCategoryView)
            {
                result = await ViewModel.GetFormsProjectsAsync(true);
            }
            else
            {
                result = await ViewModel.GetCategoriesAsync(true);
            }
            
            // The spinner is stopped and the handlers are reattached before the result is checked,
            // so both a failure and a success leave the page usable.
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                // On success the existing adapter is emptied and refilled in place rather than
                // replaced, so the ListView and the ItemClicked subscription keep pointing at it.
                this.categoriesAdapter.Clear();
                this.categoriesAdapter.AddAll(ViewModel.IsProjectCategoryView ? ViewModel.FormsProjectsAwareCollection : ViewModel.FormsCategories);
                this.categoriesAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// e is the tapped row position and indexes the collection the adapter was built from; for
        /// example, row 2 in the project view selects FormsProjectsAwareCollection[2]. Only the
        /// failure branch reattaches the handlers. On success they stay detached and the subproject
        /// page is opened.
        /// </summary>
        private async void CategoriesAdapter_ItemClicked(object sender, int e)
        {
            this.UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            BaseResult result = await this.ViewModel.SetCurrentCategoryAsync(ViewModel.IsProjectCategoryView 
                                                                             ? ViewModel.FormsProjectsAwareCollection[e] 
                                                                             : ViewModel.FormsCategories[e]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                ProgressManager.End();
                NavigationManager.Forward(typeof(FormsSubprojectOverviewPage));
            }
        }
        
        protected void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            // Setting the text fires AfterTextChanged, which hides the cross, clears the stored
            // term and reloads the list, so nothing more is needed here.
            this.searchEditText.Text = string.Empty;
        }

        #endregion
    }
}
