/*
 * Lets the user edit the submitted-forms filter, which lives on the shared FormsViewModel
 * singleton. OnCreateView finds the controls, and Initialize writes the current filter values into
 * them. Event handlers then write each change straight back into ViewModel.Filter. Selection rows
 * open picker pages with callbacks that set the view model's CollectionContext, search term and
 * selected index, so the view model applies the chosen item. The load button fetches submitted
 * forms with the edited filter and returns only on OK or NotAcceptable. Scroll position sits in a
 * static property, so detaching and reattaching any instance restores it.
 */
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System.Linq;
using MidaTo.Shared.Models.UserObject;
using System;
using global::Android.Runtime;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Forms
{
    public class FormsSubmittedChangeFilterPage : BaseCancalablePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        #region Properties

        /// <summary>
        /// Static, so the offset outlives a recreated page and is shared by every instance; it is
        /// written on detach and read on attach.
        /// </summary>
        public static int ScrollPosition { get; set; }

        protected FormsViewModel ViewModel => FormsViewModel.Instance;
        /// <summary>
        /// No local copy of the filter is kept: every edit on this page changes the view model's
        /// filter at once, and undoing is left to the cancel callbacks set in Initialize.
        /// </summary>
        protected SubmittedFormsFilter FormsFilter => ViewModel.Filter;

        #endregion

        #region details
        /// <summary>
        /// Reached through the IOnAttachStateChangeListener registration in OnCreateView; with its
        /// detach partner it saves and restores the vertical scroll.
        /// </summary>
        public new void OnViewAttachedToWindow(View attachedView)
        {

            // Post defers the scroll to a later pass of the UI thread instead of running it inside
            // the attach callback, so it applies to the attached view.
            attachedView.Post(() =>
            {
               attachedView.ScrollTo(0, ScrollPosition);
            });
        }
        /// <summary>
        /// For example, a ScrollY of 480 here becomes ScrollTo(0, 480) on the next attach.
        /// </summary>
        public new void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        #endregion

        #region UIControls

        RelativeLayout headerLayout;
        MidaToTextView txtHeader;
        MidaToStackTableView stackTableView;

        private MidaToFieldSelectView machineSection;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subProjectSection;
        private MidaToFieldSelectView categorySection;
        private MidaToFieldSelectView periodSection;
        private MidaToFieldCheckView submittedByMeSection;
        private MidaToEditText searchEditText;
        private FrameLayout clearSearchButton;
        private MidaToButton btnLoadForms;

        #endregion

        #region BasePage
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_forms_submitted_change_filter, null);
            // Registering the page itself is what makes the scroll save and restore above run at
            // all.
            view.AddOnAttachStateChangeListener(this);
            headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.FragmentFormsSubmittedChangeFilterHeaderLayout);
            txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.FragmentFormsSubmittedChangeFilterTxtHeader);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.FragmentFormsSubmittedChangeFilterStackTableView);
            machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.FragmentFormsSubmittedChangeFilterMachineSection);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.FragmentFormsSubmittedChangeFilterProjectSection);
            subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.FragmentFormsSubmittedChangeFilterSubProjectSection);
            categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.FragmentFormsSubmittedChangeFilterCategorySection);
            periodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.FragmentFormsSubmittedChangeFilterPeriodSection);
            submittedByMeSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.FragmentFormsSubmittedChangeFilterSubmittedByMeSection);
            searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.FragmentFormsSubmittedChangeFilterSearchEditText);
            clearSearchButton = view.FindViewById<FrameLayout>(Resource.Id.FragmentFormsSubmittedChangeFilterSectionSearchClickableFrame);
            btnLoadForms = view.FindViewById<MidaToButton>(Resource.Id.FragmentFormsSubmittedChangeFilterBtnLoadForms);

            // Initialize writes into every control, so all the lookups above must come first.
            Initialize();
            return view;
        }

        private void Initialize()
        {
            InitHeader();
            InitMachineSection();
            InitProjectSection();
            InitSubProjectSection();
            InitCategorySection();
            InitPeriodSection();
            InitSubmittedByMeSection();
            searchEditText.Text = FormsFilter.SearchTerm;
            // Hidden for a null or empty term; afterwards SearchEditText_TextChanged keeps this in
            // sync.
            clearSearchButton.Visibility = string.IsNullOrEmpty(FormsFilter.SearchTerm) ? ViewStates.Gone : ViewStates.Visible;
            
            // The try path passes false for both flags and the forced path passes true for both;
            // the base cancelable page decides when each runs.
            TryCancelModelCallback = () => ViewModel.CancelFilterAsync(false, false);
            ForceCancelModelCallback = () => ViewModel.CancelFilterAsync(true, true);
        }
        private void InitPeriodSection()
        {
            // Shows "All" unless both dates are set, so a start date with no end date still reads
            // "All"; otherwise shows "start - end" in display format.
            periodSection.Value = (!FormsFilter.StartDate.HasValue || !FormsFilter.EndDate.HasValue) ? LocalizationManager.Translate("All") : TimeHelper.DisplayDateFormat(FormsFilter.StartDate.Value) + " - " + TimeHelper.DisplayDateFormat(FormsFilter.EndDate.Value);
        }
        private void InitCategorySection()
        {
            categorySection.Value = FormsFilter.Category == null ? LocalizationManager.Translate("All") : FormsFilter.Category.Name;
        }
        private void InitProjectSection()
        {
            // The project row exists only in ProjectMode; in other modes it is hidden and its
            // value is never set.
            if (ViewModel.Mode != FormsMode.ProjectMode)
            {
                projectSection.Visibility = ViewStates.Gone;
                return;
            }
            projectSection.Value = FormsFilter.Project == null ? LocalizationManager.Translate("All") : FormsFilter.Project.Name;
        }
        private void InitSubProjectSection()
        {
            // Three states: hidden when ShowSubProject is false; shown but disabled with a hint
            // when subprojects are off ("SelectProjectFirst" if no project is chosen, else
            // "NoSubprojectsAvailable"); or enabled, showing the chosen subproject or "All".
            subProjectSection.Visibility = FormsFilter.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
            if (FormsFilter.ShowSubProject)
            {
                subProjectSection.Enabled = FormsFilter.SubprojectEnabled;

                if (!FormsFilter.SubprojectEnabled)
                {
                    if (FormsFilter.Project == null)
                        subProjectSection.Value = LocalizationManager.Translate("SelectProjectFirst");
                    else
                        subProjectSection.Value = LocalizationManager.Translate("NoSubprojectsAvailable");
                    return;
                }
                subProjectSection.Value = FormsFilter.SubProject == null ? LocalizationManager.Translate("All") : FormsFilter.SubProject.Name;
            }
        }
        private void InitMachineSection()
        {
            // The machine row exists only in Machine mode, mirroring the project row.
            if (ViewModel.Mode != FormsMode.Machine)
            {
                machineSection.Visibility = ViewStates.Gone;
                return;
            }
            machineSection.Value = FormsFilter.Machine == null ? LocalizationManager.Translate("All") : FormsFilter.Machine.Name;
        }
        private void InitSubmittedByMeSection()
        {
            // Hidden for subcontractors, but the value is still loaded from ByCurrentUser, so a
            // hidden row keeps the filter's setting.
            submittedByMeSection.Visibility = Shared.Settings.Instance.UserObject.User.Role == Role.Subcontractor ? ViewStates.Gone : ViewStates.Visible;
            submittedByMeSection.Value = FormsFilter.ByCurrentUser;
        }
        private void InitHeader()
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// Must stay the exact mirror of UnassignEvents, or handlers would be attached twice or
        /// left attached.
        /// </summary>
        protected override void AssignEvents()
        {
            machineSection.RowClicked += MachineSectionClick;
            projectSection.RowClicked += ProjectSection_Click;
            subProjectSection.RowClicked += SubProjectSection_RowClicked;
            categorySection.RowClicked += CategorySection_Click;
            periodSection.RowClicked += PeriodSection_Click;
            submittedByMeSection.ValueChanged += SubmittedByMeSectionOnValueChanged;
            searchEditText.TextChanged += SearchEditText_TextChanged;
            clearSearchButton.Click += ClearSearchBtn_Click;
            btnLoadForms.Click += BtnLoadForms_Click;
        }

        protected override void UnassignEvents()
        {
            machineSection.RowClicked -= MachineSectionClick;
            projectSection.RowClicked -= ProjectSection_Click;
            subProjectSection.RowClicked -= SubProjectSection_RowClicked;
            categorySection.RowClicked -= CategorySection_Click;
            periodSection.RowClicked -= PeriodSection_Click;
            submittedByMeSection.ValueChanged -= SubmittedByMeSectionOnValueChanged;
            searchEditText.TextChanged -= SearchEditText_TextChanged;
            clearSearchButton.Click -= ClearSearchBtn_Click;
            btnLoadForms.Click -= BtnLoadForms_Click;
        }

        void SearchEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With null args the null-conditional chain yields null, which counts as empty and
            // hides the button.
            clearSearchButton.Visibility = string.IsNullOrEmpty(e?.Text.ToString()) ? ViewStates.Gone : ViewStates.Visible;

            // Reads the control rather than the event args and stores the term on every keystroke.
            FormsFilter.SearchTerm = searchEditText.Text;
        }
        void ClearSearchBtn_Click(object sender, EventArgs e)
        {
            // Setting the text raises TextChanged, and that handler hides this button and clears
            // SearchTerm; nothing else does it here.
            searchEditText.Text = string.Empty;
        }

        #endregion

        #region Clicks
        private void PeriodSection_Click(object sender, EventArgs e)
        {
            // The calendar reports both ends at once; the callback stores them and rebuilds the
            // row text.
            ResultPeriodCallback resultPeriodCallback = 
                new ResultPeriodCallback
                ((from, to) =>
                {
                    FormsFilter.StartDate = from;
                    FormsFilter.EndDate = to;
                    InitPeriodSection();
                });

            // An unset date opens the calendar at today, but the filter changes only if the
            // callback runs.
            DateTime start = FormsFilter.StartDate.HasValue ? FormsFilter.StartDate.Value : DateTime.Now;
            DateTime end = FormsFilter.EndDate.HasValue ? FormsFilter.EndDate.Value : DateTime.Now;

            NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(start, end, resultPeriodCallback); 
        }

        private void CategorySection_Click(object sender, EventArgs e)
        {
            // No notification type is passed, so CurrentNotificationType keeps whatever value it
            // already had.
            ViewModel.CollectionContext = FormsCollectionContext.FilterCategory;
            // An id of -1 means nothing is selected yet, a convention every picker call in this
            // file follows.
            UniversalSelectPage(FormsFilter.Category!=null ? FormsFilter.Category.Id: -1);
        }

        private void MachineSectionClick(object sender, EventArgs e)
        {
            
            // The machine picker works against two lists in the view model, machines and machine
            // categories. Each callback below switches CollectionContext first and then reads
            // ContextAwareCollection, so the list returned matches the list shown.
            Action<int> ResultCallback = (position => { ViewModel.ContextAwareSelectedIndex = position; });
           
            // The context is set before the term so the search runs against the machine list even
            // after a category visit.
            SearchTermCallback SearchTermCallback = (searchTerm => { ViewModel.CollectionContext = FormsCollectionContext.FilterMachine; ViewModel.ContextAwareSearchTerm = searchTerm; return ViewModel.ContextAwareCollection; });
          
            RefreshCallback RefreshCallback = async () => {await ViewModel.RefreshContextAwareCollectionAsync(); return ViewModel.ContextAwareCollection; };
           
            // Invoked when the user opens the category list; it switches the context to machine
            // categories.
            MachineSelectPageParameters.FetchCollectionCallback CategoryCickedCallback = (() => {ViewModel.CurrentNotificationType = NotificationType.FormsChangeFilterMachine; ViewModel.CollectionContext = FormsCollectionContext.FilterMachineCategory; return ViewModel.ContextAwareCollection; });

            // A category pick is recorded while still in the category context, then the view model
            // switches back to machines with the category notification type.
            Action<int> CategoryResultCallback = (position =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = FormsCollectionContext.FilterMachine;
                ViewModel.CurrentNotificationType = NotificationType.FormsChangeFilterMachinesCategory;
            });

            SearchTermCallback CategorySearchTermCallback = (searchTerm => { ViewModel.CollectionContext = FormsCollectionContext.FilterMachineCategory; ViewModel.ContextAwareSearchTerm = searchTerm; return ViewModel.ContextAwareCollection; });

            RefreshCallback CategoryRefreshCallback = async () => { await ViewModel.RefreshContextAwareCollectionAsync(); return ViewModel.ContextAwareCollection; };

            // Passed as GetMachinesCallback: returning from categories restores the machine
            // context and yields its list.
            MachineSelectPageParameters.FetchCollectionCallback CategoryBackCallback = (() => { ViewModel.CurrentNotificationType = NotificationType.FormsChangeFilterMachinesCategory; ViewModel.CollectionContext = FormsCollectionContext.FilterMachine; return ViewModel.ContextAwareCollection; });

            // With no machine category chosen, this reports id -1 and a null name.
            MachineSelectPageParameters.GetGategory GetSelectedGategory =()=> { return new MachineCategoryData() { CategoryId = ViewModel.Filter.MachineCategory== null ? -1 : ViewModel.Filter.MachineCategory.Id ,CategoryName = ViewModel.Filter.MachineCategory?.Name }; };
            NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters()
            {
                SelectedId = FormsFilter.Machine != null ? FormsFilter.Machine.Id : -1,
                PushListener = ViewModel,
                GetMachinesCallback = CategoryBackCallback,
                ResultCallback = ResultCallback,
                SearchTermCallback = SearchTermCallback,
                RefreshCallback = RefreshCallback,
                CategoryCickedCallback = CategoryCickedCallback,
                CategoryResultCallback = CategoryResultCallback,
                CategorySearchTermCallback = CategorySearchTermCallback,
                CategoryRefreshCallback = CategoryRefreshCallback,
                GetSelectedGategory = GetSelectedGategory
            });
        }


        private void SubmittedByMeSectionOnValueChanged(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
        {
            // Written straight into the filter like every other edit on this page.
            FormsFilter.ByCurrentUser = checkedChangeEventArgs.IsChecked;
        }

        private async void BtnLoadForms_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            BaseResult result = await ViewModel.GetSubmittedFormsAsync(true);
            // NotAcceptable is handled like OK: progress ends and the page goes back. Any other
            // status shows an alert and the user stays here with the filter unchanged.
            if (result.StatusCode != System.Net.HttpStatusCode.OK && result.StatusCode != System.Net.HttpStatusCode.NotAcceptable)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            ProgressManager.End();
            NavigationManager.Backward();
        }

        protected void ProjectSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = FormsCollectionContext.FilterProject;
            // Unlike the category row, this sets a notification type for the picker's push
            // handling.
            UniversalSelectPage(FormsFilter.Project!=null ? FormsFilter.Project.Id : -1,notificationType: NotificationType.FormsChangeFilterProject);
        }

        private void SubProjectSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = FormsCollectionContext.FilterSubProject;
            UniversalSelectPage(FormsFilter.SubProject!=null ? FormsFilter.SubProject.Id : -1, notificationType: NotificationType.FormsChangeFilterSubProject);
        }

        /// <summary>
        /// Shared launcher for the single-list pickers. The context and notification type are
        /// overwritten only when not None. The three callers here set CollectionContext themselves
        /// and pass None for it, so their choice stands.
        /// </summary>
        protected void UniversalSelectPage(int id, FormsCollectionContext collectionContext = FormsCollectionContext.None, NotificationType notificationType = NotificationType.None)
        {
            if (collectionContext != FormsCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
            }

            if (notificationType != NotificationType.None)
            {
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> resultCallback = new Action<int>((position) => { ViewModel.ContextAwareSelectedIndex = position; });
            // Search does not set the context; it relies on the context the caller set before
            // navigating.
            SearchTermCallback searchTermCallback = new SearchTermCallback((searchTerm) => { ViewModel.ContextAwareSearchTerm = searchTerm;  return ViewModel.ContextAwareCollection; });
            // A failed refresh shows an alert but still returns the current collection, so the
            // list keeps its previous items.
            RefreshCallback refreshCallback = new RefreshCallback(async () => { var x = (await ViewModel.RefreshContextAwareCollectionAsync()); if (x.StatusCode != System.Net.HttpStatusCode.OK) { AlertManager.Show(x.Title, x.Error, LocalizationManager.Translate("Ok")); } return ViewModel.ContextAwareCollection; });
            // Built from the collection as it is at the moment the picker opens; SelectedId marks
            // the current choice, or -1 for none.
            UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.template_row_time_list);
            universalSelectAdapter.SelectedId = id;
           
            NavigationManager.ForwardToUniversalSelectPage(resultCallback, universalSelectAdapter, searchTermCallback, refreshCallback,null,ViewModel); 
        }
        #endregion
    }
}
