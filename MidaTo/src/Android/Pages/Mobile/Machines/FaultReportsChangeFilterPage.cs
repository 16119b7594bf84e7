/*
 * Lets the user edit the fault report filter held by MachinesViewModel.Filter, one row per
 * criterion. Initialize copies each filter value into its row; the category row is shown only
 * under the VehicleCategory rule, and the submitted-by row only when the filter allows it. Tapping
 * a row sets the view model's mode, collection context and notification type, then opens a
 * selection page whose callbacks write the chosen position back through ContextAwareSelectedIndex.
 * Machines use a dedicated machine picker; the other rows share UniversalSelectPage, which
 * preselects by alternative id or by numeric id. The load button applies the filter and goes back
 * on success.
 */
using System;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Machines
{
	public class FaultReportsChangeFilterPage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		private RelativeLayout headerLayout;
		private MidaToTextView txtHeader;
		private MidaToStackTableView stackTableView;
		private MidaToFieldSelectView statusSection;
		private MidaToFieldSelectView categorySection;
		private MidaToFieldSelectView machineSection;
		private MidaToFieldSelectView submittedBySection;
		private MidaToFieldSelectView repairedBySection;
		private MidaToFieldSelectView periodSection;

		private MidaToButton loadReportsButton;
		private MidaToFieldCheckView canNotBeUsedField;
		/// <summary>
		/// Static, so the saved scroll offset is shared by every instance of this page.
		/// </summary>
		public static int ScrollPosition { get; set; }
		protected MachinesViewModel ViewModel => MachinesViewModel.Instance;
		public Shared.Models.Machines.FaultReports.FaultReportsFilter ReportsFilter => ViewModel.Filter;

		public void OnViewAttachedToWindow(View attachedView)
		{
			// Posted so the scroll runs after layout; restores the offset saved when the view was
			// last detached.
			attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
			ScrollPosition = detachedView.ScrollY;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.MachinesFaultReportsFilter, null);
			// Registers this page, so the two attach-state methods above save and restore the
			// scroll offset.
			view.AddOnAttachStateChangeListener(this);
			headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.txtHeader);
			stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
			statusSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.statusSection);
			categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);
			machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machineSection);
			submittedBySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.submittedBySection);
			repairedBySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.repairedBySection);
			periodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.periodSection);
			loadReportsButton = view.FindViewById<MidaToButton>(Resource.Id.loadReportsButton);
			canNotBeUsedField = view.FindViewById<MidaToFieldCheckView>(Resource.Id.canNotBeUsedField);
			Initialize();
			return view;
		}

		void Initialize()
		{
			InitHeaderLayout();
			InitTxtHeader();
			InitStatusSection();
			InitCategorySection();
			InitMachineSection();
			InitSubmittedBySection();
			InitRepairedBySection();
			InitPeriodSection();
			InitLoadReportsButton();
			InitCanNotBeUsedField();
			// The try variant calls CancelFilterAsync with its defaults; the force variant passes
			// true.
			TryCancelModelCallback = async () => await ViewModel.CancelFilterAsync();
			ForceCancelModelCallback = async () => await ViewModel.CancelFilterAsync(true);
		}

		void InitHeaderLayout()
		{
		}

		void InitTxtHeader()
		{
		}

		void InitStatusSection()
		{
			statusSection.Value = ViewModel.Filter.StatusName;
		}

		void InitCategorySection()
		{
			if (RegistrationRules.Instance.VehicleCategory)
			{
				categorySection.Visibility = ViewStates.Visible;
				// Shown and filled only under the VehicleCategory registration rule; otherwise the
				// row is hidden and its value is left untouched.
				categorySection.Value = ViewModel.Filter.CategoryName;
			}
			else
			{
				categorySection.Visibility = ViewStates.Gone;
			}
		}

		void InitMachineSection()
		{
			machineSection.Value = ViewModel.Filter.MachineName;
		}

		void InitSubmittedBySection()
		{
			// Visibility and value share the same flag, so a hidden row is never filled.
			submittedBySection.Visibility = ViewModel.Filter.SubmittedByVisible ? ViewStates.Visible : ViewStates.Gone;
			if (ViewModel.Filter.SubmittedByVisible)
			{
				submittedBySection.Value = ViewModel.Filter.SubmittedByName;
			}
		}

		void InitRepairedBySection()
		{
			repairedBySection.Value = ViewModel.Filter.RepairedByName;
		}

		void InitLoadReportsButton()
		{

		}

		private void InitCanNotBeUsedField()
		{
			canNotBeUsedField.Value = ViewModel.Filter.CannotBeUsed;
		}

		void InitPeriodSection()
		{
			periodSection.Value = ViewModel.Filter.Period.Name;
		}

		protected override void AssignEvents()
		{
			statusSection.RowClicked += StatusSection_Click;
			categorySection.RowClicked += CategorySection_Click;
			machineSection.RowClicked += MachineSection_Click;
			submittedBySection.RowClicked += SubmittedBySection_Click;
			repairedBySection.RowClicked += RepairedBySection_Click;
			periodSection.RowClicked += PeriodSection_Click;
			loadReportsButton.Click += LoadReportsButtonClick;
			canNotBeUsedField.ValueChanged += CanNotBeUsedField_ValueChanged;
		}

		protected override void UnassignEvents()
		{
			statusSection.RowClicked -= StatusSection_Click;
			categorySection.RowClicked -= CategorySection_Click;
			machineSection.RowClicked -= MachineSection_Click;
			submittedBySection.RowClicked -= SubmittedBySection_Click;
			repairedBySection.RowClicked -= RepairedBySection_Click;
			periodSection.RowClicked -= PeriodSection_Click;
			loadReportsButton.Click -= LoadReportsButtonClick;
			canNotBeUsedField.ValueChanged -= CanNotBeUsedField_ValueChanged;
		}

		void StatusSection_Click(object sender, EventArgs e)
		{
			var context = CollectionContext.FaultReportStatuses;
			// string.Empty as the alternative id makes UniversalSelectPage preselect by numeric
			// id; -1 is used when no status is set.
			UniversalSelectPage(ReportsFilter.Status?.Id ?? -1, string.Empty, context, NotificationType.None);
		}

		void CategorySection_Click(object sender, EventArgs e)
		{
			var context = CollectionContext.MachineCategories;
			UniversalSelectPage(ReportsFilter.Category?.Id ?? -1, string.Empty, context, NotificationType.FaultReportCategories);
		}

		void MachineSection_Click(object sender, EventArgs e)
		{
			// Mode, context and notification type are set before navigating, so
			// ContextAwareCollection yields machines for this picker.
			ViewModel.ViewModelMode = MachinesViewModelMode.FaultReports;
			ViewModel.CollectionContext = CollectionContext.Machines;
			ViewModel.CurrentNotificationType = NotificationType.FaultReportMachines;
			var parameters = new MachineSelectPageParameters
			{
				ForceHideCategory = true,
				SelectedId = ReportsFilter.Machine?.Id ?? -1,
				PushListener = ViewModel,
				GetMachinesCallback = () => ViewModel.ContextAwareCollection,
				ResultCallback = position =>
				 {
					 ViewModel.ContextAwareSelectedIndex = position;
				 },
				SearchTermCallback = searchTerm =>
				{
					// The context is reset to Machines on every search, so the term is applied to
					// the machine collection.
					ViewModel.CollectionContext = CollectionContext.Machines;
					ViewModel.ContextAwareSearchTerm = searchTerm;
					return ViewModel.ContextAwareCollection;
				},
				RefreshCallback = async () =>
				{
					// Awaits the refresh and then returns the collection as it stands.
					await ViewModel.RefreshContextAwareCollectionAsync();
					return ViewModel.ContextAwareCollection;
				}
			};
			NavigationManager.ForwardToUniversalMachineSelectPage(parameters);
		}

		void SubmittedBySection_Click(object sender, EventArgs e)
		{
			var context = CollectionContext.FaultReportSubmittedByUsers;
			// Users are preselected by AlternativeId; the -1 id is used only when SubmittedBy is
			// null, because that makes the alternative id null.
			UniversalSelectPage(-1, ReportsFilter.SubmittedBy?.AlternativeId, context, NotificationType.FaultReportUsers);
		}

		void RepairedBySection_Click(object sender, EventArgs e)
		{
			var context = CollectionContext.FaultReportRepairedByUsers;
			UniversalSelectPage(-1, ReportsFilter.RepairedBy?.AlternativeId, context, NotificationType.FaultReportUsers);
		}

		private void CanNotBeUsedField_ValueChanged(object sender, CheckBox.CheckedChangeEventArgs e)
		{
			ViewModel.Filter.CannotBeUsed = e.IsChecked;
		}

		void PeriodSection_Click(object sender, EventArgs e)
		{
			var context = CollectionContext.FaultReportPeriods;
			UniversalSelectPage(ReportsFilter.Period?.Id ?? -1, string.Empty, context, NotificationType.None);
		}

		async void LoadReportsButtonClick(object sender, EventArgs e)
		{
			ProgressManager.Message(LocalizationManager.Translate("Loading"));
			var result = await ViewModel.ApplyFilterAsync(true);
			// OK and NotAcceptable both close the spinner and go back; any other status shows an
			// alert and keeps the page open.
			if (!(result.StatusCode == System.Net.HttpStatusCode.OK || result.StatusCode == System.Net.HttpStatusCode.NotAcceptable))
			{
				ProgressManager.End();
				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}
			ProgressManager.End();
			NavigationManager.Backward();
		}

		protected void UniversalSelectPage(int id, string alternativeId, CollectionContext collectionContext, NotificationType notificationType = NotificationType.None)
		{
			ViewModel.ViewModelMode = MachinesViewModelMode.FaultReports;
			// All three values are assigned unconditionally, so passing NotificationType.None
			// replaces any earlier notification type.
			ViewModel.CollectionContext = collectionContext;
			ViewModel.CurrentNotificationType = notificationType;
			var resultCallback = new Action<int>(position =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			});
			var searchTermCallback = new SearchTermCallback(searchTerm =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			});
			var refreshCallback = new RefreshCallback(async () =>
			{
				// On a non-200 refresh an alert is shown, but the current collection is still
				// returned to the select page.
				var result = await ViewModel.RefreshContextAwareCollectionAsync();
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}
				return ViewModel.ContextAwareCollection;
			});
			var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelect);
			// A non-empty alternative id switches preselection to AltId mode. For example, status
			// passes "" and falls through to SelectedId = its id or -1, while a set SubmittedBy
			// passes its AlternativeId.
			if (!string.IsNullOrEmpty(alternativeId))
			{
				adapter.PreselectType = PreselectType.AltId;
				adapter.AlternativeId = alternativeId;
			}
			else
			{
				adapter.SelectedId = id;
			}
			NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel);
		}
	}
}
