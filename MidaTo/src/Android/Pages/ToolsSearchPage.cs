/*
 * Lists tools from ToolsViewModel, filtered by a search term, a category and a location, with
 * paging, pull-to-refresh and a checkbox selection that feeds the selected-tools and move-tools
 * pages. The static scroll fields are saved when the list detaches and restored when it
 * reattaches, so coming back to the page keeps the scroll position until Erase clears it. When
 * ToolsDetailsPage.ToolsID holds an id, Initialize scrolls that tool into the middle of the list
 * once. Handlers are attached in AssignEvents and detached in UnassignEvents, and a
 * pull-to-refresh detaches all of them while its request runs. TryCancel and ForceCancel decide
 * how back navigation treats the selection, based on the page that back leads to and on how many
 * tools are selected.
 */
using System;
using System.Linq;

using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Android.Adapters;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
	public class ToolsSearchPage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		/// <summary>
		/// Written in OnViewDetachedFromWindow and read in OnViewAttachedToWindow, so the values
		/// outlive a single view instance.
		/// </summary>
		public static int ScrollPosition { get; set; }
		public static int ScrollPositionOffset { get; set; }

		#region Properties

		public ToolsViewModel ViewModel => ToolsViewModel.Instance;

		#endregion

		#region Controls

		private MidaToListView listView;
		private LinearLayout searchSection;
		private ToolsSearchAdapter adapter;
		private MidaToEditText searchEditText;
		private FrameLayout searchProgressPanel;
		private SwipeRefreshLayout swipeRefreshLayout;
		private MidaToFieldSelectView categorySection;
		private MidaToFieldSelectView locationSection;
		private FrameLayout footerPanelSection;
		private FrameLayout crossFrameLayout;
		private MidaToButton selectedButton;
		private MidaToButton moveToolsButton;

		#endregion

		#region Initialize Methods

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate(Resource.Layout.ToolsSearchLayout, null);

			categorySection = rootView.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);
			locationSection = rootView.FindViewById<MidaToFieldSelectView>(Resource.Id.locationSection);
			searchSection = rootView.FindViewById<LinearLayout>(Resource.Id.searchSection);
			searchEditText = rootView.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
			swipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
			searchProgressPanel = rootView.FindViewById<FrameLayout>(Resource.Id.searchProgressPanel);
			crossFrameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.crossFrameLayout);
			listView = rootView.FindViewById<MidaToListView>(Resource.Id.generalListView);
			// Registers this page so the attach and detach callbacks below save and restore the
			// scroll position.
			listView.AddOnAttachStateChangeListener(this);
			footerPanelSection = rootView.FindViewById<FrameLayout>(Resource.Id.footerPanelSection);
			selectedButton = rootView.FindViewById<MidaToButton>(Resource.Id.selectedButton);
			moveToolsButton = rootView.FindViewById<MidaToButton>(Resource.Id.moveToolsButton);

			// The list shows this text view whenever the adapter has no rows.
			listView.EmptyView = rootView.FindViewById<MidaToTextView>(Resource.Id.emptyViewText);

			Initialize();

			return rootView;
		}

		protected void Initialize()
		{
			// Filter values and the search text are set before the adapter exists, and the footer
			// is refreshed last because it depends on the selection count.
			CategorySection();
			LocationSection();

			searchEditText.Text = ViewModel.ToolSearchTerm;
			UpdateCrossSection();

			adapter = new ToolsSearchAdapter((MidaToActivityBase)Activity, ViewModel.ToolsCollection);
			listView.Adapter = adapter;

			// A value of -1 means no tool to return to, and resetting it right away makes the
			// centering happen only once.
			if (ToolsDetailsPage.ToolsID > -1)
			{
				Tool item = ViewModel.ToolsCollection.FirstOrDefault(p => p.Id == ToolsDetailsPage.ToolsID);
				ToolsDetailsPage.ToolsID = -1;

				if (item != null)
				{
					 // The call is posted because MeasuredHeight is 0 until layout has run. If the
					 // height is 1000 px and DpToPx(111) returns 333, the top offset is 1000/2 -
					 // 333/2 = 500 - 166 = 334 with integer division.
					 listView.Post(() => listView.SetSelectionFromTop(ViewModel.ToolsCollection.IndexOf(item), listView.MeasuredHeight / 2 - ValueConverterManager.DpToPx(111) / 2));
				}
			}

			FooterSection();
		}

		protected override void AssignEvents()
		{
			crossFrameLayout.Click += CrossFrameLayout_Click;
			categorySection.RowClicked += CategorySection_RowClicked;
			locationSection.RowClicked += LocationSection_RowClicked;
			adapter.ItemClick += Adapter_ItemClick;
			adapter.CheckBoxClick += Adapter_CheckBoxClick;
			listView.LoadMore += ListView_LoadMore;
			searchEditText.EditorAction += SearchEditText_EditorAction;
			searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
			swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
			selectedButton.Click += SelectedButton_Click;
			moveToolsButton.Click += MoveToolsButton_Click;
			// Searches that the view model finishes on its own also reach the list through this
			// subscription.
			ViewModel.SearchComplited += ViewModel_SearchComplited;
		}
		
		protected override void UnassignEvents()
		{
			crossFrameLayout.Click -= CrossFrameLayout_Click;
			categorySection.RowClicked -= CategorySection_RowClicked;
			locationSection.RowClicked -= LocationSection_RowClicked;
			adapter.ItemClick -= Adapter_ItemClick;
			adapter.CheckBoxClick -= Adapter_CheckBoxClick;
			listView.LoadMore -= ListView_LoadMore;
			searchEditText.EditorAction -= SearchEditText_EditorAction;
			searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
			swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
			selectedButton.Click -= SelectedButton_Click;
			moveToolsButton.Click -= MoveToolsButton_Click;
			ViewModel.SearchComplited -= ViewModel_SearchComplited;
		}

		
		/// <summary>
		/// Hides the search spinner and reloads the adapter from the view model's current
		/// collection.
		/// </summary>
		private void ViewModel_SearchComplited(object sender, EventArgs e)
		{
			searchProgressPanel.Visibility = ViewStates.Gone;
			adapter.UpdateAll(ViewModel.ToolsCollection);
		}

		protected async void CrossFrameLayout_Click(object sender, EventArgs e)
		{
			// Clearing the text also raises AfterTextChanged, which hides the cross button. A new
			// search runs only if the stored term was not already empty.
			searchEditText.Text = string.Empty;

			if (ViewModel.ToolSearchTerm != searchEditText.Text)
			{
				ViewModel.ToolSearchTerm = searchEditText.Text;
				searchProgressPanel.Visibility = ViewStates.Visible;
				MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.SearchToolsAsync(true, 0, 0);

				// On failure the adapter keeps its previous rows, and only the alert is shown.
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					searchProgressPanel.Visibility = ViewStates.Gone;
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
					return;
				}

				searchProgressPanel.Visibility = ViewStates.Gone;
				adapter.UpdateAll(ViewModel.ToolsCollection);
			}
		}

		private void UpdateCrossSection()
		{
			// The cross button is shown only while the search box holds at least one character.
			if (string.IsNullOrEmpty(searchEditText.Text))
			{
				crossFrameLayout.Visibility = ViewStates.Gone;
			}
			else
			{
				crossFrameLayout.Visibility = ViewStates.Visible;
			}
		}

		private void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			UpdateCrossSection();
		}

		private void CategorySection_RowClicked(object sender, EventArgs e)
		{

			ViewModel.CollectionContext = ToolsCollectionContext.Category;
			// When no category is chosen, -1 is passed as the selected id to the selection page.
			UniversalSelectPage(ViewModel.CurrentCategorie != null ? ViewModel.CurrentCategorie.Id : -1);
		}

		private void LocationSection_RowClicked(object sender, EventArgs e)
		{
			ViewModel.CollectionContext = ToolsCollectionContext.Location;
			UniversalSelectPage(ViewModel.CurrentLocation != null ? ViewModel.CurrentLocation.Id : -1);
		}

		protected async void ListView_LoadMore(object sender, EventArgs e)
		{
			MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.SearchToolsAsync(false, 0, 0);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
			}
			else
			{
				// BottomReached is updated only on success, so a failed page load leaves paging
				// able to try again.
				listView.BottomReached = ViewModel.ToolsOverwiewBottomReached;
				adapter.UpdateAll(ViewModel.ToolsCollection);
			}
			// Cleared in both branches, so the list can ask for another page after success or
			// failure.
			listView.IsLoadMore = false;
		}

		protected async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			// IME actions other than Search are ignored, so typing alone never starts a search.
			if (e.ActionId == ImeAction.Search)
			{
				ViewModel.ToolSearchTerm = searchEditText.Text;
				searchProgressPanel.Visibility = ViewStates.Visible;
				MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.SearchToolsAsync(true, 0, 0);

				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					searchProgressPanel.Visibility = ViewStates.Gone;
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
					return;
				}

				searchProgressPanel.Visibility = ViewStates.Gone;
				adapter.UpdateAll(ViewModel.ToolsCollection);
			}
		}

		protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			// Detaching every handler during the request keeps clicks, searches and
			// SearchComplited from acting on the list at the same time. They are attached again
			// after the spinner stops, whatever the result.
			UnassignEvents();
			MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.SearchToolsAsync(true, 0, 0);

			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				adapter.UpdateAll(ViewModel.ToolsCollection);
			}
			else
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
			}

			swipeRefreshLayout.Refreshing = false;
			AssignEvents();
		}
		private void Adapter_CheckBoxClick(object sender, int e)
		{
			// e is the row position in ToolsCollection. The footer is recomputed so its count and
			// visibility follow the toggle.
			ViewModel.ChangeSelectedStateForTool(ViewModel.ToolsCollection[e].Id);
			FooterSection();
		}

		private async void Adapter_ItemClick(object sender, int e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			// The chosen tool is loaded into the view model before ToolsDetailsPage opens. On
			// failure the progress message is ended and the page stays put.
			MidaTo.Shared.Models.Results.BaseResult tollDetailsResult = await ViewModel.SetCurrentItemAsync(ViewModel.ToolsCollection[e]);

			if (tollDetailsResult.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(tollDetailsResult.Title, tollDetailsResult.Error, LocalizationManager.Translate("Ok"));
				return;
			}

			NavigationManager.Forward(typeof(ToolsDetailsPage));
		}

		private void SelectedButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Forward(typeof(Mobile.Tools.SelectedToolsPage));
		}

		private void MoveToolsButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Forward(typeof(Mobile.Tools.MoveToolPage));
		}

		private void CategorySection()
		{
			categorySection.Value = ViewModel.CurrentCategorie != null ? ViewModel.CurrentCategorie.Name : null;
		}

		private void LocationSection()
		{
			locationSection.Value = ViewModel.CurrentLocation != null ? ViewModel.CurrentLocation.Name : null;
		}

		private void FooterSection()
		{
			// A count of 0 hides the whole footer. Otherwise the count is formatted into the
			// translated CountSelected text.
			int count = ViewModel.SelectedToolsCount;

			selectedButton.Text = string.Format(LocalizationManager.Translate("CountSelected"), count);
			footerPanelSection.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		protected void UniversalSelectPage(int id)
		{
			// CollectionContext must already be set by the caller, because ContextAwareCollection
			// and the selection callbacks below depend on it.
			Action<int> setSelectedIndex = (int position) => ViewModel.ContextAwareSelectedIndex = position;

			// Each search on the selection page stores the term in the view model and returns the
			// collection the view model then exposes.
			SearchTermCallback search = (string searchTerm) =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			};

			// The collection is returned even after a failed refresh, so the selection page keeps
			// showing data after the alert.
			RefreshCallback refreshRequest = async () =>
			{
				MidaTo.Shared.Models.Results.BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}

				return ViewModel.ContextAwareCollection;
			};

			UniversalSelectAdapter adapter = new UniversalSelectAdapter((MidaToActivityBase)Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectRowLayout);
			adapter.SelectedId = id;
			NavigationManager.ForwardToUniversalSelectPage(setSelectedIndex, adapter, search, refreshRequest);
		}

		public override async System.Threading.Tasks.Task<bool> TryCancel(bool showDialog)
		{
			// A TaskCompletionSource lets the answer from the dialog's callbacks become the result
			// of this method.
			System.Threading.Tasks.TaskCompletionSource<bool> tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();

			// Back leads to the move or selected-tools page: with nothing selected the back-stack
			// entry is erased, otherwise only the latest selection is undone. Both paths allow the
			// cancel.
			if (NavigationManager.BackwardPageType == typeof(Mobile.Tools.MoveToolPage)
				|| NavigationManager.BackwardPageType == typeof(Mobile.Tools.SelectedToolsPage))
			{
				if (ViewModel.SelectedToolsCount == 0)
				{
					NavigationManager.EraseBackStack(1);
					tcs.SetResult(true);
				}
				else
				{
					ViewModel.CancelLatestSelection();

					tcs.SetResult(true);
				}
			}
			else
			{
				// With a selection and no dialog allowed, the cancel is refused. With no
				// selection, the move is cancelled and the page may close.
				if (ViewModel.SelectedToolsCount > 0)
				{
					if (showDialog)
					{
						AlertManager.Show(
									LocalizationManager.Translate("Warning"),
									LocalizationManager.Translate("RegisterNotSavedAlert"),
									LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
									() =>
									{
										ViewModel.CancelMoveTools();
										ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
										// The flag is cleared in both dialog callbacks, so a later
										// cancel attempt can proceed whichever answer is given.
										TryCancelInProgress = false;
										tcs.SetResult(true);
									},
									() =>
									{
										TryCancelInProgress = false;
										tcs.SetResult(false);
									});
					}
					else
					{
						tcs.SetResult(false);
					}
				}
				else
				{
					ViewModel.CancelMoveTools();
					tcs.SetResult(true);
				}
			}

			return await tcs.Task;
		}

		/// <summary>
		/// Follows TryCancel's branches without asking the user and always reports success, even
		/// cancelling the move when tools are selected.
		/// </summary>
		public override System.Threading.Tasks.Task<bool> ForceCancel()
		{
			if (NavigationManager.BackwardPageType == typeof(Mobile.Tools.MoveToolPage)
				|| NavigationManager.BackwardPageType == typeof(Mobile.Tools.SelectedToolsPage))
			{
				if (ViewModel.SelectedToolsCount == 0)
				{
					NavigationManager.EraseBackStack(1);
				}
				else
				{
					ViewModel.CancelLatestSelection();
				}
			}
			else
			{
				ViewModel.CancelMoveTools();
			}

			return System.Threading.Tasks.Task.FromResult(true);
		}
		#endregion

		public override void OnResume()
		{
			base.OnResume();
			// The window does not resize for the keyboard while this page is shown, and OnPause
			// restores AdjustResize.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
		}

		public override void OnPause()
		{
			base.OnPause();
			Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
		}

        public void OnViewAttachedToWindow(View attachedView)
        {
			// Posted so the saved position is applied after the reattached list has laid out.
			attachedView.Post(() => listView.SetSelectionFromTop(ScrollPosition, ScrollPositionOffset));
		}

        public void OnViewDetachedFromWindow(View detachedView)
        {
			if (listView.ChildCount > 0)
			{
				var firstItemPosition = listView.FirstVisiblePosition;
				var firstItem = listView.GetChildAt(0);
				// The offset is the first child's top minus the list's top padding. For example, a
				// top of 20 with padding of 32 gives -12, meaning that row is 12 px scrolled off.
				var offset = firstItem == null ? 0 : firstItem.Top - listView.PaddingTop;

				ScrollPosition = firstItemPosition;
				ScrollPositionOffset = offset;
			}
			else
			{
				// With no visible rows the next attach scrolls to the top.
				ScrollPosition = 0;
				ScrollPositionOffset = 0;
			}
		}

		/// <summary>
		/// Resets the saved position so the next attach starts at the top of the list.
		/// </summary>
		public static void Erase()
		{
			ScrollPosition = 0;
			ScrollPositionOffset = 0;
		}
    }
}
