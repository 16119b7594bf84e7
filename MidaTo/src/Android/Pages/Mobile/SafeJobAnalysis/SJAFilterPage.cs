/*
 * Edits the overview filter object held by the shared SJAViewModel in place, and the overview page
 * loads with it when Load is pressed. Each select row calls UniversalSelectPage with a collection
 * context and a preselected id, which points the view model's context-aware collection at the
 * chosen list and opens a generic select page. The period row opens a day-range calendar instead.
 * The search box writes the term into the filter on every change. Each erase button nulls one
 * filter field and calls Initialize again, so every section is re-rendered from Filter. Initialize
 * also sets the cancel callbacks, so it must run after every view has been looked up.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJAFilterPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        MidaToFieldSelectView PeriodSection;
        MidaToFieldSelectView ProjectSection;
        MidaToFieldSelectView SubProjectSection;
        MidaToFieldSelectView SubmitterSection;
        MidaToFieldSelectView StatusSection;
        MidaToFieldSelectView ParticipatingSection;
        MidaToEditText SearchEditText;
        MidaToButton LoadButton;
        FrameLayout clearSearchButton;

        /// <summary>
        /// This container is made visible unconditionally in InitAdministrativeControls. Visibility
        /// inside it is decided per section.
        /// </summary>
        LinearLayout adminControlsHost;

        private SJAViewModel ViewModel => SJAViewModel.Instance;
        /// <summary>
        /// The filter is read through ViewModel on every access, so handlers always see the view
        /// model's current filter object.
        /// </summary>
        private SJAOverviewFilter Filter => ViewModel.Filter;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SJA_filter_page, null);

            PeriodSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.PeriodSection);
            ProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ProjectSection);
            SubProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SubProjectSection);
            SubmitterSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SubmitterSection);
            StatusSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.StatusSection);
            adminControlsHost = view.FindViewById<LinearLayout>(Resource.Id.AdminHost);
            ParticipatingSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ParticipatingSection);
            SearchEditText = view.FindViewById<MidaToEditText>(Resource.Id.SearchEditText);
            LoadButton = view.FindViewById<MidaToButton>(Resource.Id.LoadButton);
            clearSearchButton = view.FindViewById<FrameLayout>(Resource.Id.ClearSearchButtonLayout);

            // Initialize is called only after every FindViewById, because the Init methods
            // dereference those fields.
            Initialize();

            return view;
        }

        void Initialize()
        {
            InitPeriodSection();
            InitProjectSection();
            InitSubProjectSection();
            InitAdministrativeControls();
            InitSearchTermSection();

            TryCancelModelCallback = TryCancelFilter;
            ForceCancelModelCallback = ForceCancelFilter;
        }

        /// <summary>
        /// Returns a fixed OK result whatever CancelFilter does, so a forced cancel always reports
        /// success.
        /// </summary>
        Task<BaseResult> ForceCancelFilter()
        {
            ViewModel.CancelFilter(true);
            return Task.FromResult(new BaseResult { StatusCode = System.Net.HttpStatusCode.OK });
        }

        /// <summary>
        /// Unlike the forced variant, this passes CancelFilter's own result through to the caller.
        /// </summary>
        Task<BaseResult> TryCancelFilter()
        {
            return Task.FromResult(ViewModel.CancelFilter(true));
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
        }

        protected override void AssignEvents()
        {
            PeriodSection.RowClicked += PeriodSection_RowClicked;
            ProjectSection.RowClicked += ProjectSection_RowClicked;
            ProjectSection.EraseClicked += ProjectSection_EraseClicked;
            SubProjectSection.RowClicked += SubProjectSection_RowClicked;
            SubProjectSection.EraseClicked += SubProjectSection_EraseClicked;
            StatusSection.RowClicked += StatusSection_RowClicked;
            StatusSection.EraseClicked += StatusSection_EraseClicked;
            SubmitterSection.RowClicked += SubmitterSection_RowClicked;
            SubmitterSection.EraseClicked += SubmitterSection_EraseClicked;
            ParticipatingSection.RowClicked += ParticipatingSection_RowClicked;
            SearchEditText.TextChanged += SearchEditText_TextChanged;
            LoadButton.Click += LoadButton_Click;
            clearSearchButton.Click += ClearSearchButton_Click;
        }

        protected override void UnassignEvents()
        {
            PeriodSection.RowClicked -= PeriodSection_RowClicked;
            ProjectSection.RowClicked -= ProjectSection_RowClicked;
            ProjectSection.EraseClicked -= ProjectSection_EraseClicked;
            SubProjectSection.RowClicked -= SubProjectSection_RowClicked;
            SubProjectSection.EraseClicked -= SubProjectSection_EraseClicked;
            StatusSection.RowClicked -= StatusSection_RowClicked;
            StatusSection.EraseClicked -= StatusSection_EraseClicked;
            SubmitterSection.RowClicked -= SubmitterSection_RowClicked;
            SubmitterSection.EraseClicked -= SubmitterSection_EraseClicked;
            ParticipatingSection.RowClicked -= ParticipatingSection_RowClicked;
            SearchEditText.TextChanged -= SearchEditText_TextChanged;
            LoadButton.Click -= LoadButton_Click;
            clearSearchButton.Click -= ClearSearchButton_Click;
        }

        void ClearSearchButton_Click(object sender, EventArgs e)
        {
            SearchEditText.Text = string.Empty;
        }

        async void LoadButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            // Passes true, the same flag the overview's pull-to-refresh uses, while the overview's
            // load-more passes false. The progress message is ended before the result is checked.
            BaseResult result = await ViewModel.GetOverviewAsync(true);
            ProgressManager.End();

            // On failure the page stays open with an alert, and on success it returns to the
            // overview.
            if (result.StatusCode != HttpStatusCode.OK)
            {
                AlertManager.Show(result);
            }
            else
            {
                NavigationManager.Backward();
            }
        }

        private void SearchEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The clear button is shown only while the box has text, matching
            // InitSearchTermSection's rule for the initial state.
            clearSearchButton.Visibility = string.IsNullOrEmpty(e?.Text.ToString()) ? ViewStates.Gone : ViewStates.Visible;

            // The term is written on every change, so the filter holds the latest text even if
            // Load is never pressed.
            Filter.SearchTerm = SearchEditText.Text;
        }

        void ParticipatingSection_RowClicked(object sender, EventArgs e)
        {
            // -1 stands for no preselection when no participation type is chosen.
            int participationTypeId = Filter.ParticipationType?.Id ?? -1;

            this.UniversalSelectPage(participationTypeId, null, SJACollectionContext.FilterParticipationType, PreselectType.IntId);
        }

        void SubmitterSection_RowClicked(object sender, EventArgs e)
        {
            // Submitters are preselected by their string AlternativeId, so the int id is -1 and
            // PreselectType.AltId tells the adapter to match on altId.
            this.UniversalSelectPage(-1, Filter.Submitter?.AlternativeId, SJACollectionContext.FilterParticipants, PreselectType.AltId);
        }

        void StatusSection_RowClicked(object sender, EventArgs e)
        {
            // The Phaze enum value is cast to int and used as the preselected id, and a null Phaze
            // becomes -1.
            int phazeId = Filter.Phaze.HasValue ? (int)Filter.Phaze.Value : -1;

            this.UniversalSelectPage(phazeId, null, SJACollectionContext.FilterStatuses, PreselectType.IntId);
        }

        void SubProjectSection_RowClicked(object sender, EventArgs e)
        {
            int subProjectId = Filter.SubProject != null ? Filter.SubProject.Id : -1;

            this.UniversalSelectPage(subProjectId, null, SJACollectionContext.FilterSubprojects, PreselectType.IntId);
        }

        void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            int projectId = Filter.Project != null ? Filter.Project.Id : -1;

            this.UniversalSelectPage(projectId, null, SJACollectionContext.FilterProjects, PreselectType.IntId);
        }

        /// <summary>
        /// Every callback and the adapter read ViewModel.ContextAware* members, so they all refer
        /// to whichever list collectionContext selects. The adapter is filled with the collection
        /// as it stands at this call. Later search, refresh and pulse updates return the collection
        /// afresh through the callbacks.
        /// </summary>
        protected void UniversalSelectPage(int id, string altId = null, SJACollectionContext collectionContext = SJACollectionContext.None, PreselectType preselType = PreselectType.IntId)
        {
            // This must come before ContextAwareCollection is read for the adapter, or the adapter
            // would show the previous context's list.
            ViewModel.CollectionContext = collectionContext;

            // Only the row position is handed back to the view model, not the item itself.
            Action<int> selectCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            PulseUpdateCallback pulseUpdateCallback = () =>
            {
                return ViewModel.ContextAwareCollection;
            };

            UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.SJA_universal_select_page_row);

            // SelectedId and AlternativeId are both set. PreselectType decides which of the two
            // the adapter uses, so the unused one is -1 or null.
            universalSelectAdapter.PreselectType = preselType;
            universalSelectAdapter.SelectedId = id;
            universalSelectAdapter.AlternativeId = altId;

            // The view model is passed as the push listener and supplies the pulse updates. The
            // header text is left empty.
            NavigationManager.ForwardToUniversalSelectPage(
                selectCallback,
                universalSelectAdapter,
                searchCallback,
                refreshCallback,
                pushListener: ViewModel,
                pulseUpdateCallback: pulseUpdateCallback,
                headerString: string.Empty);
        }

        void PeriodSection_RowClicked(object sender, EventArgs e)
        {
            // Both dates are written before the label is rebuilt, and only the period section is
            // refreshed here.
            ResultPeriodCallback callback = (DateTime from, DateTime to) =>
            {
                Filter.From = from;
                Filter.To = to;

                InitPeriodSection();
            };

            // A missing bound defaults to now, so an unset filter opens the calendar on today for
            // both ends.
            DateTime? periodFoom = Filter.From.HasValue ? Filter.From.Value : DateTime.Now;
            DateTime? periodTo = Filter.To.HasValue ? Filter.To.Value : DateTime.Now;

            NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(periodFoom.Value, periodTo.Value, callback);
        }

        void InitPeriodSection()
        {
            // A range is shown only when both bounds are set. If From is set but To is null, the
            // label reads "All".
            if (Filter.From.HasValue && Filter.To.HasValue)
            {
                PeriodSection.Value = $"{TimeHelper.DisplayDateFormat(Filter.From.Value)} - {TimeHelper.DisplayDateFormat(Filter.To.Value)}";
            }
            else
            {
                PeriodSection.Value = LocalizationManager.Translate("All");
            }
        }

        void InitProjectSection()
        {
            ProjectSection.Value = Filter.Project == null ? LocalizationManager.Translate("All") : Filter.Project.Name;
            ProjectSection.IsErasable = true;
        }

        void InitSubProjectSection()
        {
            SubProjectSection.Value = Filter.SubProject == null ? LocalizationManager.Translate("All") : Filter.SubProject.Name;
            // Visibility follows the filter's ShowSubProject flag. The row is enabled only once a
            // project is chosen, since the subproject list depends on it.
            SubProjectSection.Visibility = Filter.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
            SubProjectSection.IsErasable = true;
            SubProjectSection.Enabled = Filter.Project != null;
        }

        void InitSubmitterSection()
        {
            SubmitterSection.Value = Filter.Submitter == null ? LocalizationManager.Translate("All") : Filter.Submitter.Name;
            SubmitterSection.IsErasable = true;
        }

        void InitAdministrativeControls()
        {
            // The admin host is always shown, and InitStatuSection alone hides the status row for
            // restricted users.
            adminControlsHost.Visibility = ViewStates.Visible;

            InitStatuSection();
            InitSubmitterSection();
            InitParticipationSection();
        }

        void InitParticipationSection()
        {
            ParticipatingSection.Value = Filter.ParticipationType == null ? LocalizationManager.Translate("AllUsers") : Filter.ParticipationType.Name;
            // The participation row cannot be erased, so it falls back to "AllUsers" only while
            // ParticipationType is null.
            ParticipatingSection.IsErasable = false;
        }

        void InitStatuSection()
        {
            // The status row is hidden only for a restricted user who is not allowed user SJAs.
            StatusSection.Visibility = ViewModel.RestrictedUser && !ViewModel.AllowUserSja ? ViewStates.Gone : ViewStates.Visible;

            // The Phaze enum name is used as the translation key for the label.
            StatusSection.Value = !Filter.Phaze.HasValue ? LocalizationManager.Translate("All") : LocalizationManager.Translate(Filter.Phaze.ToString());
            StatusSection.IsErasable = true;
        }

        void InitSearchTermSection()
        {
            SearchEditText.Text = Filter.SearchTerm;
            clearSearchButton.Visibility = !string.IsNullOrEmpty(Filter.SearchTerm) ? ViewStates.Visible : ViewStates.Gone;
        }

        void SubmitterSection_EraseClicked(object sender, EventArgs e)
        {
            Filter.Submitter = null;

            // Initialize re-renders every section and reassigns the cancel callbacks, not just the
            // erased one.
            Initialize();
        }

        void StatusSection_EraseClicked(object sender, EventArgs e)
        {
            Filter.Phaze = null;

            Initialize();
        }

        void SubProjectSection_EraseClicked(object sender, EventArgs e)
        {
            Filter.SubProject = null;

            Initialize();
        }

        void ProjectSection_EraseClicked(object sender, EventArgs e)
        {
            // The subproject is cleared together with the project, because the subproject row is
            // enabled only while a project is set.
            Filter.Project = null;
            Filter.SubProject = null;

            Initialize();
        }
    }
}
