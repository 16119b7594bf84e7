/*
 * Lists goods through the GoodsOverviewViewModel singleton, whose ContextAwareCollection returns
 * different data depending on CollectionContext. OnCreateView sets the context to Product before
 * building the adapter, so the list shows products. The category row switches the context to
 * ProductCategoryFilter and opens a shared selection page fed by callbacks into the same view
 * model. Search text, pull-to-refresh, item taps and the add button all go back through the view
 * model. A tap or add that succeeds resets GoodsRegistrationPage's stored scroll position and
 * navigates to that page.
 */
using System;

using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class GoodsOverviewPage : BasePage
	{
		private FrameLayout addButton;
		private MidaToFieldSelectView categorySection;
		private ListViewWithSearchField listView;

		GoodsOverviewViewModel viewModel => GoodsOverviewViewModel.Instance;

		public UniversalSelectProductsAdapter Adapter { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.goods_overview_page, null);
#pragma warning disable XA0030 // “listView”: Consolidate 'FindViewById' call(s)
			listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.list);
#pragma warning restore XA0030 // “listView”: Consolidate 'FindViewById' call(s)

			addButton = view.FindViewById<FrameLayout>(Resource.Id.addButton);



			// Must be set before the adapter below reads ContextAwareCollection; otherwise the
			// adapter would get whatever collection the last context selected.
			viewModel.CollectionContext = GoodsRegistrationCollectionContext.Product;

			categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);

			Adapter = new UniversalSelectProductsAdapter(Activity, viewModel.ContextAwareCollection);

			Initialize();

			return view;
		}

		protected void Initialize()
		{
			// If OnCreateView has not built an adapter yet, Initialize returns early and leaves
			// the list and the category row untouched.
			UniversalSelectProductsAdapter adapter = Adapter;

			if (adapter == null)
			{
				return;
			}

			listView.Adapter = adapter;

			CategorySection();
		}

		private void CategorySection()
		{
			// Falls back to the translated "All" text when no category is selected.
			categorySection.Value = string.Format("{0}", viewModel.SelectedCategory?.Name ?? LocalizationManager.Translate(StringResources.All));
		}

		protected override void AssignEvents()
		{
			listView.ItemClick += ListView_ItemClick;
			listView.Refresh += SwipeRefreshLayout_Refresh;
			listView.EditorAction += SearchEditText_EditorAction;

			listView.OnSearchTextChanged += OnSearchTextChanged;
			categorySection.RowClicked += CategorySection_RowClicked;
			addButton.Click += AddButtonOnClick;
		}

		protected override void UnassignEvents()
		{
			listView.ItemClick -= ListView_ItemClick;
			listView.Refresh -= SwipeRefreshLayout_Refresh;
			listView.EditorAction -= SearchEditText_EditorAction;

			listView.OnSearchTextChanged -= OnSearchTextChanged;
			categorySection.RowClicked -= CategorySection_RowClicked;
			addButton.Click -= AddButtonOnClick;
		}

		protected void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
		}

		/// <summary>
		/// Takes no parameters, matching the list's own Refresh event rather than an EventHandler.
		/// </summary>
		protected async void SwipeRefreshLayout_Refresh()
		{
			KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
			listView.Enabled = false;

			// Events stay detached while the collection reloads. They are reattached only after
			// Initialize rebinds the adapter, so no click or search reaches a half-updated list.
			UnassignEvents();

			await viewModel.RefreshContextAwareCollectionAsync();

			Adapter.UpdateAll(viewModel.ContextAwareCollection);

			Initialize();

			AssignEvents();

			listView.Refreshing = false;
			listView.Enabled = true;
		}

		protected async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);

			ProgressManager.Message(LocalizationManager.Translate(StringResources.Loading));

			// The position indexes ContextAwareCollection directly. The cast depends on the
			// current context holding GoodsItem entries.
			GoodsItemResult result = await viewModel.SetCurrentItemAsync((GoodsItem)viewModel.ContextAwareCollection[e.Position]);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();

				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));

				return;
			}

			// Resets the registration page's static scroll position before that page opens for the
			// chosen item.
			GoodsRegistrationPage.Erase();

			NavigationManager.Forward(typeof(GoodsRegistrationPage));
		}

		void CategorySection_RowClicked(object sender, EventArgs e)
		{
			// Switching the context makes ContextAwareCollection return categories for the
			// selection page. The notification type is set alongside it, and the view model itself
			// is handed over as pushListener.
			viewModel.CollectionContext = GoodsRegistrationCollectionContext.ProductCategoryFilter;
			viewModel.CurrentNotificationType = NotificationType.KeyboardT1220;

			// The selection page reports only a row position; the view model resolves it through
			// ContextAwareSelectedIndex within the current context.
			Action<int> action = position => viewModel.ContextAwareSelectedIndex = position;
			// The search callback stores the term, then returns the collection the view model
			// exposes after that change.
			SearchTermCallback searchTermCallback = searchTerm =>
			{
				viewModel.ContextAwareSearchTerm = searchTerm;
				return viewModel.ContextAwareCollection;
			};
			// Refresh failures are shown as an alert, but the current collection is still returned
			// to the selection page.
			RefreshCallback refreshCallback = async () =>
			{
				var result = await viewModel.RefreshContextAwareCollectionAsync();
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
				}

				return viewModel.ContextAwareCollection;
			};

			var adapter = new UniversalSelectAdapter(Activity, viewModel.ContextAwareCollection, Resource.Layout.universal_select_item)
			{
				SelectedId = viewModel.SelectedCategory?.Id ?? -1
			};

			NavigationManager.ForwardToUniversalSelectPage(
				action,
				adapter,
				searchTermCallback,
				refreshCallback,
				pushListener: viewModel);
		}

		void OnSearchTextChanged(string text)
		{
			// Setting the term changes the collection, so a new adapter is built over it instead
			// of updating the old one. No row is marked selected.
			viewModel.ContextAwareSearchTerm = text;

			Adapter = new UniversalSelectProductsAdapter(Activity, viewModel.ContextAwareCollection)
			{
				SelectedId = -1
			};
			listView.Adapter = Adapter;
		}

		async void AddButtonOnClick(object sender, EventArgs eventArgs)
		{
			ProgressManager.Message(LocalizationManager.Translate(StringResources.Loading));

			// A successful create opens the registration page with its scroll position reset, the
			// same way as tapping an existing item.
			GoodsItemResult result = await viewModel.CreateGoodsItemAsync();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();

				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));

				return;
			}

			GoodsRegistrationPage.Erase();

			NavigationManager.Forward(typeof(GoodsRegistrationPage));
		}
	}
}
