/*
 * Lets the user pick an order type from OrdersViewModel's ContextAwareCollection, with a search
 * box whose text is written to ContextAwareSearchTerm before the adapter is refilled. Initialize
 * marks the current item's order type in the adapter, and a row click stores the position in
 * ContextAwareSelectedIndex and navigates back one step. Swipe-refresh reloads the collection with
 * RefreshContextAwareCollectionAsync, and the cross button clears the search text. Backward clears
 * the search term when the page is left, and OnResume and OnPause switch the soft-input mode as a
 * pair.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class OrderTypeSelectPage : BasePage
    {
        private MidaToListView listView;
        private LinearLayout searchSection;

        private OrderTypeSelectAdapter adapter;
        private MidaToEditText searchEditText;
        private FrameLayout crossFrameLayout;
        private SwipeRefreshLayout swipeRefreshLayout;

        public OrdersViewModel ViewModel
        {
            get
            {
                return OrdersViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.OrderTypeSelectFragment, null);

            this.searchSection = view.FindViewById<LinearLayout>(Resource.Id.searchSection);
            this.searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            this.crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.crossFrameLayout);
            this.listView = view.FindViewById<MidaToListView>(Resource.Id.listView);

            this.Initialize();
            return view;
        }

        protected void Initialize()
        {
            // The adapter reads ContextAwareCollection, which is refilled through UpdateAll after
            // each change of the search term.
            this.adapter = new OrderTypeSelectAdapter(this.Activity, this.ViewModel.ContextAwareCollection);

            // SelectedId is -1 both when there is no current item and when it has no order type,
            // for example a new item whose OrderType is null.
            if(this.ViewModel.CurrentItem != null)
            {
                this.adapter.SelectedId = this.ViewModel.CurrentItem.OrderType != null ? this.ViewModel.CurrentItem.OrderType.Id : -1;
            }
            else
            {
                this.adapter.SelectedId = -1;
            }

            this.listView.Adapter = this.adapter;
            this.searchSection.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Runs on every edit: the cross button visibility is updated first, then the term is
        /// written, then the adapter rereads ContextAwareCollection.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            this.UpdateCrossSection();
            this.ViewModel.ContextAwareSearchTerm = this.searchEditText.Text;
            this.adapter.UpdateAll(this.ViewModel.ContextAwareCollection);
        }

        protected async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Search)
            {
                this.ViewModel.ContextAwareSearchTerm = this.searchEditText.Text;

                var result = await this.ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    return;
                }

                this.adapter.UpdateAll(this.ViewModel.ContextAwareCollection);
            }
        }

        /// <summary>
        /// Handlers are detached only for the duration of the await and are attached again before
        /// the status check, so both the failure and success paths leave them in place.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            var result = await this.ViewModel.RefreshContextAwareCollectionAsync();
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                this.swipeRefreshLayout.Refreshing = false;
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            // The box text is written back to the term only when it is non-empty; an empty box
            // leaves the term as it was.
            if (!string.IsNullOrEmpty(this.searchEditText.Text))
            {
                this.ViewModel.ContextAwareSearchTerm = this.searchEditText.Text;
            }

            this.adapter.UpdateAll(this.ViewModel.ContextAwareCollection);

            this.swipeRefreshLayout.Refreshing = false;
            this.searchSection.Visibility = ViewStates.Visible;
        }

        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The keyboard is hidden through the decor view's window token before leaving, so it
            // does not stay open over the previous page.
            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);
        
            // Only the position is stored; the view model resolves it against its collection, so
            // the adapter rows must be in the same order.
            this.ViewModel.ContextAwareSelectedIndex = e.Position;
            NavigationManager.Backward(false, 1);
        }

        protected override void AssignEvents()
        {
            this.crossFrameLayout.Click += this.CrossFrameLayout_Click;
            this.listView.ItemClick += this.ListView_ItemClick;
            this.searchEditText.AfterTextChanged += this.SearchEditText_AfterTextChanged;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.crossFrameLayout.Click -= this.CrossFrameLayout_Click;
            this.listView.ItemClick -= this.ListView_ItemClick;
            this.searchEditText.AfterTextChanged -= this.SearchEditText_AfterTextChanged;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        private void UpdateCrossSection()
        {
            // Empty or null text hides the cross; for example "" gives Gone and "a" gives Visible.
            if (string.IsNullOrEmpty(this.searchEditText.Text))
            {
                this.crossFrameLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                this.crossFrameLayout.Visibility = ViewStates.Visible;
            }
        }

        protected void CrossFrameLayout_Click(object sender, System.EventArgs e)
        {
            // Setting the text raises AfterTextChanged, so the term, cross button and list are
            // reset by that handler while it is subscribed.
            this.searchEditText.Text = string.Empty;
        }

        /// <summary>
        /// The term is cleared when the page is left, and a completed true task is returned without
        /// awaiting anything; showCancelDialog is not read.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            this.ViewModel.ContextAwareSearchTerm = string.Empty;

            return System.Threading.Tasks.Task.FromResult(true);
        }

        public override void OnResume()
        {
            base.OnResume();
            // AdjustNothing stops the keyboard from resizing the window on this page; OnPause
            // restores AdjustResize.
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
