/*
 * Lets the user edit the machine remarks filter held on the shared MachinesViewModel singleton,
 * then reloads the remarks overview with it. The machine and period rows show the filter's current
 * values, and each row opens a picker page whose callbacks write the choice straight back into the
 * view model. OK applies the filter and fetches the overview. Close and cancel call
 * CancelRemarksFilter first. Handlers are attached in AssignEvents and detached in UnassignEvents,
 * and both must touch the same four controls.
 */
using global::Android.Views;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Machines {
  public class MachineRemarksFilterPage : BaseCancalablePage {
    private MidaToFieldSelectView machineSection;
    private MidaToFieldSelectView periodSection;
    private MidaToTextView headerTextView;
    private MidaToButton okBtn;
    private global::Android.Widget.FrameLayout closeFrame;

    /// <summary>
    /// Calls CancelRemarksFilter on the view model before handing over to the base cancel, so the
    /// filter-side cancel runs whatever the base call returns.
    /// </summary>
    public override async System.Threading.Tasks.Task<bool> TryCancel(bool showDialog = true) {
      ViewModel.CancelRemarksFilter();
      return await base.TryCancel(showDialog);
    }

    /// <summary>
    /// Both properties read the singleton on every access, so this page, its picker callbacks and
    /// other pages all work on one RemarksFilter object.
    /// </summary>
    private MachinesViewModel ViewModel => MachinesViewModel.Instance;
    protected MachineRemarksFilter Filter => ViewModel.RemarksFilter;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState) {
      View view = inflater.Inflate(Resource.Layout.machine_remarks_filter, null);
      machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machine_remarks_filter_select_machine);
      periodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machine_overtime_filter_select_period);
      headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.main_header_text);
      okBtn = view.FindViewById<MidaToButton>(Resource.Id.machine_overtime_filter_button_ok);
      closeFrame = view.FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.machine_overtime_filter_close);
      Initialize();
      return view;
    }

    /// <summary>
    /// Runs from OnCreateView, so the rows show the filter as it stands when the view is created.
    /// </summary>
    private void Initialize() {
      machineSection.Value = Filter.MachineDisplay;
      periodSection.Value = Filter.Period.Name;
    }

    /// <summary>
    /// The picker callback replaces Period with a new object of the chosen type. From and To are
    /// copied only for CustomPeriod, so a preset type carries nothing but Type. It then navigates
    /// back off the picker.
    /// </summary>
    private void PeriodSection_RowClicked(object sender, System.EventArgs e) {
      var callback = new DatePeriodCallback(delegate (System.DateTime start, System.DateTime end, PeriodType periodType) {
        ViewModel.RemarksFilter.Period = new Period { Type = periodType };
        if (periodType == PeriodType.CustomPeriod) {
          ViewModel.RemarksFilter.Period.From = start;
          ViewModel.RemarksFilter.Period.To = end;
        }
        NavigationManager.Backward(false);
      });
      NavigationManager.ForwardToChangePeriodPage(ViewModel.RemarksFilter.Periods, callback);
    }

    /// <summary>
    /// The machine picker has two levels, categories and then machines. Every callback switches
    /// CollectionContext between RemarksCategories and RemarksMachines, so the single
    /// ContextAwareCollection, search term and selected index serve whichever list is showing. The
    /// picker starts on categories with index 0.
    /// </summary>
    private void MachineSection_RowClicked(object sender, System.EventArgs e) {
      ViewModel.ViewModelMode = MachinesViewModelMode.Other;
      ViewModel.CollectionContext = CollectionContext.RemarksCategories;
      ViewModel.ContextAwareSelectedIndex = 0;

      // Passed as ResultCallback. It stores the picked machine's position as the context-aware
      // index.
      var selectedIndexCallback = new System.Action<int>(delegate (int position) {
        ViewModel.ContextAwareSelectedIndex = position;
      });
      // Machine-level search. It switches to RemarksMachines before setting the term, so the
      // returned collection is the filtered machine list.
      var searchTermCallback = new SearchTermCallback(delegate (string searchTerm) {
        ViewModel.CollectionContext = CollectionContext.RemarksMachines;
        ViewModel.ContextAwareSearchTerm = searchTerm;
        return ViewModel.ContextAwareCollection;
      });
      var refreshCallback = new RefreshCallback(async delegate () {
        await ViewModel.RefreshContextAwareCollectionAsync();
        return ViewModel.ContextAwareCollection;
      });
      // Passed below as CategoryCickedCallback. It selects the category refresh notification and
      // returns the category collection.
      var getMachinesCallback = new MachineSelectPageParameters.FetchCollectionCallback(delegate () {
        ViewModel.CurrentNotificationType = NotificationType.RefreshMachineFilterCategories;
        ViewModel.CollectionContext = CollectionContext.RemarksCategories;
        return ViewModel.ContextAwareCollection;
      });

      // Passed as CategoryResultCallback. It remembers the category position and moves to the
      // machine context, so later fetches and notifications concern machines.
      var categoryCickedCallback = new System.Action<int>(delegate (int position) {
        ViewModel.ContextAwareSelectedIndex = position;
        ViewModel.CollectionContext = CollectionContext.RemarksMachines;
        ViewModel.CurrentNotificationType = NotificationType.RefreshMachineFilterLatestMachines;
      });
      var categorySearchTermCallback = new SearchTermCallback(delegate (string searchTerm) {
        ViewModel.CollectionContext = CollectionContext.RemarksCategories;
        ViewModel.ContextAwareSearchTerm = searchTerm;
        return ViewModel.ContextAwareCollection;
      });
      var categoryRefreshCallback = new RefreshCallback(async delegate () {
        await ViewModel.RefreshContextAwareCollectionAsync();
        return ViewModel.ContextAwareCollection;
      });
      // Passed as GetMachinesCallback. It returns the machine collection with the machine-refresh
      // notification type.
      var categoryGetMachinesCallback = new MachineSelectPageParameters.FetchCollectionCallback(delegate () {
        ViewModel.CurrentNotificationType = NotificationType.RefreshMachineFilterLatestMachines;
        ViewModel.CollectionContext = CollectionContext.RemarksMachines;
        return ViewModel.ContextAwareCollection;
      });

      // Tells the picker the current category. A null RemarksFilter.Category is reported as id -1
      // with the translated "All" name.
      var getSelectedGategory = new MachineSelectPageParameters.GetGategory(delegate () {
        return new MachineCategoryData {
          CategoryId = ViewModel.RemarksFilter.Category == null ? -1 : ViewModel.RemarksFilter.Category.Id,
          CategoryName = ViewModel.RemarksFilter.Category == null ? LocalizationManager.Translate("All") : ViewModel.RemarksFilter.Category.Name
        };
      });

      // SelectedId is -1 when the filter has no machine. The view model itself is handed over as
      // the push listener.
      NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters {
        SelectedId = Filter.Machine != null ? Filter.Machine.Id : -1,
        PushListener = ViewModel,
        GetMachinesCallback = categoryGetMachinesCallback,
        ResultCallback = selectedIndexCallback,
        SearchTermCallback = searchTermCallback,
        RefreshCallback = refreshCallback,

        CategoryCickedCallback = getMachinesCallback,
        CategoryResultCallback = categoryCickedCallback,
        CategorySearchTermCallback = categorySearchTermCallback,
        CategoryRefreshCallback = categoryRefreshCallback,

        GetSelectedGategory = getSelectedGategory,
      });
    }

    /// <summary>
    /// Applies the edited filter, then calls GetRemarksOverviewAsync(true, 20, 0) behind a progress
    /// message. The progress message ends before the result is checked. An OK status returns to the
    /// previous page; any other status shows the result's title and error and keeps this page open.
    /// </summary>
    private async void OkBtn_Click(object sender, System.EventArgs e) {
      ProgressManager.Message(LocalizationManager.Translate("Loading"));
      ViewModel.ApplyRemarksFilter();
      BaseResult result = await ViewModel.GetRemarksOverviewAsync(true, 20, 0);
      ProgressManager.End();
      if (result.StatusCode == System.Net.HttpStatusCode.OK)
        NavigationManager.Backward(false);
      else
        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
    }

    /// <summary>
    /// Cancels without a confirmation dialog, then navigates back.
    /// </summary>
    private void CloseFrame_Click(object sender, System.EventArgs e) {
      TryCancel(false);
      NavigationManager.Backward(false);
    }

    /// <summary>
    /// Must mirror UnassignEvents handler for handler, or a handler stays attached to a control.
    /// </summary>
    protected override void AssignEvents() {
      machineSection.RowClicked += MachineSection_RowClicked;
      periodSection.RowClicked += PeriodSection_RowClicked;
      okBtn.Click += OkBtn_Click;
      closeFrame.Click += CloseFrame_Click;
    }

    protected override void UnassignEvents() {
      machineSection.RowClicked -= MachineSection_RowClicked;
      periodSection.RowClicked -= PeriodSection_RowClicked;
      okBtn.Click -= OkBtn_Click;
      closeFrame.Click -= CloseFrame_Click;
    }
  }
}
