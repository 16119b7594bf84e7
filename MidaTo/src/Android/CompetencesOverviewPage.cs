/*
 * Shows the user's competences in a list backed by the shared CompetenceViewModel singleton, with
 * pull-to-refresh, paging on scroll and tap-through to a details page. OnCreateView finds the
 * views and Initialize binds an adapter over ViewModel.Competencies. Handlers are attached and
 * detached through the AssignEvents and UnassignEvents overrides. Refresh and load-more both call
 * GetCompetencies, passing true on refresh and false on load-more. Each then pushes the view
 * model's list back into the adapter and copies its bottom-reached flag onto the list.
 */
using System;

using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Android.Adapters.CompetenceOverview;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class CompetencesOverviewPage : BasePage
	{
		private MidaToListView listView;
		private MidaToTextView headerTextView;

		private SwipeRefreshLayout swipeRefreshLayout;

		private CompetenceOverviewAdapter adapter;

		/// <summary>
		/// This is a singleton, so every handler here reads and writes the same Competencies
		/// collection.
		/// </summary>
		private CompetenceViewModel ViewModel => CompetenceViewModel.Instance;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = null;

			view = inflater.Inflate(Resource.Layout.competences_overview_page, null);

			listView = view.FindViewById<MidaToListView>(Resource.Id.listView);
			headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerTextView);
			swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);

			// Must run after the FindViewById calls, because it writes to headerTextView and
			// listView.
			Initialize();

			return view;
		}

		private void Initialize()
		{
			adapter = new CompetenceOverviewAdapter(Activity, ViewModel.Competencies);

			headerTextView.Text = ViewModelBase.StringService.MyCompetences;

			listView.Adapter = adapter;
		}

		/// <summary>
		/// Handlers are removed while the list reloads, so taps or load-more cannot act on a list
		/// being replaced. They are reattached before any error alert is shown.
		/// </summary>
		private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			UnassignEvents();

			listView.Enabled = false;

			// The adapter is refreshed whatever the status; the status is only checked afterwards,
			// to decide whether to alert.
			var result = await ViewModel.GetCompetencies(true, 0, 0);

			adapter.UpdateAll(ViewModel.Competencies);
			// Copying the flag tells the list whether more pages remain, so load-more stops once
			// the view model reports the end.
			listView.BottomReached = ViewModel.CompteneciesOverwiewBottomReached;

			swipeRefreshLayout.Refreshing = false;
			listView.Enabled = true;

			AssignEvents();

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
			}
		}

		private async void ListView_LoadMore(object sender, EventArgs e)
		{
			var result = await ViewModel.GetCompetencies(false, 0, 0);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
			}
			else
			{
				listView.BottomReached = ViewModel.CompteneciesOverwiewBottomReached;
				adapter.UpdateAll(ViewModel.Competencies);
			}

			// Cleared on both success and failure so the list can raise LoadMore again.
			listView.IsLoadMore = false;
		}

		private async void ListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ProgressManager.Message(LocalizationManager.Translate(StringResources.Loading));

			// e.Position indexes the view model's list directly, so adapter rows must keep the
			// order of ViewModel.Competencies.
			Competence competence = ViewModel.Competencies[e.Position];

			var result = await ViewModel.SetCurrentItemAsync(competence);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();

				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));

				return;
			}

			ProgressManager.End();

			// The navigation item is cleared only after the view model has accepted the item, just
			// before the details page is opened.
			MainPage.ShowedNavigationItem = null;
			NavigationManager.Forward(typeof(Pages.Mobile.CompetenceOverview.CompetenceDetailsPage));
		}

		protected override void AssignEvents()
		{
			listView.ItemClick += ListViewItemClick;
			listView.LoadMore += ListView_LoadMore;
			swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
		}

		protected override void UnassignEvents()
		{
			listView.ItemClick -= ListViewItemClick;
			listView.LoadMore -= ListView_LoadMore;
			swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
		}
	}
}
