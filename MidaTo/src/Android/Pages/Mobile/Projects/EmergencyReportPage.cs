/*
 * Shows the emergency staff report as one list, not-accounted staff first and accounted staff
 * after them, built from the two lists on StaffViewModel. When the adapter reports a state toggle,
 * the page calls ChangeStaffStatus, works out the person's new row and animates a move there. When
 * no new row is found it rebinds the whole list instead. Tapping a person opens a details popup.
 */
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Adapters.Projects;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Shared.Models.EmergencyStaffList;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Pages.Popups;
using global::Android.Content;
using MidaTo.Android.Managers;
using MidaTo.Shared;

namespace MidaTo.Android.Pages.Mobile.Projects
{
	public class EmergencyReportPage:BasePage
	{
		private AndroidX.RecyclerView.Widget.RecyclerView reportRecyclerView;

		private StaffViewModel viewModel => StaffViewModel.Instance;
		private EmergencyReportAdapter mAdapter;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.EmergencyReport, null);

			this.reportRecyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.reportRecyclerView);

			Initialize();
			return view;
		}

		private void Initialize()
		{
			// The adapter gets both lists; it must be created here, before AssignEvents attaches
			// to its events.
			mAdapter = new EmergencyReportAdapter(Context, viewModel.NotAccountedStaffList, viewModel.AccountedStaffList);
			reportRecyclerView.SetAdapter(mAdapter);
			LinearLayoutManager layoutManager = new LinearLayoutManager(Context);
			reportRecyclerView.SetLayoutManager(layoutManager);
			var dividerItemDecoration = new DividerItemDecoration(Context, layoutManager.Orientation);
			reportRecyclerView.AddItemDecoration(dividerItemDecoration);
			mAdapter.NotifyDataSetChanged();
		}

		protected override void AssignEvents()
		{
			mAdapter.PersonStateChanged += AdapterOnPersonStateChanged;
			mAdapter.PersonItemClicked += Adapter_PersonItemClicked;
		}

		protected override void UnassignEvents()
		{
			mAdapter.PersonStateChanged -= AdapterOnPersonStateChanged;
			mAdapter.PersonItemClicked -= Adapter_PersonItemClicked;
		}

		private void AdapterOnPersonStateChanged(Staff staff, int position)
		{
			// The view model moves the person between the two lists, so both lookups below see the
			// new state.
			viewModel.ChangeStaffStatus(staff.Id);
			int index = -1;
			// Accounted rows come after all not-accounted rows, offset by one more. For example,
			// with 3 not-accounted people and the person at accounted index 0, the target row is 3
			// + 0 + 1 = 4.
			if (staff.LogicAttributeIsSelected)
			{
				var accountedIndex = viewModel.AccountedStaffList.IndexOf(staff);
				index = viewModel.NotAccountedStaffList.Count + accountedIndex + 1;
			}
			else
			{
				// If the person is not found in the not-accounted list, index stays -1 and the
				// full refresh below runs.
				index = viewModel.NotAccountedStaffList.IndexOf(staff);
			}

			if (index != -1)
			{
				// The data is swapped in before any notify call, so the positions given to the
				// adapter match the new lists.
				mAdapter.UpdateAll(viewModel.NotAccountedStaffList, viewModel.AccountedStaffList);
				mAdapter.NotifyItemMoved(position, index);
				if (position == 0)
				{
					// When the top row moves away, this keeps the list at its top.
					reportRecyclerView.ScrollToPosition(0);
				}
				// Both the old and new rows are rebound so their contents reflect the changed
				// state.
				mAdapter.NotifyItemChanged(index);
				mAdapter.NotifyItemChanged(position);
			}
			else
			{
				mAdapter.UpdateAll(viewModel.NotAccountedStaffList, viewModel.AccountedStaffList);
				mAdapter.NotifyDataSetChanged();
			}
		}

		private void Adapter_PersonItemClicked(Staff item)
		{
			StuffDetailsPopup popup = new StuffDetailsPopup(Activity, item);
			popup.Show();
		}
	}
}
