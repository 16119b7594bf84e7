/*
 * Shows a dialog with details of one work plan entry: project, subproject, comment, related users
 * and machines, and map positions for the project and subproject. The constructor inflates the
 * layout, sets the translated labels and wires the click handlers. SetData then fills the rows
 * from the entry, the view model's related resources and the full project objects. The position
 * clicks read the project and subproject stored by SetData, so SetData must run before those rows
 * are tapped. Tapping a position row opens a MapPopup; tapping the container areas or the close
 * button dismisses the dialog.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Enums;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using Exception = System.Exception;

namespace MidaTo.Android
{
    public class WorkPlanInfoPopup : Dialog
    {
        /// <summary>
        /// The stored entry, view model, project and subproject are set only by SetData.
        /// </summary>
        private WorkhourItemCompact model;
        private WorkHoursViewModel viewModel;
        private Context context;
        private LayoutInflater inflater;
        private MidaToTextView TitleTextView;
        private FrameLayout CloseButton;
        private InfoRowViewSD FieldProject;
        private InfoRowViewSD FieldSubproject;
        private InfoRowViewSD FieldRelatedResources;
        private InfoRowViewSD FieldComment;
        private MidaToFieldPositionView ProjectPositionSection;
        private MidaToFieldPositionView SubprojectPositionSection;
        private FullProject project;
        private FullSubProject subproject;
        private RelativeLayout RelatedResourcesContainer;

        private PendingAction pendingAction;
        /// <summary>
        /// Holds the most recently opened map popup; each position click replaces it.
        /// </summary>
        private MapPopup mapPopup;

        /// <summary>
        /// Uses the translucent theme. SetCanceledOnTouchOutside closes the dialog on taps outside
        /// its window.
        /// </summary>
        public WorkPlanInfoPopup(Context context) : base(context, Resource.Style.ThemeTranslucent)
        {
            this.context = context;

            inflater = LayoutInflater.FromContext(context);
            this.SetCanceledOnTouchOutside(true);

            var containerView = inflater.Inflate(Resource.Layout.alert_WorkPlanInfo, null);
            SetContentView(containerView);

            TitleTextView = containerView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            CloseButton = containerView.FindViewById<FrameLayout>(Resource.Id.closeButton);
            FieldProject = containerView.FindViewById<InfoRowViewSD>(Resource.Id.fieldProject);
            FieldSubproject = containerView.FindViewById<InfoRowViewSD>(Resource.Id.fieldSubproject);
            FieldComment = containerView.FindViewById<InfoRowViewSD>(Resource.Id.fieldComment);
            FieldRelatedResources = containerView.FindViewById<InfoRowViewSD>(Resource.Id.fieldRelatedResources);
            RelatedResourcesContainer = containerView.FindViewById<RelativeLayout>(Resource.Id.relatedResourcesContainer);
            ProjectPositionSection = containerView.FindViewById<MidaToFieldPositionView>(Resource.Id.fieldProjectPosition);
            SubprojectPositionSection = containerView.FindViewById<MidaToFieldPositionView>(Resource.Id.fieldSubprojectPosition);
            var scrollViewContainer = containerView.FindViewById<ScrollView>(Resource.Id.scrollViewContainer);
            var scrollViewHost = containerView.FindViewById<LinearLayout>(Resource.Id.scrollViewHost);

            // Clicks on the outer container, the scroll view and its host also dismiss, so taps on
            // the dialog's empty areas close it just as the close button does.
            containerView.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            scrollViewContainer.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            scrollViewHost.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            CloseButton.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            TitleTextView.Text = LocalizationManager.Translate("WorkplanDetails");
            // The label spans two lines, for example the translated "Project" followed by the
            // lowercased translated "Location".
            ProjectPositionSection.LabelText = LocalizationManager.Translate("Project") + "\n" + LocalizationManager.Translate("Location").ToLower();
            SubprojectPositionSection.LabelText = LocalizationManager.Translate("SubProject") + "\n" + LocalizationManager.Translate("Location").ToLower();
            FieldRelatedResources.LabelText = LocalizationManager.Translate("RelatedResources");
            FieldComment.LabelText = LocalizationManager.Translate("Comment");
            FieldProject.LabelText = LocalizationManager.Translate("Project");
            FieldSubproject.LabelText = LocalizationManager.Translate("SubProject");
            // CanEdit false leaves the positions read-only; clicks still open the map.
            SubprojectPositionSection.CanEdit = false;
            ProjectPositionSection.CanEdit = false;

            // project is read at click time, so the map shows the position from the last SetData
            // call.
            ProjectPositionSection.Click += (object sender, EventArgs args) =>
            {
                HandlePositionClick(context, project.MapPosition);
            };

            SubprojectPositionSection.Click += (object sender, EventArgs args) =>
            {
                HandlePositionClick(context, subproject.MapPosition);
            };

            ProjectPositionSection.LabelTextView.SetFont("arial_bold");
            SubprojectPositionSection.LabelTextView.SetFont("arial_bold");
        }

        /// <summary>
        /// Shows or hides each row from the data. The comment, project name and subproject name
        /// come from the entry. The position rows depend on the separate project and subproject
        /// arguments having a MapPosition.
        /// </summary>
        public void SetData(WorkhourItemCompact model, WorkHoursViewModel viewModel, FullProject project, FullSubProject subproject)
        {
            this.model = model;
            this.viewModel = viewModel;
            this.project = project;
            this.subproject = subproject;

            // A null or empty comment hides the row.
            if (string.IsNullOrEmpty(model.Comment))
            {
                FieldComment.Visibility = ViewStates.Gone;
            }
            else
            {
                FieldComment.Visibility = ViewStates.Visible;
                FieldComment.Value = model.Comment;
            }

            // The container is hidden only when both the users and the machines lists are empty.
            // Both lists must be non-null.
            if (viewModel.CurrentWorkPlanRelatedResources.Users.Count == 0 && viewModel.CurrentWorkPlanRelatedResources.Machines.Count == 0)
            {
                RelatedResourcesContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                RelatedResourcesContainer.Visibility = ViewStates.Visible;
                // The value is rebuilt from empty on each call, one name per line, users first and
                // then machines. For example, users "A" and "B" and machine "M" give "A\nB\nM\n".
                FieldRelatedResources.Value = "";
                foreach (var user in viewModel.CurrentWorkPlanRelatedResources.Users)
                {
                    var row = inflater.Inflate(Resource.Layout.textviewura14greyfont4a, null);
                    row.FindViewById<MidaToTextView>(Resource.Id.textView).Text = user.Name;
                    FieldRelatedResources.Value += user.Name + "\n";
                }

                foreach (var machine in viewModel.CurrentWorkPlanRelatedResources.Machines)
                {
                    var row = inflater.Inflate(Resource.Layout.textviewura14greyfont4a, null);
                    row.FindViewById<MidaToTextView>(Resource.Id.textView).Text = machine.Name;
                    FieldRelatedResources.Value += machine.Name + "\n";
                }
                // Redraws the row after its text was changed by repeated appends.
                FieldRelatedResources.Invalidate();
            }

            if (model.Project != null)
            {
                FieldProject.Value = model.Project.Name;
                FieldProject.Visibility = ViewStates.Visible;
            }
            else
            {
                FieldProject.Visibility = ViewStates.Gone;
            }

            if (model.SubProject != null)
            {
                FieldSubproject.Visibility = ViewStates.Visible;
                FieldSubproject.Value = model.SubProject.Name;
            }
            else
            {
                FieldSubproject.Visibility = ViewStates.Gone;
            }
            
            // Erase clears coordinates left from an earlier SetData before the row is hidden, so a
            // reused dialog shows no stale position.
            if (project != null && project.MapPosition != null)
            {
                ProjectPositionSection.Visibility = ViewStates.Visible;
                ProjectPositionSection.SetCoordinates(project.MapPosition.Lat, project.MapPosition.Lon);
            }
            else
            {
                ProjectPositionSection.Erase();
                ProjectPositionSection.Visibility = ViewStates.Gone;
            }

            if (subproject != null && subproject.MapPosition != null)
            {
                SubprojectPositionSection.Visibility = ViewStates.Visible;
                SubprojectPositionSection.SetCoordinates(subproject.MapPosition.Lat, subproject.MapPosition.Lon);
            }
            else
            {
                SubprojectPositionSection.Erase();
                SubprojectPositionSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Opens a new map popup at the given point, titled with the translated "ViewPosition"
        /// text.
        /// </summary>
        private void HandlePositionClick(Context context, Shared.Models.LocationPoint lPoint)
        {
            mapPopup = new MapPopup(LocalizationManager.Translate("ViewPosition"), lPoint, context);
            mapPopup.Show();
        }
    }
}
