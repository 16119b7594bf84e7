/*
 * Lists the shared ProjectsViewModel's projects with search and pull-to-refresh, and leads to the
 * registration page either to edit a tapped project or to create a new one. OnCreateView binds a
 * UniversalSelectAdapter over ContextAwareCollection in the Projects context and looks up the add
 * button. Initialize attaches the adapter and hides that button for simple users. AssignEvents and
 * UnassignEvents attach and detach the list and button handlers as a pair. The tap and add paths
 * each call the view model first, show an alert on a non-OK status, and otherwise call
 * ProjectRegistrationPage.Erase before navigating.
 */
using System;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class ProjectOverviewPage : BasePage
    {
        public UniversalSelectAdapter Adapter { get; set; }
        private ListViewWithSearchField listView;
        private FrameLayout addButton;
        private ProjectsViewModel viewModel { get { return ProjectsViewModel.Instance; } }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.LayoutProjectOverview, null);

            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.list);
            addButton = view.FindViewById<FrameLayout>(Resource.Id.AddButton);
            // The context must be set before the adapter reads ContextAwareCollection.
            viewModel.CollectionContext = CollectionContext.Projects;
            Adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.LayoutSelectListItemForProject);
            Adapter.AllowShowingStar = false;

            Initialize();
            return view;
        }

        protected void Initialize()
        {
            if (Adapter == null)
                return;

            listView.Adapter = Adapter;
           
            // The button is only ever hidden here, never made visible again, so a later Initialize
            // leaves it Gone.
            if (viewModel.SimpleUser)
                addButton.Visibility = global::Android.Views.ViewStates.Gone;
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.Refresh += SwipeRefreshLayout_Refresh;
            listView.EditorAction += SearchEditText_EditorAction;
            listView.OnSearchTextChanged += OnSearchTextChanged;
            addButton.Click += AddButtonOnClick;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.Refresh -= SwipeRefreshLayout_Refresh;
            listView.EditorAction -= SearchEditText_EditorAction;
            listView.OnSearchTextChanged -= OnSearchTextChanged;
            addButton.Click -= AddButtonOnClick;
        }

        protected async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        protected async void SwipeRefreshLayout_Refresh()
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            listView.Enabled = false;
            // Handlers are detached during the reload. In this page they are attached again before
            // the spinner stops and the list is enabled.
            UnassignEvents();

            await viewModel.RefreshContextAwareCollectionAsync();
          
            // The same adapter instance is updated in place, and Initialize attaches it again and
            // repeats the simple-user check.
            Adapter.UpdateAll(viewModel.ContextAwareCollection);
            Initialize();

            AssignEvents();
            listView.Refreshing = false;
            listView.Enabled = true;
        }

        protected async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // The row position indexes ContextAwareCollection, which stays aligned with the list
            // because a search change rebuilds the adapter from the same collection.
            var result = await viewModel.SetCurrentItemAsync(viewModel.ContextAwareCollection[e.Position].Id);

            // A failure closes the progress message, shows the returned title and error, and
            // leaves the user on this page.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            // Erase is called on the target page before navigating, just as in the add path.
            ProjectRegistrationPage.Erase();
            NavigationManager.Forward(typeof(ProjectRegistrationPage), false, null, false);
        }

        private void OnSearchTextChanged(string text)
        {
            viewModel.ContextAwareSearchTerm = text;
            // A new adapter is built on every keystroke. Setting SelectedId to -1 clears any
            // selection left from the earlier adapter.
            Adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.LayoutSelectListItemForProject);
            Adapter.AllowShowingStar = false;
            Adapter.SelectedId = -1;
            listView.Adapter = Adapter;
        }



        /// <summary>
        /// Asks the view model to create a project item, and opens the registration page only if
        /// the server answers OK.
        /// </summary>
        private async void AddButtonOnClick(object sender, EventArgs eventArgs)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await viewModel.CreateProjectItemAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            ProjectRegistrationPage.Erase();
            NavigationManager.Forward(typeof(ProjectRegistrationPage), false, null, false);
        }
    }
}
