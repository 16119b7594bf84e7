/*
 * Shows a pageable list of remarks for MachinesOverviewViewModel.CurrentItem, with load-more,
 * pull-to-refresh and a period picker. Each reload goes through GetRemarksAsync, which is expected
 * to update CurrentItem.Remarks and RemarksBottomReached. Those two values are then pushed into
 * the adapter, which keeps the list and the end-of-data flag in step with the view model.
 */
using global::Android.Views;
using MidaTo.Android.Adapters.Machines;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.ViewModels;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Machines {
  public class MachineRemarksListPage : BasePage {
    private MidaToTextView titleTextView;
    private MidaToTextView periodNameTextView;
    private global::Android.Widget.FrameLayout closeFrame;
    private global::Android.Widget.LinearLayout changePeriodFrame;
    private SwipeRefreshLayout swipeRefreshLayout;
    private SDLoadMoreRecyclerView listView;
    /// <summary>
    /// Created in Initialize. AssignEvents subscribes to its LoadMore event, so the adapter must
    /// exist before handlers are attached.
    /// </summary>
    private MachineRemarksListAdapter adapter;

    private MachinesOverviewViewModel ViewModel => MachinesOverviewViewModel.Instance;
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState) {
      View view = inflater.Inflate(Resource.Layout.machine_remarks_list_page, null);
      titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_remarks_header_title_text);
      periodNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_remarks_header_sub_title_text);
      closeFrame = view.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.machine_overtime_filter_close);
      changePeriodFrame = view.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.machine_remarks_change_period);
      swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.machine_remarks_swiperefresh);
      listView = view.FindViewById<SDLoadMoreRecyclerView>(Resource.Id.machines_list_view);
      Initialize();
      return view;
    }

    private void Initialize() {
      titleTextView.Text = LocalizationManager.Translate("MachineRemarks");
      periodNameTextView.Text = ViewModel.CurrentItem.RemarksFilter.Period.Name;
      // Starts from the remarks already loaded on CurrentItem and carries over its bottom-reached
      // flag.
      adapter = new MachineRemarksListAdapter(ViewModel.CurrentItem.Remarks, listView) {
        IsBottomReached = ViewModel.CurrentItem.RemarksBottomReached
      };
      listView.SetAdapter(adapter);
    }

    /// <summary>
    /// Calls GetRemarksAsync with default arguments. On failure, IsLoadMore is cleared only once
    /// the alert is dismissed. On success, the bottom flag is updated first and the adapter then
    /// gets the whole CurrentItem.Remarks list.
    /// </summary>
    private async void Adapter_LoadMore(object sender, System.EventArgs e) {
      MachineRemarksResult result = await ViewModel.GetRemarksAsync();
      if (result.StatusCode != System.Net.HttpStatusCode.OK)
        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), delegate () {
          adapter.IsLoadMore = false;
        });
      else {
        adapter.IsBottomReached = ViewModel.CurrentItem.RemarksBottomReached;
        adapter.IsLoadMore = false;
        adapter.UpdateAll(ViewModel.CurrentItem.Remarks);
      }
    }

    /// <summary>
    /// Handlers are detached and the list disabled while GetRemarksAsync(true) runs, so no
    /// load-more, period change or second refresh can start during the request. Both branches
    /// reattach them. On failure the adapter keeps its old contents.
    /// </summary>
    private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e) {
      UnassignEvents();
      listView.Enabled = false;
      MachineRemarksResult result = await ViewModel.GetRemarksAsync(true);
      swipeRefreshLayout.Refreshing = false;
      listView.Enabled = true;
      if (result.StatusCode != System.Net.HttpStatusCode.OK) {
        AssignEvents();
        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
      } else {
        adapter.IsBottomReached = ViewModel.CurrentItem.RemarksBottomReached;
        adapter.UpdateAll(ViewModel.CurrentItem.Remarks);
        AssignEvents();
      }
    }

    /// <summary>
    /// The callback replaces the period just as the filter page does, from a new object with From
    /// and To set only for CustomPeriod. It reloads with GetRemarksAsync(true, 20) and updates the
    /// adapter. After that it ends the progress message and leaves the picker whether or not the
    /// request succeeded.
    /// </summary>
    private void ChangePeriodFrame_Click(object sender, System.EventArgs e) {
      var callback = new DatePeriodCallback(async delegate (System.DateTime start, System.DateTime end, Shared.Models.WorkHours.PeriodType periodType) {
        ProgressManager.Message(LocalizationManager.Translate("Loading"));
        ViewModel.CurrentItem.RemarksFilter.Period = new Shared.Models.WorkHours.Period { Type = periodType };
        if (periodType == Shared.Models.WorkHours.PeriodType.CustomPeriod) {
          ViewModel.CurrentItem.RemarksFilter.Period.From = start;
          ViewModel.CurrentItem.RemarksFilter.Period.To = end;
        }
        MachineRemarksResult result = await ViewModel.GetRemarksAsync(true, 20);
        if (result.StatusCode != System.Net.HttpStatusCode.OK) {
          AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), delegate () {
            adapter.IsLoadMore = false;
          });
        } else {
          adapter.IsBottomReached = ViewModel.CurrentItem.RemarksBottomReached;
          adapter.IsLoadMore = false;
          adapter.UpdateAll(ViewModel.CurrentItem.Remarks);
        }
        ProgressManager.End();
        NavigationManager.Backward(false);
      });
      NavigationManager.ForwardToChangePeriodPage(ViewModel.CurrentItem.RemarksFilter.Periods, callback);
    }

    private void CloseFrame_Click(object sender, System.EventArgs e) {
      NavigationManager.Backward(false);
    }

    /// <summary>
    /// The refresh handler detaches and reattaches through this pair, so it must cover every
    /// control event the page uses.
    /// </summary>
    protected override void AssignEvents() {
      closeFrame.Click += CloseFrame_Click;
      changePeriodFrame.Click += ChangePeriodFrame_Click;
      swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
      adapter.LoadMore += Adapter_LoadMore;
    }

    protected override void UnassignEvents() {
      closeFrame.Click -= CloseFrame_Click;
      changePeriodFrame.Click -= ChangePeriodFrame_Click;
      swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
      adapter.LoadMore -= Adapter_LoadMore;
    }
  }
}
