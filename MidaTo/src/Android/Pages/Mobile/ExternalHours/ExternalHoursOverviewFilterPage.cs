/*
 * Edits the overview filter that lives on the shared ExternalHoursViewModel: project, sub-project,
 * period, and two check boxes. The rows are filled from the filter when the view is created.
 * Check-box changes and a chosen period are written straight back into the filter. Project and
 * sub-project open the shared select page after switching the view model's collection context.
 * Applying requires a project, loads the overview through the view model and goes back one page on
 * success. Both cancel paths go through the view model's CancelFilter.
 */
using System;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Widgets;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
    public class ExternalHoursOverviewFilterPage : BaseCancalablePage
    {
        private RelativeLayout headerLayout;
        private MidaToFieldCheckView onlyMyregistrationsCheckView;
        private MidaToFieldCheckView includeCommentCheckView;
        private MidaToButton applyFilterButton;
        private MidaToFieldSelectView periodSection;
        private MidaToFieldSelectView projectSection;
        private MidaToStackTableView stackTableView;
        private MidaToFieldSelectView subProjectSection;
        private MidaToTextView txtHeader;
        private View clickableView;

        private ExternalHoursViewModel ViewModel => ExternalHoursViewModel.Instance;
        /// <summary>
        /// Read through on each access, so every handler works on the filter object the view model
        /// currently holds.
        /// </summary>
        private ExternalHourFilter Filter => ViewModel.Filter;
               
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.ExternalHoursOverviewFilter, null);

            headerLayout = v.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            txtHeader = v.FindViewById<MidaToTextView>(Resource.Id.TxtHeader);
            stackTableView = v.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            projectSection = v.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            subProjectSection = v.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
            periodSection = v.FindViewById<MidaToFieldSelectView>(Resource.Id.periodSection);
            onlyMyregistrationsCheckView = v.FindViewById<MidaToFieldCheckView>(Resource.Id.onlyMyregistrationsCheckView);
            includeCommentCheckView = v.FindViewById<MidaToFieldCheckView>(Resource.Id.includeCommentCheckView);
            applyFilterButton = v.FindViewById<MidaToButton>(Resource.Id.applyFilterButton);
            clickableView = v.FindViewById<View>(Resource.Id.ClickableView);

            Initialize();

            return v;
        }

        private void Initialize()
        {
            InitProjectSection();
            InitSubProjectSection();
            InitPeriodSection();
            InitCheckBoxSection();

            // Both callbacks call CancelFilter(true). The tentative one passes on the view model's
            // result; the forced one discards that result and always reports OK.
            TryCancelModelCallback = TryCancelFilter;
            ForceCancelModelCallback = ForceCancelFilter;
        }

        private Task<BaseResult> ForceCancelFilter()
        {
            ViewModel.CancelFilter(true);
            return Task.FromResult(new BaseResult { StatusCode = System.Net.HttpStatusCode.OK });
        }

        private Task<BaseResult> TryCancelFilter()
        {
            return Task.FromResult(ViewModel.CancelFilter(true));
        }

        private void InitCheckBoxSection()
        {
            // The "only my registrations" box appears only for elevated users, and the comment box
            // only when the registration rules enable comments. Both values are set either way, so
            // a hidden box still mirrors the filter.
            onlyMyregistrationsCheckView.Visibility = Filter.ElevatedUser ? ViewStates.Visible : ViewStates.Gone;
            onlyMyregistrationsCheckView.Value = Filter.OnlyMyHours;
            includeCommentCheckView.Visibility = RegistrationRules.Instance.Comment ? ViewStates.Visible : ViewStates.Gone;
            includeCommentCheckView.Value = Filter.IncludeComment;
        }

        private void InitProjectSection()
        {
            // With no project chosen, the row shows the translated "Select" placeholder instead of
            // a name.
            projectSection.Value = Filter.Project == null ? LocalizationManager.Translate("Select") : Filter.Project.Name;
        }

        private void InitSubProjectSection()
        {
            subProjectSection.Value = Filter.SubProject == null ? LocalizationManager.Translate("Select") : Filter.SubProject.Name;
            // The sub-project row is hidden unless the filter asks for it. Its erase control is
            // turned off, and the erase handler below has no body.
            subProjectSection.Visibility = Filter.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
            subProjectSection.IsErasable = false;
        }

        private void InitPeriodSection()
        {
            // Shows the range as two dates formatted by TimeHelper, joined with " - ".
            periodSection.Value = $"{TimeHelper.DisplayDateFormat(Filter.From)} - {TimeHelper.DisplayDateFormat(Filter.To)}";
        }

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            // -1 marks that no project is chosen, so nothing is preselected. The sub-project
            // handler below does the same.
            UniversalSelectPage(Filter.Project != null ? Filter.Project.Id : -1, ExternalHoursCollectionContext.Projects);
        }

        private void SubProjectSection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(Filter.SubProject != null ? Filter.SubProject.Id : -1, ExternalHoursCollectionContext.SubProjects);
        }

        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
        }

        private void PeriodSection_Click(object sender, EventArgs e)
        {

            // Runs when the calendar page hands back a range. It stores both ends on the filter
            // and redraws the period text from the filter.
            ResultPeriodCallback resultPeriodCallback = (from, to) =>
                {
                    Filter.From = from;
                    Filter.To = to;
                    InitPeriodSection();
                };

            NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(Filter.From, Filter.To, resultPeriodCallback);
        }

        private void OnlyMyregistrationsCheckView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Filter.OnlyMyHours = e.IsChecked;
        }

        private void IncludeCommentCheckView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Filter.IncludeComment = e.IsChecked;
        }
        /// <summary>
        /// Unlike the approver page's version, this always sets the context. Its refresh callback
        /// ignores the refresh result and returns the collection as it stands. It also passes a
        /// pulse callback that returns the current collection.
        /// </summary>
        protected void UniversalSelectPage(int id, ExternalHoursCollectionContext collectionContext)
        {

            ViewModel.CollectionContext = collectionContext;

            Action<int> chooseSelectedItem = position =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback RefreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            PulseUpdateCallback PulseUpdateCallback = () => ViewModel.ContextAwareCollection;

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalCommonSelectLayout) { SelectedId = id };

            NavigationManager.ForwardToUniversalSelectPage(chooseSelectedItem, adapter, searchTermCallback, RefreshCallback, null, ViewModel, PulseUpdateCallback, "", null);
        }

        private async void applyFilterButtonClick(object sender, EventArgs e)
        {
            // A project is required: without one, an error alert is shown and no overview is
            // requested.
            if (Filter.Project == null)
            {
                AlertManager.Show(ViewModelBase.StringService.Error, string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Project), ViewModelBase.StringService.Ok, null);
                return;
            }

            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await ViewModel.GetOverviewAsync();
            ProgressManager.End();

            // A failed load is shown as an alert and the page stays open. An OK status goes back
            // one page.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result);
            }
            else
            {
                NavigationManager.Backward(false, 1);
            }
        }
        /// <summary>
        /// Has no body. Subscribing even an empty handler gives the view a click listener, which
        /// makes it clickable so it takes taps.
        /// </summary>
        private void ClickableView_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Every subscription here is removed one-for-one in UnassignEvents.
        /// </summary>
        protected override void AssignEvents()
        {
            projectSection.RowClicked += ProjectSection_Click;
            subProjectSection.RowClicked += SubProjectSection_Click;
            subProjectSection.EraseClicked += OnEraseSubProject_Click;
            periodSection.RowClicked += PeriodSection_Click;

            onlyMyregistrationsCheckView.ValueChanged += OnlyMyregistrationsCheckView_ValueChanged;
            includeCommentCheckView.ValueChanged += IncludeCommentCheckView_ValueChanged;

            applyFilterButton.Click += applyFilterButtonClick;

            clickableView.Click += ClickableView_Click;
        }

        protected override void UnassignEvents()
        {

            projectSection.RowClicked -= ProjectSection_Click;
            subProjectSection.RowClicked -= SubProjectSection_Click;
            subProjectSection.EraseClicked -= OnEraseSubProject_Click;
            periodSection.RowClicked -= PeriodSection_Click;

            onlyMyregistrationsCheckView.ValueChanged -= OnlyMyregistrationsCheckView_ValueChanged;
            includeCommentCheckView.ValueChanged -= IncludeCommentCheckView_ValueChanged;

            applyFilterButton.Click -= applyFilterButtonClick;

            clickableView.Click -= ClickableView_Click;
        }
    }
}
