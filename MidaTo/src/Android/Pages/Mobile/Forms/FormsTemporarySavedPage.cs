/*
 * Lists the temporarily saved forms of the view model's current category, reusing the
 * submitted-forms layout and adapter. Rows come from ViewModel.CurrentCategory.TemporaryForms.
 * Pull-to-refresh reloads with GetTemporaryFormsAsync(true), while scrolling to the end pages in
 * with GetTemporaryFormsAsync(false), and each success reassigns the adapter's data source.
 * Tapping a form loads it into the view model and opens FormsBasePage. Going back steps the view
 * model's category back and resets the temporary filter.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters.Forms;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlertDialog = global::Android.App.AlertDialog;
using global::Android.App;
using MidaTo.Android.BroadcastReceivers;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models.PushNotifications;
using global::Android.Runtime;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Forms
{
    public class FormsTemporarySavedPage : BasePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        #region UIControls

        private MidaToTextView txtHeader;
        private LoadMoreRecyclerView entriesListView;
        private RelativeLayout btnAllSubmittedForms;

        #endregion

        #region Properties

        FormsSubmittedRecyclerAdapter adapter;
        private FormsViewModel ViewModel => FormsViewModel.Instance;

        private FormsFilter Filter => FormsViewModel.Instance.TempFilter;
        /// <summary>
        /// Read on every access, so after a fetch it returns whatever list the view model now
        /// holds.
        /// </summary>
        private IList<Form> Forms => ViewModel.CurrentCategory.TemporaryForms;
        private SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Guards LoadMore so repeated load-more events cannot start overlapping fetches.
        /// </summary>
        private bool _isLoading = false;

        #endregion

        #region BasePage

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_forms_submitted, null);
            view.AddOnAttachStateChangeListener(this);
            txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.FragmentFormsSubmittedTxtHeader);
            entriesListView = view.FindViewById<LoadMoreRecyclerView>(Resource.Id.FragmentFormsSubmittedEntriesListView);

            btnAllSubmittedForms = view.FindViewById<RelativeLayout>(Resource.Id.FragmentFormsSubmittedAllFormsBtnLayout);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.FragmentFormsSubmittedSwipeRefreshLayout);
            entriesListView.AddItemDecoration(new LoadMoreRecyclerView.SimpleDividerItemDecoration(Activity));
            Initialize();
            return view;
        }

        protected override void AssignEvents()
        {
            btnAllSubmittedForms.Click += AllSubmittedForms_Click;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            // adapter must already exist; Initialize creates it during OnCreateView.
            adapter.OnItemClicked += Item_Click;

            entriesListView.OnLoadMore += LoadMore;
        }

        protected override void UnassignEvents()
        {
            btnAllSubmittedForms.Click -= AllSubmittedForms_Click;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            adapter.OnItemClicked -= Item_Click;

            entriesListView.OnLoadMore -= LoadMore;
        }

        #endregion

        #region Events

        private void AllSubmittedForms_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(FormsTemporaryFilterPage));
        }

        public new void OnViewAttachedToWindow(View attachedView)
        {
        }
        public new void OnViewDetachedFromWindow(View detachedView)
        {
        }

        private async void Item_Click(int position)
        {
            // Events are detached so further taps are ignored while the form loads. They are
            // reattached only on failure, because success leaves the page.
            UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // Indexes the view model's list directly; this matches the adapter rows because the
            // adapter is fed the same Forms list.
            var currResult = await ViewModel.SetCurrentItemAsync(ViewModel.CurrentCategory.TemporaryForms[position]);
            if (currResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AssignEvents();
                ProgressManager.End();
                AlertManager.Show(currResult.Title, currResult.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            FormsBasePage.Erase();
            NavigationManager.Forward(typeof(FormsBasePage));
            return;
        }

        private async void LoadMore()
        {
            if (_isLoading)
            {
                return;
            }
            // The adapter's IsLoading is kept equal to the local guard in every path.
            adapter.IsLoading = _isLoading = true;
            var result = await ViewModel.GetTemporaryFormsAsync(false);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                // Clearing the guard on failure lets the next scroll to the end retry.
                adapter.IsLoading = _isLoading = false;
                return;
            }
            adapter.DataSource = Forms;
            adapter.IsLoading = _isLoading = false;
            // Paging stays on until the view model reports that the bottom was reached.
            adapter.CanLoadMore = !ViewModel.TemporaryFormsOverwiewBottomReached;
            adapter.NotifyDataSetChanged();
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // List events are detached while the list is replaced. They are reattached before the
            // status check so they return on failure too.
            UnassignEvents();
            entriesListView.Enabled = false;
            var result = await ViewModel.GetTemporaryFormsAsync(true);
            swipeRefreshLayout.Refreshing = false;
            entriesListView.Enabled = true;
            AssignEvents();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            adapter.DataSource = Forms;
            adapter.NotifyDataSetChanged();
        }

        #endregion

        #region Methods

        public override async Task<bool> Backward(bool showCancelDialog = true)
        {
            // Steps the view model's category back and clears the temporary filter before
            // reporting that back navigation may proceed.
            await ViewModel.BackCategory();
            ViewModel.ResetTempFormsFilter();
            return await Task.FromResult(true);
        }
        #endregion

        private void Initialize()
        {
            InitializeHeader();
            InitializeBtnAllSubmittedForms();
            InitializeEntries();
        }

        private void InitializeEntries()
        {
            adapter = new FormsSubmittedRecyclerAdapter(Forms);
            entriesListView.SetAdapter(adapter);
            // Paging starts off; only LoadMore sets CanLoadMore from the view model afterwards.
            adapter.CanLoadMore = false;
        }

        private void InitializeBtnAllSubmittedForms()
        {
        }

        private void InitializeHeader()
        {
            txtHeader.Text = ViewModel.CurrentCategory.Name;
        }

        public override void OnResume()
        {
            base.OnResume();
            // While this page is resumed the keyboard does not resize or pan the window; OnPause
            // restores StateUnspecified with AdjustResize.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.StateUnspecified | SoftInput.AdjustResize);
        }
    }
}
