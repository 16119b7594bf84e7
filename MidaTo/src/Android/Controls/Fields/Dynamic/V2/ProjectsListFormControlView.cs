/*
 * Lets the user pick a project and then a subproject for a ProjectsListFormControl. Tapping either
 * row makes this control the shared FormsViewModel's current control and sets the view model's
 * collection context. It then opens a searchable select page over the view model's context-aware
 * collection. The chosen position goes back to the view model, and BindModel redraws the rows.
 * Erase buttons clear the model directly. BindModel derives each row's text, hint, enabled and
 * erasable state from data, so SetSource must store data before calling it.
 */
using global::Android.Content;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class ProjectsListFormControlView : FormControlBaseView, IValidationField
    {
        MidaToFieldSelectViewForms projectSection, subprojectSection;
        ProjectsListFormControl data;
        MidaToFrameLayout mainFrameLayout;
        MidaToTextView subprojectLabel;

        /// <summary>
        /// This is a shared singleton. The select page is handed it and works from the current
        /// control, context and search term set here.
        /// </summary>
        private FormsViewModel ViewModel => FormsViewModel.Instance;

        public ProjectsListFormControlView(Context context, ProjectsListFormControl data) : base(context)
        {
            this.SetSource(data);
        }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.Fields_Dynamic_V2_ProjectsListFormControlView);
            this.mainFrameLayout = base.FindViewById<MidaToFrameLayout>(Resource.Id.mainFrame);
            this.projectSection = this.mainFrameLayout.FindViewById<MidaToFieldSelectViewForms>(Resource.Id.ProjectSelectFieldView);
            this.subprojectSection = this.mainFrameLayout.FindViewById<MidaToFieldSelectViewForms>(Resource.Id.SubProjectSelectFieldView);
            this.subprojectLabel = this.mainFrameLayout.FindViewById<MidaToTextView>(Resource.Id.SubProjectTextView);

            // Tapping a row opens the select page; the erase buttons clear values without
            // navigating.
            this.projectSection.RowClicked += this.ProjectSection_Click;
            this.subprojectSection.RowClicked += this.SubProjectSection_Click;

            this.projectSection.EraseClicked += ProjectSectionOnEraseClicked;
            this.subprojectSection.EraseClicked += SubprojectSectionOnEraseClicked;
        }

        /// <summary>
        /// Clearing the project also clears any chosen subproject. BindModel only changes hints
        /// and enablement.
        /// </summary>
        private void ProjectSectionOnEraseClicked(object sender, EventArgs eventArgs)
        {
            this.data.Project = null;
            this.data.SubProject = null;
            this.BindModel();
        }

        private void SubprojectSectionOnEraseClicked(object sender, EventArgs eventArgs)
        {
            // Only the subproject is cleared; the project stays.
            data.SubProject = null;
            this.BindModel();
        }

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            // CurrentControl is set before the page opens. The adapter's SelectedId is the
            // project's Id, or -1 when no project is chosen.
            this.ViewModel.CurrentControl = this.data;
            this.UniversalSelectPage(data.Project != null ? data.Project.Id : -1, FormsCollectionContext.ControlProjects, Shared.Models.PushNotifications.NotificationType.SelectProject);
        }

        private void SubProjectSection_Click(object sender, EventArgs e)
        {
            this.ViewModel.CurrentControl = this.data;
            // Same flow for subprojects, with -1 when no subproject is chosen.
            this.UniversalSelectPage(data.SubProject != null ? data.SubProject.Id : -1, FormsCollectionContext.ControlSubProjects, Shared.Models.PushNotifications.NotificationType.SelectSubProject);
        }

        protected void UniversalSelectPage(int id, FormsCollectionContext collectionContext = FormsCollectionContext.None, Shared.Models.PushNotifications.NotificationType notificationType = Shared.Models.PushNotifications.NotificationType.None)
        {
            // Context and notification type change only for a real context; with None the view
            // model keeps whatever was set last. This must happen before the adapter below reads
            // ContextAwareCollection.
            if (collectionContext != FormsCollectionContext.None)
            {
                this.ViewModel.CollectionContext = collectionContext;
                this.ViewModel.CurrentNotificationType = notificationType;
            }

            // The select page reports a position. Storing it in the view model and rebinding
            // redraws both rows from data.
            Action<int> callback = (position) => {
                this.ViewModel.ContextAwareSelectedIndex = position;

                this.BindModel();
            };

            // Each search stores the term on the view model, then returns the view model's
            // collection.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                this.ViewModel.ContextAwareSearchTerm = searchTerm;

                return this.ViewModel.ContextAwareCollection;
            };

            // A failed refresh shows an alert but still returns the current collection, so the
            // page keeps a list.
            RefreshCallback refreshCallback = async () =>
            {
                var result = await this.ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return this.ViewModel.ContextAwareCollection;
            };

            var adapter = new UniversalSelectAdapter(this.Context, this.ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectItemForms);
            adapter.SelectedId = id;

            NavigationManager.ForwardToUniversalSelectPage(callback, adapter, searchTermCallback, refreshCallback, null, this.ViewModel);
        }

        void SetSource(ProjectsListFormControl data)
        {
            this.SetModel(data);
            this.data = data;
            this.BindModel();
        }

        private void BindModel()
        {
            // The project row is editable and shows a hint until the parent is submitted. It is
            // erasable only if it is also not required.
            this.projectSection.Value = data.Project != null ? data.Project.Name : "";
            this.projectSection.ValueHint = !this.data.IsParentSubmitted ? LocalizationManager.Translate("SelectProject") : string.Empty;
            this.projectSection.Enabled = !this.data.IsParentSubmitted;
            this.projectSection.IsErasable = !this.data.IsParentSubmitted && !this.data.Required;
            this.projectSection.ValueColor = this.Resources.GetColor(Resource.Color.form_widget_input_text_color_original);

            this.subprojectSection.Value = data.SubProject != null ? data.SubProject.Name : "";
            // Hint order: no project and not submitted gives SelectProjectFirst. A project without
            // subprojects gives NoSubprojectRegistered, even after submission. Otherwise the hint
            // is empty; for example, a submitted control with no project shows no hint.
            this.subprojectSection.ValueHint = this.data.Project == null && !this.data.IsParentSubmitted ? LocalizationManager.Translate("SelectProjectFirst") : this.data.Project != null && !this.data.Project.HasSubProjects ? LocalizationManager.Translate("NoSubprojectRegistered") : string.Empty;
            // A subproject can be picked only after choosing a project that has subprojects, and
            // only before submission.
            this.subprojectSection.Enabled = this.data.Project != null && this.data.Project.HasSubProjects && !this.data.IsParentSubmitted;
            // Uses the same erasable rule as the project row, whether or not a project is set.
            this.subprojectSection.IsErasable = !this.data.IsParentSubmitted && !this.data.Required;
            this.subprojectSection.ValueColor = this.Resources.GetColor(Resource.Color.form_widget_input_text_color_original);

            this.subprojectLabel.Text = data.SubProjectsLabel;
        }
    }
}
