/*
 * Edits and submits the photo bucket held by the projects view model singleton, which holds a
 * project, an optional subproject, a comment and a list of images. OnCreateView looks up the field
 * views, then Initialize copies the bucket's values into them and sets the cancel callbacks.
 * AssignEvents and UnassignEvents add and remove the same handlers, which write user input back
 * into the bucket. Reload runs unassign, initialize and assign in that order, so no handler is
 * attached twice. On the first resume the gallery opens at once. Saving uploads the bucket and,
 * depending on the result, points the user to the invalid field, offers a retry, or reports
 * success and reloads.
 */
using System;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Gms.Maps.Model;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models;
using MidaTo.Shared;
using PushNotifications = MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Projects;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Projects
{
    public class ProjectSubmitPhotosPage : BaseCancalablePage
    {
        private MidaToTextView headerSection;
        private MidaToStackTableView stackTableView;
        private MidaToFieldSelectView projectSection;

        private MidaToFieldSelectView subprojectSection;

        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldGalleryView photosSection;

        private MidaToButton saveButton;

        /// <summary>
        /// Both properties read through to the singleton on every access, so the page always sees
        /// whatever bucket the view model holds at that moment rather than a copy taken at
        /// creation.
        /// </summary>
        private ProjectsViewModel ViewModel => ProjectsViewModel.Instance;
        private PhotoBucket CurrentItem => ViewModel.PhotoBucket;

        /// <summary>
        /// Static, so the flag is shared by every instance of the page: once any instance has
        /// resumed, later instances skip the automatic gallery opening unless some other code sets
        /// it back to true.
        /// </summary>
        public static bool InitialStart = true;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.project_submit_photos_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.headerSec);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.project);
            subprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subproject);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.comment);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.images);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            // Must run after every FindViewById above, because each init method writes straight
            // into these fields.
            Initialize();

            return view;
        }

        private void Initialize()
        {
            HeaderSectionInit();
            StackTableViewInit();
            ProjectSectionInit();
            SubprojectSectionInit();
            CommentSectionInit();
            PhotosSectionInit();
            SaveButtonInit();

            // The base page decides when to call these; the soft cancel passes no argument, while
            // the forced cancel passes true to the same view model method.
            TryCancelModelCallback = () => ViewModel.CancelPhotoBucketAsync();
            ForceCancelModelCallback = () => ViewModel.CancelPhotoBucketAsync(true);
        }

        private void HeaderSectionInit()
        {

        }

        private void StackTableViewInit()
        {

        }

        private void ProjectSectionInit()
        {
            projectSection.Value = CurrentItem.Project?.Name;
        }

        private void SubprojectSectionInit()
        {
            // The "Select" hint shows only when a subproject is mandatory; otherwise the hint is
            // cleared.
            subprojectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? LocalizationManager.Translate("Select") : null;
            subprojectSection.Value = CurrentItem.SubProject?.Name;
            subprojectSection.Visibility = CurrentItem.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
			// The erase control appears only when a subproject is optional and one is set. For
			// example, with the rule off and a subproject chosen it is true, but with no
			// subproject or with the rule on it is false.
			subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && CurrentItem.SubProject != null;
        }

        private void CommentSectionInit()
        {
            commentSection.Value = CurrentItem.Comment;
        }

        private void PhotosSectionInit()
        {
            var photoCount = CurrentItem.Images.Count;
            // With zero images the field gets null instead of "0", so it looks empty; with 3
            // images it shows "3".
            photosSection.Value = photoCount > 0 ? photoCount.ToString() : null;
        }

        private void SaveButtonInit()
        {
            // Save starts enabled only if the bucket reports unsaved changes; afterwards
            // CurrentItem_EditStateChanged keeps it in step.
            saveButton.Enabled = CurrentItem.Changed;
        }

        protected override void AssignEvents()
        {
            projectSection.RowClicked += ProjectSection_Click;
            subprojectSection.RowClicked += SubprojectSection_Click;
            subprojectSection.EraseClicked += OnEraseSubProject_Click;
            commentSection.ValueChanged += OnCommentValueChanged;
            photosSection.RowClicked += Photos_Clicked;

            // Guards against the view model having no bucket, so the other handlers can still be
            // attached.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += CurrentItem_EditStateChanged;
            }

            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            projectSection.RowClicked -= ProjectSection_Click;
            subprojectSection.RowClicked -= SubprojectSection_Click;
            subprojectSection.EraseClicked -= OnEraseSubProject_Click;
            commentSection.ValueChanged -= OnCommentValueChanged;
            photosSection.RowClicked -= Photos_Clicked;

            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= CurrentItem_EditStateChanged;
            }

            saveButton.Click -= SaveButton_Click;
        }

        public override void OnResume()
        {
            base.OnResume();

            // OnResume also fires when the user comes back from the gallery, so clearing the flag
            // before opening it stops the gallery from reopening in a loop.
            if(InitialStart)
            {
                InitialStart = false;

                OpenGallery();
            }
        }

        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            CurrentItem.SubProject = null;
            // Re-running the init hides the erase control and restores the hint now that no
            // subproject is set.
            SubprojectSectionInit();
        }

        private void Photos_Clicked(object sender, EventArgs e)
        {
            OpenGallery();
        }

        private void OpenGallery()
        {
            // The gallery receives only callbacks and never the bucket itself. Appends and
            // removals go through the view model, and the camera callback does nothing.
            Action imageGalleryFromCameraCallback = () => { };
            Action<ImageMetaData> appendImageMetaCallback = (ImageMetaData result) => { ViewModel.AppendPhotoBucketImage(result); };
            Action<int> removePhotoBucketImageCallback = (int result) => { ViewModel.RemovePhotoBucketImage(result); };

            // Both delete-all variants call the same reset synchronously and wrap the result in a
            // finished task. The local one passes force false and the web one passes force true.
            Func<System.Threading.Tasks.Task<Shared.Models.Results.BaseResult>> deleteAllCallbackLocal = () => System.Threading.Tasks.Task.FromResult(ViewModel.ResetPhotoBucketImages(force: false));
            Func<System.Threading.Tasks.Task<Shared.Models.Results.BaseResult>> deleteAllCallbackWeb = () => System.Threading.Tasks.Task.FromResult(ViewModel.ResetPhotoBucketImages(force: true));
            
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, CurrentItem.Images), appendImageMetaCallback, removePhotoBucketImageCallback, imageGalleryFromCameraCallback, deleteAllCallbackLocal, deleteAllCallbackWeb);
        }

        private void CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabled for the length of the upload so a second tap cannot start a parallel save;
            // each failure path turns it back on.
            saveButton.Enabled = false;
            ProgressManager.Message(ViewModelBase.StringService.UploadingImages, true);

            var result = await ViewModel.SavePhotoBucketAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                saveButton.Enabled = true;

                // NotAcceptable marks a validation failure that names the offending field in
                // InvalidMemberType; every other non-OK status goes to the generic alert.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scrollView = View as ScrollView;
                        var top = stackTableView.Top;

                        View viewToAlarm = null;
                        // Error types not listed here leave viewToAlarm null, so only the toast is
                        // shown.
                        switch (result.InvalidMemberType)
                        {
                            case PhotoBucketErrorType.Project:
                                viewToAlarm = projectSection;
                                break;
                            case PhotoBucketErrorType.SubProject:
                                viewToAlarm = subprojectSection;
                                break;
                            case PhotoBucketErrorType.Images:
                                viewToAlarm = photosSection;
                                break;
                        }

                        if (viewToAlarm != null)
                        {
                            // Field tops are relative to the stack table, so the table's own top
                            // is added. For example, a table top of 200 and a field top of 350
                            // scroll to 550 minus one dp in pixels. Nothing scrolls when the root
                            // view is not a ScrollView.
                            scrollView?.SmoothScrollTo(0, top + viewToAlarm.Top - ValueConverterManager.DpToPx(1));
                            ((IValidationField)viewToAlarm).Alarm();
                        }
                    }, 2000);
                }
                else
                {
                    // The retry action calls this handler again with null arguments, which runs
                    // the whole save flow once more from the start.
                    AlertManager.ShowFromRegistration(result, () =>
                    {
                        SaveButton_Click(null, null);
                    });
                }
                return;
            }

            ProgressManager.End();

            Action callback = null;
            // The navigation parameter is used only if it is an Action; any other value is
            // ignored.
            if (Parameter is Action)
                callback = (Parameter as Action);

            ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("PhotosSubmitted"), () => 
            {
                callback?.Invoke();
                // Runs after the optional callback, so the fields are refreshed from whatever
                // bucket the view model holds at that point.
                this.Reload();
            }, 2000);
        }

        private void OnCommentValueChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change, so the bucket's comment always matches the field without
            // any separate save step.
            CurrentItem.Comment = e.Text.ToString();
        }

        public void Reload()
        {
            UnassignEvents();
            Initialize();
            AssignEvents();
        }

        #region Project

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            // -1 is sent when no project is chosen; the same convention is used for subprojects
            // below.
            UniversalSelectPage(CurrentItem.Project != null ? CurrentItem.Project.Id : -1, Shared.Models.WorkHours.CollectionContext.PhotoBucketProjects, PushNotifications.NotificationType.ProjectsChanged);
        }

        #endregion
        #region Subproject

        private void SubprojectSection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(CurrentItem.SubProject != null ? CurrentItem.SubProject.Id : -1, Shared.Models.WorkHours.CollectionContext.PhotoBucketSubProjects, PushNotifications.NotificationType.SubProjectsChanged);
        }

        #endregion

        #region UniversalSelect

        /// <summary>
        /// Points the view model's context-aware collection at the requested list, then opens the
        /// shared selection page. With CollectionContext.None the previous context and notification
        /// type stay in place.
        /// </summary>
        protected void UniversalSelectPage(int id, Shared.Models.WorkHours.CollectionContext collectionContext = Shared.Models.WorkHours.CollectionContext.None, PushNotifications.NotificationType notificationType = PushNotifications.NotificationType.None)
        {
            if (collectionContext != Shared.Models.WorkHours.CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            // The selection page reports the picked position, not an id; the view model maps it
            // within the current context.
            Action<int> selectCallback = new Action<int>((position) => { ViewModel.ContextAwareSelectedIndex = position; });
            SearchTermCallback searchTermCallback = new SearchTermCallback((searchTerm) => {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });
            // When a refresh fails an alert is shown, but the collection the view model currently
            // holds is still returned, so the list stays usable.
            RefreshCallback refreshCallback = new RefreshCallback(async () => {

                var refreshResult = await ViewModel.RefreshContextAwareCollectionAsync();
                if (refreshResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(refreshResult.Title, refreshResult.Error, LocalizationManager.Translate("Ok"), null, false);
                }

                return ViewModel.ContextAwareCollection;
            });

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.universal_selection_item);
            // Marks the entry that is already selected; -1 matches no entry.
            adapter.SelectedId = id;

            NavigationManager.ForwardToUniversalSelectPage(selectCallback, adapter, searchTermCallback, refreshCallback, pushListener: ViewModel);
        }


        #endregion
    }
}
