/*
 * Shows a searchable, pull-to-refresh list of subprojects from the shared SubProjectsViewModel
 * singleton, and opens SubProjectRegistrationPage either for a tapped row or for a newly created
 * item. OnCreateView inflates the layout, switches the view model's CollectionContext to
 * SubProjects and binds an adapter through Initialize. Search and row taps both go through the
 * view model's ContextAwareCollection, so a row's position in the list is also its index in that
 * collection. Refresh detaches the handlers while it reloads and attaches them again afterwards.
 * Backward resets the view model's current project for subprojects before leaving.
 */
using System;
using global::Android.App;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using Newtonsoft.Json;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;
using global::Android.Graphics.Drawables;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Android.Pages;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class SubProjectOverviewPage : BasePage
    {
        #region  Properties

        public Action<int> ResultCallback { get; set; }

        public SearchTermCallback SearchTermCallback { get; set; }

        public UniversalSelectAdapter Adapter { get; set; }

        /// <summary>
        /// Shared singleton: CollectionContext and the search term set here are also seen by the
        /// registration page, which switches the context to Projects when a project is picked.
        /// </summary>
        SubProjectsViewModel viewModel => SubProjectsViewModel.Instance;

        #endregion


        #region  Init View
        private FrameLayout addButton;

        private ListViewWithSearchField listView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SubProjectOverviewPage, null);
            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.list);
            addButton = view.FindViewById<FrameLayout>(Resource.Id.addButton);

            // Set before the adapter is built, so that ContextAwareCollection and
            // RefreshContextAwareCollectionAsync serve subprojects on this page.
            viewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.SubProjects;

            // The first adapter reads the full Subprojects list; later search and refresh read the
            // filtered ContextAwareCollection instead.
            Adapter = new UniversalSelectAdapter(Activity, viewModel.Subprojects, Resource.Layout.UniversalSelectPage_Row) 
            {
                AllowShowingStar = false
            };

            Initialize();

            return view;
        }

        /// <summary>
        /// Returns early without binding when no adapter exists. AssignEvents also sets the add
        /// button's visibility from AllowAddSubProject, and where it runs after this method, as in
        /// the refresh handler, its setting is the one that stays.
        /// </summary>
        protected void Initialize()
        {
            if (Adapter == null)
            {
                return;
            }

            listView.Adapter = Adapter;

            if (viewModel.SimpleUser)
            {
                addButton.Visibility = ViewStates.Gone;
            }
        }

        public async override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            viewModel.ReSetCurrentProjectForSubprojects();
            return await base.Backward(showCancelDialog);
        }

        #endregion


        #region  Subscribe View
        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.Refresh += SwipeRefreshLayout_Refresh;
            listView.EditorAction += SearchEditText_EditorAction;
            listView.OnSearchTextChanged += OnSearchText_Changed;

            // Click is subscribed only when adding is allowed; UnassignEvents removes it either
            // way, which has no effect when it was never added.
            if (viewModel.AllowAddSubProject)
            {
                addButton.Click += AddButton_OnClick;
                addButton.Visibility = ViewStates.Visible;
            }
            else
            {
                addButton.Visibility = ViewStates.Gone;
            }
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.Refresh -= SwipeRefreshLayout_Refresh;
            listView.EditorAction -= SearchEditText_EditorAction;
            listView.OnSearchTextChanged -= OnSearchText_Changed;
            addButton.Click -= AddButton_OnClick;
        }

        #endregion

        #region Subscriber actions

        /// <summary>
        /// Each keystroke stores the term in the view model and rebuilds the adapter from the
        /// filtered collection. SelectedId -1 leaves no row marked as selected.
        /// </summary>
        private void OnSearchText_Changed(string text)
        {
            viewModel.ContextAwareSearchTerm = text;
            Adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.UniversalSelectPage_Row);
            Adapter.AllowShowingStar = false;
            Adapter.SelectedId = -1;
            listView.Adapter = Adapter;
        }

        private async void AddButton_OnClick(object sender, EventArgs eventArgs)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await viewModel.CreateProjectItemAsync();
            // The progress message stays up only on success; on failure it is ended before the
            // alert is shown.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.Forward(typeof(SubProjectRegistrationPage), param: Parameter);
        }

        protected async void SwipeRefreshLayout_Refresh()
        {
			KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            // The list is disabled and every handler detached while reloading, so taps, search or
            // a second refresh cannot run against a collection that is being replaced.
            listView.Enabled = false;
            UnassignEvents();

            var resultTask = viewModel.RefreshContextAwareCollectionAsync();
            // If there is no refresh task, the adapter is left as it is, but the refresh spinner
            // is still cleared and the handlers are attached again below.
            if (resultTask != null)
            {
                await resultTask;
                // Reloads from ContextAwareCollection, so a search filter in force is kept
                // after a refresh.
                Adapter.UpdateAll(viewModel.ContextAwareCollection);
                Initialize();
            }

            listView.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();
        }

        protected async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // Falls back to 0 when the collection is null or shorter than the tapped position.
            int id = 0;
            var contextAwareCollection = viewModel.ContextAwareCollection;
            if (contextAwareCollection != null && contextAwareCollection.Count > e.Position)
            {
                id = contextAwareCollection[e.Position].Id;
            }

            var result = await viewModel.SetCurrentItemAsync(id);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.Forward(typeof(SubProjectRegistrationPage), param: Parameter);
        }

        /// <summary>
        /// Only hides the keyboard; the filtering itself runs from OnSearchText_Changed.
        /// </summary>
        void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }
        #endregion
    }
}
