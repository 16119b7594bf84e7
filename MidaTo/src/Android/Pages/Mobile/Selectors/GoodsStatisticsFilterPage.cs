/*
 * Filter page for goods statistics. It shows the project and, when the filter allows, the
 * subproject held in GoodsViewModel.StatisticsFilter, together with a list of date periods.
 * Picking a period writes its start and end into that shared filter and goes back. The project and
 * subproject rows open a universal select page after setting the view model's collection context
 * and notification type. Because the filter lives on the singleton, the page that opened this one
 * sees the changes without any result being passed back.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Newtonsoft.Json;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Adapters.WorkhoursSummary;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Enums;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
    public class GoodsStatisticsFilterPage : BaseCancalablePage
    {
        private ListView periodListView;
        private MidaToTextView titleView;

        // Settings
        private DatePeriodsAdapter adapter;

        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subProjectSection;
        private LinearLayout projectsFilterHost;

        public DatePeriodCallback ResultCallback { get; set; }

        private GoodsViewModel ViewModel => GoodsViewModel.Instance;

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            View outerView = inflater.Inflate(Resource.Layout.GoodsFilterOverlayPage, null);

            projectsFilterHost = outerView.FindViewById(Resource.Id.goodsFilterOverlay_projectsSpecificsHost) as LinearLayout;

            // The layout is shared with PeriodSelectionPage, and this page forces the project
            // filter area to visible.
            projectsFilterHost.Visibility = ViewStates.Visible;
            projectSection = outerView.FindViewById(Resource.Id.goodsFilterOverlay_projectSection) as MidaToFieldSelectView;
            subProjectSection = outerView.FindViewById(Resource.Id.goodsFilterOverlay_subProjectSection) as MidaToFieldSelectView;
            periodListView = outerView.FindViewById(Resource.Id.goodsFilterOverlay_periodListView) as ListView;
            titleView = outerView.FindViewById(Resource.Id.goodsFilterOverlay_titleView) as MidaToTextView;
            this.Initialize();
            return outerView;
        }

        private void Initialize()
        {
            this.titleView.Text = LocalizationManager.Translate("SetPeriod");
            // The periods come from the view model rather than from a property set by the caller.
            this.adapter = new DatePeriodsAdapter(this.Activity, ViewModel.Periods);

            var filter = this.ViewModel.StatisticsFilter;

            this.SetProjectSection(filter);
            this.SetSubprojectSection(filter);

            // The period event is subscribed once here, when the view is built, rather than in
            // AssignEvents.
            this.adapter.OnDatePeriodCallback += this.Adapter_OnDatePeriodCallback;
            this.periodListView.Adapter = this.adapter;
        }

        private void SetSubprojectSection(StatisticsFilter source)
        {
            // When the subproject is hidden, its displayed value is not updated.
            if(source.SubProjectVisible)
            {
                this.subProjectSection.Visibility = ViewStates.Visible;
                this.subProjectSection.Value = source.SubProjectDisplay;
            }
            else
            {
                this.subProjectSection.Visibility = ViewStates.Gone;
            }
        }

        private void SetProjectSection(StatisticsFilter source)
        {
            //set display text
            this.projectSection.Value = source.ProjectDisplay;
        }

        /// <summary>
        /// Stores start and end on the shared filter and leaves the page straight away.
        /// </summary>
        private void Adapter_OnDatePeriodCallback(DateTime start, DateTime end, PeriodType periodType)
        {
            this.ViewModel.StatisticsFilter.PeriodStart = start;
            this.ViewModel.StatisticsFilter.PeriodEnd = end;
            NavigationManager.Backward();
        }

        protected override void AssignEvents()
        {
            this.projectSection.RowClicked += this.ProjectSection_Click;
            this.subProjectSection.RowClicked += this.SubProjectSection_Click;
        }

        protected override void UnassignEvents()
        {
            this.projectSection.RowClicked -= this.ProjectSection_Click;
            this.subProjectSection.RowClicked -= this.SubProjectSection_Click;
        }

        private void SubProjectSection_Click(object sender, EventArgs e)
        {
            var filter = this.ViewModel.StatisticsFilter;

            // With no subprojects loaded, a click on this row does nothing.
            if (this.ViewModel.CurrentFilterSubprojects != null && this.ViewModel.CurrentFilterSubprojects.Count > 0)
            {
                // Passes -1 as the selected id when the filter has no subproject.
                this.UniversalSelectPage(
                           filter.SubProject != null ? filter.SubProject.Id : -1,
                           collectionContext: GoodsRegistrationCollectionContext.StatisticsFilterSubproject,
                           notificationType: NotificationType.GoodsFilterSubproject,
                           false);
            }
        }

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            var filter = this.ViewModel.StatisticsFilter;
            this.UniversalSelectPage(
                       filter.Project != null ? filter.Project.Id : -1,
                       collectionContext: GoodsRegistrationCollectionContext.StatisticsFilterProject,
                       notificationType: NotificationType.GoodsFilterProject);
        }

        protected void UniversalSelectPage(
            int id,
            GoodsRegistrationCollectionContext collectionContext = GoodsRegistrationCollectionContext.None,
            NotificationType notificationType = NotificationType.None,
            bool useProducts = false)
        {
            // With a context of None, neither the collection context nor the notification type is
            // changed.
            if (collectionContext != GoodsRegistrationCollectionContext.None)
            {
                this.ViewModel.CollectionContext = collectionContext;
                this.ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> selectCallback = new Action<int>((position) =>
            {
                this.ViewModel.ContextAwareSelectedIndex = position;
            });

            SearchTermCallback termCallback = new SearchTermCallback((searchTerm) =>
            {
                this.ViewModel.ContextAwareSearchTerm = searchTerm;
                return this.ViewModel.ContextAwareCollection;
            });

            RefreshCallback refreshCallback = new RefreshCallback(async () =>
            {
                var result = await this.ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }

                return ViewModel.ContextAwareCollection;
            });


            // IUpdateAll lets either adapter type go to the same navigation call.
            IUpdateAll adapter;

            // useProducts picks the products adapter. Both adapters get SelectedId so the current
            // choice can be marked.
            if (useProducts)
            {
                adapter = new UniversalSelectProductsAdapter(this.Activity, this.ViewModel.ContextAwareCollection)
                {
                    SelectedId = id
                };
            }
            else
            {
                adapter = new UniversalSelectAdapter(
                this.Activity,
                this.ViewModel.ContextAwareCollection,
                Resource.Layout.UniversalSelectPageRow)
                {
                    SelectedId = id
                };
            }

            // Unlike the SJA single-select call, this one passes refreshCallback, so the select
            // page can reload the collection.
            NavigationManager.ForwardToUniversalSelectPage(
                selectCallback,
                adapter,
                termCallback,
                refreshCallback,
                pushListener: this.ViewModel);

        }
    }
}
