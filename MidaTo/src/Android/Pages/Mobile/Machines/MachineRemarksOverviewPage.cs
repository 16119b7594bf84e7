/*
 * Shows the remarks overview held in MachinesViewModel.Remarks, headed by the period and machine
 * from the shared RemarksFilter. The list supports load-more and pull-to-refresh through
 * GetRemarksOverviewAsync. Tapping a report opens the log entry page. "Change selection" opens
 * MachineRemarksFilterPage, which edits the same singleton filter and reloads the overview.
 */
using global::Android.Views;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Machines;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.ViewModels;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Machines {
  public class MachineRemarksOverviewPage : BasePage {
    private MidaToTextView titleTextView;
    private MidaToTextView periodTextView;
    private MidaToTextView changePeriodTextView;
    private global::Android.Widget.FrameLayout changePeriodFrame;
    private SwipeRefreshLayout swipeRefreshLayout;
    private SDLoadMoreRecyclerView listView;
    MachineRemarksOverviewAdapter adapter;

    private MachinesViewModel ViewModel => MachinesViewModel.Instance;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState) {
      View view = inflater.Inflate(Resource.Layout.machine_remarks_overview_page, null);
      titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_remarks_header_title_text);
      periodTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_remarks_header_period_text);
      changePeriodTextView = view.FindViewById<MidaToTextView>(Resource.Id.machine_remarks_change_period_text);
      changePeriodFrame = view.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.machine_remarks_change_period);
      swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.machine_remarks_swiperefresh);
      listView = view.FindViewById<SDLoadMoreRecyclerView>(Resource.Id.machines_list_view);
      Initialize();
      return view;
    }

    private void Initialize() {
      titleTextView.Text = LocalizationManager.Translate("MachineRemarks");
      string machine = ViewModel.RemarksFilter.MachineDisplay;
      string period = ViewModel.RemarksFilter.PeriodDisplay;
      // Puts the period first and the machine second, joined by a comma and a space.
      periodTextView.Text = $"{period}, {machine}";
      changePeriodTextView.Text = LocalizationManager.Translate("ChangeSelection");

      adapter = new MachineRemarksOverviewAdapter(ViewModel.Remarks, listView) {
        IsBottomReached = ViewModel.RemarksBottomReached,
      };
      listView.SetAdapter(adapter);
    }

    /// <summary>
    /// Passes false to GetRemarksOverviewAsync, where a refresh passes true. On failure, IsLoadMore
    /// is cleared only when the alert is dismissed.
    /// </summary>
    private async void Adapter_LoadMore(object sender, System.EventArgs e) {
      BaseResult result = await ViewModel.GetRemarksOverviewAsync(false);
      if (result.StatusCode != System.Net.HttpStatusCode.OK)
        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), delegate () {
          adapter.IsLoadMore = false;
        });
      else {
        adapter.IsBottomReached = ViewModel.RemarksBottomReached;
        adapter.IsLoadMore = false;
        adapter.UpdateAll(ViewModel.Remarks);
      }
    }
    /// <summary>
    /// Indexes ViewModel.Remarks by the adapter position, which relies on the adapter showing that
    /// same list in the same order, as UpdateAll supplies it. The report is switched to Logs mode
    /// and the current-report call is awaited before navigating.
    /// </summary>
    private async void Adapter_ItemClick(object sender, MachinesOverviewAdapter.AdapterItemClickEventArgs e) {
      MachineReport report = ViewModel.Remarks[e.Position];
      report.Mode = MachineReportMode.Logs;
      await ViewModel.SetCurrentMachineReportAsync(report);
      NavigationManager.Forward(typeof(MachineNewLogEntryPage), false, null, false);
    }

    /// <summary>
    /// Handlers are detached and the list disabled during GetRemarksOverviewAsync(true), so
    /// load-more or item taps cannot act on the list mid-reload. Both branches reattach them, and a
    /// failure leaves the adapter unchanged.
    /// </summary>
    private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e) {
      UnassignEvents();
      listView.Enabled = false;
      BaseResult result = await ViewModel.GetRemarksOverviewAsync(true);
      swipeRefreshLayout.Refreshing = false;
      listView.Enabled = true;
      if (result.StatusCode != System.Net.HttpStatusCode.OK) {
        AssignEvents();
        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
      } else {
        adapter.IsBottomReached = ViewModel.RemarksBottomReached;
        adapter.UpdateAll(ViewModel.Remarks);
        AssignEvents();
      }
    }
    /// <summary>
    /// Opens the filter page on the same singleton filter. Its OK button reloads ViewModel.Remarks
    /// before returning here.
    /// </summary>
    private void ChangePeriodFrame_Click(object sender, System.EventArgs e) {
      NavigationManager.Forward(typeof(MachineRemarksFilterPage), false, null, false);
    }
    protected override void AssignEvents() {
      changePeriodFrame.Click += ChangePeriodFrame_Click;
      swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
      adapter.ItemClick += Adapter_ItemClick;
      adapter.LoadMore += Adapter_LoadMore;
    }

    protected override void UnassignEvents() {
      changePeriodFrame.Click -= ChangePeriodFrame_Click;
      swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
      adapter.ItemClick -= Adapter_ItemClick;
      adapter.LoadMore -= Adapter_LoadMore;
    }
  }
}
