/*
 * Shows the submitted forms held by the shared FormsViewModel singleton in a recycler list that
 * pages in more rows on scroll and reloads on swipe. OnCreateView looks up the views, and
 * Initialize builds the adapter over the view model's SubmittedForms collection. Every handler
 * that AssignEvents subscribes is removed again by UnassignEvents, so the swipe refresh can switch
 * off all interaction while it reloads. Tapping a row or the plus button loads data through the
 * view model first and navigates forward only when the call returns HTTP 200.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters.Forms;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Forms
{
	public class FormsSubmittedPage : BasePage, View.IOnAttachStateChangeListener
	{
		FrameLayout plusLayout;
		LoadMoreRecyclerView entriesListView;
		RelativeLayout btnAllSubmittedForms;
		FormsSubmittedRecyclerAdapter adapter;
		SwipeRefreshLayout swipeRefreshLayout;
		/// <summary>
		/// True while LoadMore awaits a page; it is always written together with adapter.IsLoading
		/// so the guard and the adapter agree.
		/// </summary>
		bool _isLoading;

		MidaToTextView txtButtonAllSubmitedFormsText;

		FormsViewModel ViewModel => FormsViewModel.Instance;
		/// <summary>
		/// Read from the singleton on each access; after a successful load the adapter's DataSource
		/// is set to it again, then NotifyDataSetChanged redraws the list.
		/// </summary>
		System.Collections.ObjectModel.ObservableCollection<Form> Forms => ViewModel.SubmittedForms;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.FormsSubmitted, null);
			view.AddOnAttachStateChangeListener(this);

			plusLayout = view.FindViewById<FrameLayout>(Resource.Id.plusLayout);
			entriesListView = view.FindViewById<LoadMoreRecyclerView>(Resource.Id.recyclerView);
			entriesListView.AddItemDecoration(new LoadMoreRecyclerView.SimpleDividerItemDecoration(Activity));
			btnAllSubmittedForms = view.FindViewById<RelativeLayout>(Resource.Id.btnAllSubmittedForms);
			swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
			txtButtonAllSubmitedFormsText = view.FindViewById<MidaToTextView>(Resource.Id.txtButtonAllSubmittedFormsText);

			// Must run before the view is used, because AssignEvents dereferences adapter, which
			// only InitializeEntries creates.
			Initialize();

			return view;
		}

		protected override void AssignEvents()
		{
			plusLayout.Click += PlusLayoutOnClick;
			btnAllSubmittedForms.Click += AllSubmittedForms_Click;
			swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
			adapter.OnItemClicked += Item_Click;
			entriesListView.OnLoadMore += LoadMore;
		}

		protected override void UnassignEvents()
		{
			plusLayout.Click -= PlusLayoutOnClick;
			btnAllSubmittedForms.Click -= AllSubmittedForms_Click;
			swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
			adapter.OnItemClicked -= Item_Click;
			entriesListView.OnLoadMore -= LoadMore;
		}

		private async void PlusLayoutOnClick(object sender, EventArgs e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			var vm = FormsViewModel.Instance;
			// Asks the view model to initialise a new form in its current mode; any status other
			// than 200 closes the spinner and shows the result, and only a 200 moves on to the
			// overview page.
			var result = await vm.GetInitializeAsync(vm.Mode, FormType.New);
			if (!(result.StatusCode == System.Net.HttpStatusCode.OK))
			{
				ProgressManager.End();
				AlertManager.ShowFromNavigation(result);
				return;
			}

			NavigationManager.Forward(typeof(FormsOverviewPage));
		}

		private void AllSubmittedForms_Click(object sender, EventArgs e)
		{
			NavigationManager.Forward(typeof(FormsSubmittedChangeFilterPage));
		}

		public void OnViewAttachedToWindow(View attachedView)
		{
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
		}

		async void Item_Click(int position)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			// The adapter's row position indexes straight into SubmittedForms, so the adapter's
			// rows must follow that collection's order.
			var result = await ViewModel.SetCurrentItemAsync(ViewModel.SubmittedForms[position]);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}
			// Runs only after the item was set successfully, just before FormsBasePage is opened.
			FormsBasePage.Erase();
			NavigationManager.Forward(typeof(FormsBasePage));
		}

		async void LoadMore()
		{
			// A call made while an earlier load is still awaited returns at once, except when the
			// view model already reports the bottom as reached.
			if (_isLoading && !ViewModel.SubmittedFormsOverwiewBottomReached)
			{
				return;
			}
			// Set before the await, so a scroll event during the request sees a load in flight.
			adapter.IsLoading = _isLoading = true;
			var result = await ViewModel.GetSubmittedFormsAsync();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				// Cleared on failure as well, so a later scroll can try again.
				adapter.IsLoading = _isLoading = false;
				return;
			}
			adapter.IsLoading = _isLoading = false;
			// For example, once SubmittedFormsOverwiewBottomReached is true, CanLoadMore becomes
			// false and the adapter is told no further page exists.
			adapter.CanLoadMore = !ViewModel.SubmittedFormsOverwiewBottomReached;
			adapter.DataSource = Forms;
			adapter.NotifyDataSetChanged();
		}

		async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			// While reloading, every handler is detached and the list is disabled, so no tap, page
			// load or second refresh can run against the collection being replaced.
			UnassignEvents();
			entriesListView.Enabled = false;
			var result = await ViewModel.GetSubmittedFormsAsync(true);
			swipeRefreshLayout.Refreshing = false;
			entriesListView.Enabled = true;
			// Handlers are reattached before the status check, so the page is usable again even
			// when the reload fails.
			AssignEvents();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}
			adapter.DataSource = Forms;
			adapter.NotifyDataSetChanged();
		}

		void Initialize()
		{
			InitializeBtnAllSubmittedForms();
			InitializeEntries();
		}

		void InitializeEntries()
		{
			adapter = new FormsSubmittedRecyclerAdapter(Forms);
			entriesListView.SetAdapter(adapter);
		}

		void InitializeBtnAllSubmittedForms()
		{
			btnAllSubmittedForms.Clickable = true;
			var lastText = LocalizationManager.Translate("ChangeSelection");

			txtButtonAllSubmitedFormsText.Text = lastText;
		}

		public override void OnResume()
		{
			base.OnResume();
			// While the page is shown, the keyboard pans the window rather than resizing it;
			// Window may be null, hence the conditional call.
			Activity.Window?.SetSoftInputMode(SoftInput.AdjustPan);
		}

		public override void OnPause()
		{
			base.OnPause();
			// Restores resize mode on pause, so other pages get the default keyboard behaviour
			// back.
			Activity.Window?.SetSoftInputMode(SoftInput.AdjustResize);
		}
	}

	
}
