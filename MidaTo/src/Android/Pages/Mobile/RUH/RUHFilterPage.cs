/*
 * Shows filter fields for loading reports, each bound to a filter data model on the shared
 * RUHViewModel, and lets the user reload reports with them. OnCreateView finds the views, and
 * Initialize pairs each one with a controller in a list that AssignEvents and UnassignEvents
 * toggle together. The load button fetches reports and then navigates back. A static
 * ScrollPosition keeps the scroll offset across detach and reattach.
 */
using System.Collections.Generic;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Android.Controls.Controllers;
using MidaTo.Shared.ViewModels;
using global::Android.Widget;

namespace MidaTo.Android.Pages.Mobile.RUH
{
    public class RUHFilterPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Static, so the offset outlives a page instance; it is saved on detach and reapplied on
        /// attach.
        /// </summary>
        public static int ScrollPosition { get; set; }

        private List<BaseControlController> controllers;
        private RelativeLayout headerLayout;
        private MidaToTextView txtHeader;
        private MidaToStackTableView stackTableView;
        private MidaToButton loadEventsButton;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subProjectSection;
        private MidaToFieldSelectView registrationTypeSection;
        private MidaToFieldCheckView showOnlyClosedSection;

        /// <summary>
        /// The filter data models bound here belong to the same singleton whose GetRUHReportsAsync
        /// the load button calls.
        /// </summary>
        protected RUHViewModel viewModel
        {
            get { return RUHViewModel.Instance; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentFilterRUH, null);

            view.AddOnAttachStateChangeListener(this);

            headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            txtHeader = view.FindViewById<MidaToTextView>(Resource.Id.txt_Header);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);

            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
            registrationTypeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.registrationTypeSection);
            showOnlyClosedSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.showOnlyClosedSection);

            loadEventsButton = view.FindViewById<MidaToButton>(Resource.Id.loadEventsButton);

            Initialize();

            return view;
        }

        private void Initialize()
        {
            controllers = new List<BaseControlController>();

            var projectController = new MidaToFieldSelectViewController(projectSection, viewModel.FilterProjectControlDataModel, false);
            var subProjectController = new MidaToFieldSelectViewController(subProjectSection, viewModel.FilterSubProjectControlDataModel, false);
            var registrationTypeController = new MidaToFieldSelectViewController(registrationTypeSection, viewModel.FilterRegistrationTypeControlDataModel, false);
            var showOnlyClosedController = new MidaToFieldCheckViewController(showOnlyClosedSection, viewModel.FilterIncludeItemTypeControlDataModel);

            controllers.Add(projectController);
            controllers.Add(subProjectController);
            controllers.Add(registrationTypeController);
            controllers.Add(showOnlyClosedController);
        }

        /// <summary>
        /// Waits for the fetch with argument true before navigating back, so the previous page is
        /// shown only after loading ends.
        /// </summary>
        private async void LoadEventsButton_Click(object sender, System.EventArgs e)
        {
            await viewModel.GetRUHReportsAsync(true);
            NavigationManager.Backward();
        }

        #region Base Implementation

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so ScrollTo runs on a later UI message rather than inside the attach
            // callback.
            attachedView.Post(new System.Action(() =>
            {
                attachedView.ScrollTo(0, ScrollPosition);
            }));
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Mirrored by UnassignEvents. Both depend on Initialize having filled controllers.
        /// </summary>
        protected override void AssignEvents()
        {
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].AssignEvents();
            }

            loadEventsButton.Click += LoadEventsButton_Click;
        }

        protected override void UnassignEvents()
        {
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].UnAssignEvents();
            }

            loadEventsButton.Click -= LoadEventsButton_Click;
        }

        #endregion
    }
}
