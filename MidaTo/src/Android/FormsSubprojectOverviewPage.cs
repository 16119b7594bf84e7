/*
 * Shows one level inside the chosen category or project as a sectioned list, with its
 * subcategories first and its form definitions second, both read from
 * FormsViewModel.CurrentCategory. Tapping a subcategory makes it the current category and pushes
 * another instance of this same page, so each nesting level gets its own page, while Backward
 * moves the view model back one level. Tapping a form asks the view model to create a new one and
 * opens the form page. The per-category search term is cleared whenever a level is entered or
 * left, so each level starts unfiltered.
 */
using System;
using global::Android.Views;
using MidaTo.Android.Adapters;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class FormsSubprojectOverviewPage : BasePage
    {
        #region Fields
        #region Header section
        private MidaToTextView headerSection;
        #endregion

        #region Categories section
        private FormsCategoriesAdapter subcategoriesAdapter;
        private FormsAdapter formsAdapter;
        /// <summary>
        /// Combines the two item adapters under headed sections. Item handlers are attached to the
        /// inner adapters, while NotifyDataSetChanged is sent to this outer one.
        /// </summary>
        private SectionsAdapter adapter;

        private ListViewWithSearchField listView;
        #endregion
        #endregion

        #region Properties
        private FormsViewModel ViewModel => FormsViewModel.Instance;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            // Cleared before the list is built, so the new level opens with no search term
            // applied.
            if (ViewModel.CurrentCategory != null)
            {
                ViewModel.CurrentCategory.SubCategoriesAndFormsSearchTerm = string.Empty;
            }

            var view = inflater.Inflate(Resource.Layout.layout_forms_subproject_overview_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.header_section);
            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.list);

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
            // "NoCurrItem" is shown as it is, without going through LocalizationManager.
            headerSection.Text = ViewModel.CurrentCategory != null ? ViewModel.CurrentCategory.Name : "NoCurrItem";
        }
        #endregion

        #region CategoriesSection
        /// <summary>
        /// Requires CurrentCategory to be set, since both of its collections are read directly.
        /// </summary>
        private void CategoriesSection()
        {
            this.adapter              = new SectionsAdapter(Activity);
            this.subcategoriesAdapter = new FormsCategoriesAdapter(Activity, ViewModel.CurrentCategory.ChildCollection);
            this.formsAdapter         = new FormsAdapter(Activity, ViewModel.CurrentCategory.FormDefinitions, true);

            // The subcategory header follows the same rule as the overview page header: the
            // subproject wording needs both the project view and ProjectMode.
            adapter.AddSection(ViewModel.IsProjectCategoryView && ViewModel.Mode == Shared.Models.Forms.FormsMode.ProjectMode ? LocalizationManager.Translate("SelectSubproject") : LocalizationManager.Translate("SelectSubcategory"), subcategoriesAdapter);
            adapter.AddSection(LocalizationManager.Translate("SelectForms"), formsAdapter);

            listView.Adapter = this.adapter;
            listView.BottomReached = true;
        }
        #endregion

        /// <summary>
        /// Returns false after showing the error when BackCategory fails, and true once the view
        /// model has moved back. On success the term is cleared on the category that is now
        /// current, so the previous level reappears unfiltered.
        /// </summary>
        public override async System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            BaseResult result = await ViewModel.BackCategory();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return false;
            }
            else
            {
                if (ViewModel.CurrentCategory != null)
                {
                    ViewModel.CurrentCategory.SubCategoriesAndFormsSearchTerm = string.Empty;
                }

                return true;
            }
        }

        #region Events

        protected override void AssignEvents()
        {
            this.subcategoriesAdapter.ItemClicked += this.SubcategoriesAdapter_ItemClicked;
            this.formsAdapter.ItemClicked += this.FormsAdapter_ItemClicked;

            this.listView.OnSearchTextChanged += this.ListViewOnOnSearchTextChanged;
            this.listView.Refresh += this.SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.subcategoriesAdapter.ItemClicked -= this.SubcategoriesAdapter_ItemClicked;
            this.formsAdapter.ItemClicked -= this.FormsAdapter_ItemClicked;

            this.listView.OnSearchTextChanged -= this.ListViewOnOnSearchTextChanged;
            this.listView.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// The view model keeps the term. Both inner adapters then reload from CurrentCategory's
        /// collections, and a single NotifyDataSetChanged on the sections adapter redraws headers
        /// and rows together.
        /// </summary>
        private void ListViewOnOnSearchTextChanged(string s)
        {
            ViewModel.CurrentCategory.SubCategoriesAndFormsSearchTerm = s;

            this.formsAdapter.UpdateAll(ViewModel.CurrentCategory.FormDefinitions);
            this.subcategoriesAdapter.UpdateAll(ViewModel.CurrentCategory.ChildCollection);
            this.adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Handlers are detached during the await so that repeated taps start only one request.
        /// They are reattached only on failure, because a success opens a new page.
        /// </summary>
        private async void SubcategoriesAdapter_ItemClicked(object sender, int e)
        {
            this.UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // e indexes ChildCollection, the list the subcategory adapter was built from.
            BaseResult result = await this.ViewModel.SetCurrentCategoryAsync(ViewModel.CurrentCategory.ChildCollection[e]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                if (ViewModel.CurrentCategory != null)
                {
                    // CurrentCategory is now the tapped child, so this clears the child's term
                    // before its page opens.
                    ViewModel.CurrentCategory.SubCategoriesAndFormsSearchTerm = string.Empty;
                }

                ProgressManager.End();
                NavigationManager.Forward(typeof(FormsSubprojectOverviewPage));
            }
        }

        /// <summary>
        /// On success the current level's term is cleared, FormsBasePage.Erase is called and the
        /// form page is opened. On failure the whole result goes to AlertManager.Show and the
        /// handlers are reattached.
        /// </summary>
        private async void FormsAdapter_ItemClicked(object sender, int e)
        {
            this.UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            BaseResult result = await this.ViewModel.CreateNewAsync(ViewModel.CurrentCategory.FormDefinitions[e]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();
                ProgressManager.End();
                AlertManager.Show(result);
            }
            else
            {
                if (ViewModel.CurrentCategory != null)
                {
                    ViewModel.CurrentCategory.SubCategoriesAndFormsSearchTerm = string.Empty;
                }

                FormsBasePage.Erase();
                NavigationManager.Forward(typeof(FormsBasePage));
            }
        }

        /// <summary>
        /// Takes no arguments because it matches the Refresh event of ListViewWithSearchField, not
        /// the SwipeRefreshLayout event used on other pages. The spinner stops and the handlers
        /// return before the result is checked, and only a successful result reloads both sections.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh()
        {
            this.UnassignEvents();
            listView.Enabled = false;
            BaseResult result = await ViewModel.RefreshCurrentCategoryAsync();

            listView.Refreshing = false;
            listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                this.subcategoriesAdapter.UpdateAll(ViewModel.CurrentCategory.ChildCollection);
                this.formsAdapter.UpdateAll(ViewModel.CurrentCategory.FormDefinitions);

                this.adapter.NotifyDataSetChanged();
            }
        }
        #endregion
    }
}
