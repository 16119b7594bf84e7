/*
 * Lets the user pick a vehicle or machine for the goods item being edited, using the shared goods
 * view model as the single source of data and selection state. Creating the view looks up the
 * widgets and then runs Initialize, which puts the view model into its vehicle collection context,
 * pre-selects the item's current machine or vehicle, and shows the category row only when the
 * registration rules enable vehicle categories. Search input and pull-to-refresh both rebuild the
 * list from the view model's context-aware collection. Tapping a row stores its position in the
 * view model and navigates back. Tapping the category row opens a generic select page driven by
 * callbacks that write back into the same view model.
 */
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;

using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.ViewModels;
using System;
using System.Linq;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class TransportationMachineSelectPage : BasePage
    {
        #region UI variables

        LinearLayout searchSection;
        MidaToEditText searchEditText;
        SwipeRefreshLayout swipeRefreshLayout;
        ListView listView;
        FrameLayout crossFrameLayout;
        MidaToFieldSelectView categorySection;

        #endregion

        #region Properties

        /// <summary>
        /// A shared instance, so the collection context, search term and indices set here are state
        /// that other pages can also read and change.
        /// </summary>
        public GoodsViewModel ViewModel => GoodsViewModel.Instance;

        #endregion

        #region Base methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TransportationMachineSelectPage, null, false);

            // Get ui elements.
            searchSection = view.FindViewById<LinearLayout>(Resource.Id.linearlayout_searchsection);
            searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.midatoedittext_search);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefreshlayout);
            listView = view.FindViewById<ListView>(Resource.Id.listview);
            crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.framelayout_cross);
            categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.midatofieldselectview_category);
            
            // Must run after every widget lookup above, because it uses listView and
            // categorySection.
            Initialize();

            return view;
        }

        /// <summary>
        /// The collection context is set before the adapter is built, because the adapter is filled
        /// from ContextAwareCollection, which is read right after it.
        /// </summary>
        protected void Initialize()
        {

            // Initiate context aware information.
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;

            // Initiate adapter.
            MachineSelectAdapter adapter = new MachineSelectAdapter(Activity, ViewModel.ContextAwareCollection);
            // A production item pre-selects its Machine and a transportation item its Vehicle; -1
            // is used when none is assigned, and any other item type leaves the adapter's own
            // default.
            if (ViewModel.CurrentItem is GoodsProduction)
            {
                adapter.SelectedId = (ViewModel.CurrentItem as GoodsProduction).Machine != null ? (ViewModel.CurrentItem as GoodsProduction).Machine.Id : -1;
            }
            if (ViewModel.CurrentItem is GoodsTransportation)
            {
                adapter.SelectedId = (ViewModel.CurrentItem as GoodsTransportation).Vehicle != null ? (ViewModel.CurrentItem as GoodsTransportation).Vehicle.Id : -1;
            }

            listView.Adapter = adapter;

            // Show category section, if is active.
            if (RegistrationRules.Instance.VehicleCategory)
            {
                categorySection.Visibility = ViewStates.Visible;
                // The null check only covers a null entry; an index outside the list is not
                // guarded here.
                INamed category = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex];
                if (category != null)
                {
                    categorySection.Value = category.Name;
                }
            }
            else
            {
                categorySection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnassignEvents; keeping the two lists
        /// in step avoids double subscriptions when the pair is called repeatedly.
        /// </summary>
        protected override void AssignEvents()
        {
            crossFrameLayout.Click += CrossFrameLayout_Click;
            listView.ItemClick += ListView_ItemClick;
            searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            categorySection.RowClicked += CategorySection_RowClicked;
        }

        protected override void UnassignEvents()
        {
            crossFrameLayout.Click -= CrossFrameLayout_Click;
            listView.ItemClick -= ListView_ItemClick;
            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            categorySection.RowClicked -= CategorySection_RowClicked;
        }

        #endregion

        #region Events

        /// <summary>
        /// The cross lets the user clear the search, so it is only shown while there is text to
        /// clear.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Show cross when text is entered.
            if (string.IsNullOrEmpty(searchEditText.Text))
            {
                crossFrameLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                crossFrameLayout.Visibility = ViewStates.Visible;
            }

            // Update list of machines.
            ViewModel.ContextAwareSearchTerm = searchEditText.Text;
            (listView.Adapter as MachineSelectAdapter).UpdateAll(ViewModel.ContextAwareCollection);
        }

        /// <summary>
        /// While the await is pending, events are detached and selection is turned off, so no taps,
        /// typing or second refresh act on a list that is being replaced.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            UnassignEvents();
            (listView.Adapter as ISelectableViewAdapter).SelectionEnabled = false;

            // Get a refreshed collection from the database/server.
            BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

            // Notify user about unsuccessful fetch.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // A failed fetch only alerts the user; the list below is still rebuilt from
                // whatever the collection now holds.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }

            // Update the list with machines.
            (listView.Adapter as MachineSelectAdapter).UpdateAll(ViewModel.ContextAwareCollection);

            // Set refreshing to false, so that the animation will be stopped.
            swipeRefreshLayout.Refreshing = false;
            (listView.Adapter as ISelectableViewAdapter).SelectionEnabled = true;

            AssignEvents();
        }

        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Detaching first stops further taps or text events from firing while the page is
            // being left.
            UnassignEvents();

            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

            // The position refers to the adapter's current list, which is the search-filtered
            // ContextAwareCollection it was last updated with.
            ViewModel.ContextAwareSelectedIndex = e.Position;

            // Navigate back to the previous page.
            NavigationManager.Backward();
        }

        /// <summary>
        /// The select page receives three callbacks: one for the chosen row, one for search and one
        /// for refresh. All three read from or write to the view model's category state.
        /// </summary>
        protected void CategorySection_RowClicked(object sender, EventArgs e)
        {
            // When a category has been selected.
            Action<int> rowSelectedTask = (int position) =>
            {
                ViewModel.CurrentMachineCategoryIndex = position;
            };

            // When a new search term has been entered, that should be used as the new base for a search.
            SearchTermCallback searchTermChangedCallback = (searchTerm) =>
            {
                ViewModel.MachinesCategoriesSearchTerm = searchTerm;
                // Returns the category list read after the new term has been stored, for the
                // select page to display.
                return ViewModel.MachineCategories;
            };

            // When the list is pulled to be refreshed.
            RefreshCallback refreshCallback = async () =>
            {
                // On a non-OK status the user is alerted, but the current category list is still
                // returned, so the select page always gets a list back.
                BaseResult result = await ViewModel.GetMachineCategoriesAsync(true);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.MachineCategories;
            };

            UniversalSelectAdapter adapter = new UniversalSelectAdapter(Activity, ViewModel.MachineCategories);
            // Pre-selects the currently chosen category by Id when that entry is not null; the
            // index itself is not range-checked.
            INamed selectedItem = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex];
            if (selectedItem != null)
            {
                adapter.SelectedId = selectedItem.Id;
            }

            // The view model is passed as the push listener of the opened select page.
            NavigationManager.ForwardToUniversalSelectPage(rowSelectedTask, adapter, searchTermChangedCallback, refreshCallback, pushListener: ViewModel);
        }

        protected void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            // Clear text in edit text.
            searchEditText.Text = string.Empty;
        }

        #endregion
    }
}
