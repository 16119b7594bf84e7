/*
 * Lists the tools in the view model's SelectedToolsCollection and is the step between searching
 * and moving them. Unticking a row's checkbox toggles that tool's selection, rebinds the list, and
 * goes back one page once nothing is selected. Tapping a row loads that tool before opening its
 * details, "select more" runs a search before returning to ToolsSearchPage, and the move button
 * opens MoveToolPage. Back navigation is replaced by clearing the back stack.
 */
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Android.Adapters;
using MidaTo.Shared.ViewModels;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Tools;
using MidaTo.Android.Managers;


namespace MidaTo.Android.Pages.Mobile.Tools
{
	class SelectedToolsPage : BasePage
	{
		#region Fields

		private ListView toolslistView;
		private MidaToButton moveToolsButton;
		private MidaToButton selectMoreButton;
		private ToolsSearchAdapter adapter;

		#endregion


		#region Properties

		public ToolsViewModel ViewModel
		{
			get { return ToolsViewModel.Instance; }
		}

		#endregion


		#region Method

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.View_Page_Tools_Selected, null);

			toolslistView = view.FindViewById<ListView>(Resource.Id.tools_listview);
			moveToolsButton = view.FindViewById<MidaToButton>(Resource.Id.select_moveTools_button);
			selectMoreButton = view.FindViewById<MidaToButton>(Resource.Id.select_moreTools_button);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			adapter = new ToolsSearchAdapter(Activity, ViewModel.SelectedToolsCollection);
			toolslistView.Adapter = adapter;
			ViewModel.LastSelectedToolsCollection = ViewModel.SelectedToolsCollection;
			// "Select more" shows only while some tools are still unselected, e.g. visible for 3
			// of 10 and hidden for 10 of 10.
			selectMoreButton.Visibility = ViewModel.SelectedToolsCollection.Count < ViewModel.ToolsCollection.Count ? ViewStates.Visible : ViewStates.Gone;
		}

		protected override void AssignEvents()
		{
			moveToolsButton.Click += MoveToolsButton_Click;
			selectMoreButton.Click += SelectMoreButton_Click;
			// These subscriptions need the adapter that Initialize creates, and UnassignEvents
			// detaches the same pairs.
			adapter.CheckBoxClick += Adapter_CheckBoxClick;
			adapter.ItemClick += Adapter_ItemClick;
		}

		protected override void UnassignEvents()
		{
			moveToolsButton.Click -= MoveToolsButton_Click;
			selectMoreButton.Click -= SelectMoreButton_Click;
			adapter.CheckBoxClick -= Adapter_CheckBoxClick;
			adapter.ItemClick -= Adapter_ItemClick;
		}

		/// <summary>
		/// e is the tapped row's index into SelectedToolsCollection; here the progress is ended
		/// only on the failure path.
		/// </summary>
		private async void Adapter_ItemClick(object sender, int e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));

			var result = await ViewModel.SetCurrentItemAsync(ViewModel.SelectedToolsCollection[e]);

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
			}
			else
			{
				NavigationManager.Forward(typeof(ToolsDetailsPage), false);
			}
		}

		private void Adapter_CheckBoxClick(object sender, int e)
		{
			// Selection is toggled by tool Id, then the adapter is repopulated from the collection
			// as it now stands.
			ViewModel.ChangeSelectedStateForTool(ViewModel.SelectedToolsCollection[e].Id);
			adapter.UpdateAll(ViewModel.SelectedToolsCollection);

			// An empty selection leaves nothing to show, so the page goes back one step.
			if (ViewModel.SelectedToolsCollection.Count == 0)
			{
				NavigationManager.Backward(false, 1);
			}

			selectMoreButton.Visibility = ViewModel.SelectedToolsCollection.Count < ViewModel.ToolsCollection.Count ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// No progress is shown during this search; on failure an alert is shown and the page stays
		/// put.
		/// </summary>
		private async void SelectMoreButton_Click(object sender, System.EventArgs e)
		{
			var result = await ViewModel.SearchToolsAsync();

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
			}
			else
			{
				NavigationManager.Forward(typeof(ToolsSearchPage), false);
			}
		}

		private void MoveToolsButton_Click(object sender, System.EventArgs e)
		{
			NavigationManager.Forward(typeof(MoveToolPage), false);
		}


		#endregion


		#region Override

		/// <summary>
		/// showCancelDialog is not used; the back stack is erased with 2 and true is returned at
		/// once.
		/// </summary>
		public override Task<bool> Backward(bool showCancelDialog = true)
		{
			NavigationManager.EraseBackStack(2);
			return Task.FromResult(true);
		}

		#endregion
	}
}
