/*
 * Shows the shared ProjectsViewModel's project collection in a searchable, pull-to-refresh list
 * and opens the subprojects of the project the user taps. OnCreateView sets the view model to the
 * Projects context and binds a UniversalSelectAdapter over ContextAwareCollection, which the other
 * handlers then read. AssignEvents and UnassignEvents attach and detach the list's click, refresh,
 * editor-action and search handlers as a pair. A tap loads the project, hands it to
 * SubProjectsViewModel and navigates forward only when that view model's initialization returns
 * OK.
 */
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class ProjectChoosingPage : BasePage
    {
        public UniversalSelectAdapter Adapter { get; set; }
        private ListViewWithSearchField listView;
        private ProjectsViewModel viewModel { get { return ProjectsViewModel.Instance; } }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(2131427638, null);

            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.list);
            // Set before the adapter is built, so ContextAwareCollection is read in the Projects
            // context.
            viewModel.CollectionContext = CollectionContext.Projects;
            Adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.LayoutSelectListItemForProject);
            Adapter.AllowShowingStar = false;
            Initialize();
            return view;
        }

        protected void Initialize()
        {
            // With no adapter the list keeps whatever adapter it already had.
            if (Adapter == null)
                return;

            listView.Adapter = Adapter;
           
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.Refresh += SwipeRefreshLayout_Refresh;
            listView.EditorAction += SearchEditText_EditorAction;
            listView.OnSearchTextChanged += OnSearchText_Changed;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.Refresh -= SwipeRefreshLayout_Refresh;
            listView.EditorAction -= SearchEditText_EditorAction;
            listView.OnSearchTextChanged -= OnSearchText_Changed;
        }

        /// <summary>
        /// Each change of the search term builds a fresh adapter from ContextAwareCollection
        /// instead of updating the old one. SelectedId of -1 clears any selection carried over from
        /// the previous adapter.
        /// </summary>
        private void OnSearchText_Changed(string text)
        {
            viewModel.ContextAwareSearchTerm = text;
            Adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.LayoutSelectListItemForProject);
            Adapter.AllowShowingStar = false;
            Adapter.SelectedId = -1;
            listView.Adapter = Adapter;
        }

        private void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        protected async void SwipeRefreshLayout_Refresh()
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            listView.Enabled = false;
            // Handlers stay detached while the collection reloads, so taps and searches cannot act
            // on a list that is being replaced.
            UnassignEvents();

            await viewModel.RefreshContextAwareCollectionAsync();
            // UpdateAll refreshes the existing adapter's data, and Initialize attaches that
            // adapter to the list again.
            Adapter.UpdateAll(viewModel.ContextAwareCollection);
            Initialize();

            listView.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();
        }

        protected async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var vm = SubProjectsViewModel.Instance;

            // e.Position indexes ContextAwareCollection directly. This matches the rows on screen
            // because the adapter is rebuilt from that collection whenever the search term
            // changes.
            var projectResult = await viewModel.GetProjectByIdAsync(viewModel.ContextAwareCollection[e.Position].Id);

            vm.CurrentProject = projectResult.Project;
            var result = await vm.GetInitializeAsync();

            // On any status other than OK, the progress message is closed and the error is shown,
            // and the page stays where it is.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            NavigationManager.Forward(typeof(SubProjectOverviewPage), false, SubprojectSource.Subprojects, false);
        }
    }
}
