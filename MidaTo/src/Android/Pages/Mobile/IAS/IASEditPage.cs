/*
 * Binds the shared IAS view model's current item to a form of select, text, status, comment and
 * gallery fields. While the item is unsaved (Id 0) the fields can be edited; once it has an Id
 * they are read-only, and status and comment appear. Tapping a select row opens a universal
 * selector page, which reports back through the view model's collection context, search term and
 * selected index. Text edits are written straight into the item. Save calls the view model and
 * then, depending on the status code, goes back after a toast, scrolls to and flags the invalid
 * field, or asks to retry the image upload. Clear force-cancels and re-runs Initialize to redraw
 * every field.
 */
using System;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.IAS;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.IAS
{
    /// <summary>
    /// Edits the view model's current observation or suggestion; Id 0 means a new unsaved item, and
    /// most fields lock once the item has an Id.
    /// </summary>
    public class IASEditPage : BaseCancalablePage
    {
        #region Init

        /// <summary>
        /// The section fields are looked up once in OnCreateView. Initialize, AssignEvents and the
        /// handlers dereference them without null checks.
        /// </summary>
        private MidaToFieldSelectView ProjectSection;
        private MidaToFieldSelectView SubProjectSection;
        private MidaToFieldSelectView TypeSection;
        private MidaToFieldSelectView StatusSection;
        private MidaToFieldMultiLineEditView TitleSection;
        private MidaToFieldMultiLineEditView DescriptionSection;
        private MidaToFieldMultiLineEditView CommentSection;
        private MidaToFieldGalleryView PhotosSection;
        private MidaToButton saveButton;
        private MidaToButton clearButton;
        private MidaToStackTableView fieldsStackTableView;
        private ScrollView iasEditMainScroll;
        private FrameLayout ButtonsSection;
        /// <summary>
        /// Both properties read the singleton on each access, so every Init method and handler sees
        /// whichever item the view model holds at that moment.
        /// </summary>
        private IASViewModel ViewModel { get { return IASViewModel.Instance; } }
        private ObservationSuggestion Source { get { return this.ViewModel.CurrentItem; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without a parent, so the returned view is unattached until
            // the host adds it.
            View view = inflater.Inflate(Resource.Layout.ias_edit_page, null);

            ProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectsection);
            SubProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subprojectsection);
            TypeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.typesection);
            StatusSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.statussection);
            TitleSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.titlesection);
            DescriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.descriptionsection);
            CommentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentsection);
            PhotosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.photossection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.savebutton);
            clearButton = view.FindViewById<MidaToButton>(Resource.Id.clearbutton);
            iasEditMainScroll = view.FindViewById<ScrollView>(Resource.Id.ias_edit_main_scroll);
            fieldsStackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stack_table_view);
            ButtonsSection = view.FindViewById<FrameLayout>(Resource.Id.ButtonsContainer);

            // Initialize has to run after every lookup above, because each Init method writes
            // straight into those views.
            Initialize();

            return view;
        }

        private void Initialize()
        {
            // A new item always shows its save and clear buttons, whatever its edit state.
            if(Source.Id == 0)
            {
                ButtonsSection.Visibility = ViewStates.Visible;
            }
            else
            {
                // For a saved item the save and clear buttons show only when Equals() on the
                // source reports false.
                ButtonsSection.Visibility = Source.Equals() ? ViewStates.Gone : ViewStates.Visible;
            }

            // Each Init method reads only Source and the view model, so any one can be re-run
            // alone, as the subproject erase handler does.
            this.InitProjectSection();
            this.InitSubProjectSection();
            this.InitTypeSection();
            this.InitStatusSection();
            this.InitTitleSection();
            this.InitDescriptionSection();
            this.InitCommentsSection();
            this.InitPhotosSection();

            // The cancel callbacks are reassigned on every Initialize, including re-initialization
            // after a clear.
            this.TryCancelModelCallback = () => this.ViewModel.CancelCurrentItemAsync(true, false);
            // This differs from the try-cancel callback only in its second argument.
            this.ForceCancelModelCallback = () => this.ViewModel.CancelCurrentItemAsync(true, true);
        }

        private void InitProjectSection()
        {
            ProjectSection.ValueHint = LocalizationManager.Translate("Select");
            // A missing project leaves the value empty so the "Select" hint shows through. The row
            // can be used only while the item is new.
            ProjectSection.Value = Source.Project == null ? String.Empty : Source.Project.Name;
            ProjectSection.Enabled = Source.Id == 0;
        }

        /// <summary>
        /// Visibility and enabled state are set independently. For example, a saved item with a
        /// chosen subproject gets isAvailable true and isEnabled false, so the row is shown
        /// read-only. The separator follows visibility only.
        /// </summary>
        protected void ChangeState(bool isAvailable, bool isEnabled, View sectionView, View separatorView = null)
        {
            sectionView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            sectionView.Enabled = isEnabled;

            if (separatorView != null)
            {
                separatorView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void InitSubProjectSection()
        {
            // A new item shows subprojects only if some exist for the project; a saved item shows
            // them only if one was chosen, and orders never show them.
            bool isAvailable = Source.ShowSubProject
                                && Source.Project != null
                                && !Source.Project.IsOrder
                                && (((this.ViewModel.CurrentSubprojects.Count > 0) && Source.Id == 0) || (Source.Id > 0 && Source.SubProject != null));
                              
            // The row is enabled only for a new item with at least one subproject loaded. On a
            // saved item it is always read-only.
            this.ChangeState(isAvailable, Source.Id == 0 && this.ViewModel.CurrentSubprojects.Count > 0, SubProjectSection, null);

            // Hint: "Select" when subprojects exist and selection is mandatory, blank when they
            // exist but are optional, and otherwise a notice that none are registered.
            SubProjectSection.ValueHint = this.ViewModel.CurrentSubprojects != null && this.ViewModel.CurrentSubprojects.Count > 0 && RegistrationRules.Instance.MandatorySubProjectSelection
                ? LocalizationManager.Translate("Select")
                : this.ViewModel.CurrentSubprojects != null && this.ViewModel.CurrentSubprojects.Count > 0
                    ? String.Empty
                    : LocalizationManager.Translate("NoSubprojectRegistered");

            // A missing subproject yields null here, while the other select sections fall back to
            // String.Empty.
            SubProjectSection.Value = Source.SubProject != null ? Source.SubProject.Name : null;
            // Clearing is offered only on new items with an optional subproject already set.
            SubProjectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && Source.Id == 0 && Source.SubProject != null;
        }

        private void InitTypeSection()
        {
            TypeSection.ValueHint = LocalizationManager.Translate("Select");
            TypeSection.Value = Source.IASType != null ? Source.IASType.Name : String.Empty;
            TypeSection.Enabled = Source.Id == 0;
        }

        private void InitStatusSection()
        {
            // Status is shown only for saved items. A new item hides the row entirely instead of
            // showing an empty value.
            if (Source.Id > 0)
            {
                StatusSection.Visibility = ViewStates.Visible;
                StatusSection.Value = Source.Status != null ? Source.Status.Name : String.Empty;
                // Always false here, since this branch runs only for saved items.
                StatusSection.Enabled = Source.Id == 0;
            }
            else
            {
                StatusSection.Visibility = ViewStates.Gone;
            }
        }

        private void InitTitleSection()
        {
            TitleSection.ValueHint = LocalizationManager.Translate("Enter");
            TitleSection.Value = Source.Title;
            TitleSection.Enabled = Source.Id == 0;
        }

        private void InitDescriptionSection()
        {
            DescriptionSection.ValueHint = LocalizationManager.Translate("Enter");
            DescriptionSection.Value = Source.Description;
            DescriptionSection.Enabled = Source.Id == 0;
        }
        private void InitCommentsSection()
        {
            // A saved item whose comment is null, empty or whitespace hides the section, so blank
            // comments never show as an empty field.
            if (Source.Id > 0 && !String.IsNullOrWhiteSpace(Source.Comment))
            {
                CommentSection.Visibility = ViewStates.Visible;
                CommentSection.Value = Source.Comment;
                CommentSection.Enabled = Source.Id == 0;
            }
            else
            {
                CommentSection.Visibility = ViewStates.Gone;
            }
        }

        private void InitPhotosSection()
        {
            // Images must be non-null. For example, three images show "3", while zero passes null
            // so the field shows no count.
            int photoCount = Source.Images.Count;
            PhotosSection.Value = photoCount > 0 ? photoCount.ToString() : null;
        }


        /// <summary>
        /// Every subscription here has a matching removal in UnassignEvents. SaveButton_Click
        /// depends on that pairing to detach and re-attach the handlers around a save.
        /// </summary>
        protected override void AssignEvents()
        {
            ProjectSection.RowClicked += ProjectSection_RowClicked;
            SubProjectSection.RowClicked += SubProjectSection_RowClicked;
            SubProjectSection.EraseClicked += SubProjectSection_EraseClicked;
            TypeSection.RowClicked += TypeSection_RowClicked;
            PhotosSection.RowClicked += PhotosSection_RowClicked;
            TitleSection.ValueChanged += TitleSection_ValueChanged;
            DescriptionSection.ValueChanged += DescriptionSection_ValueChanged;
            saveButton.Click += SaveButton_Click;
            clearButton.Click += ClearButton_Click;

            // Save and clear follow the item's edit state, so this subscription must be released
            // in UnassignEvents to avoid leaking the page through the model.
            Source.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
        }

        protected override void UnassignEvents()
        {
            ProjectSection.RowClicked -= ProjectSection_RowClicked;
            SubProjectSection.RowClicked -= SubProjectSection_RowClicked;
            SubProjectSection.EraseClicked -= SubProjectSection_EraseClicked;
            TypeSection.RowClicked -= TypeSection_RowClicked;
            PhotosSection.RowClicked -= PhotosSection_RowClicked;
            TitleSection.ValueChanged -= TitleSection_ValueChanged;
            DescriptionSection.ValueChanged -= DescriptionSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
            clearButton.Click -= ClearButton_Click;
            
            Source.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
        }

        /// <summary>
        /// The handler only reads the flag. Save and clear are enabled or disabled together; the
        /// visibility of their container is decided only in Initialize.
        /// </summary>
        private void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
            clearButton.Enabled = changed;
        }

        private async void ClearButton_Click(object sender, EventArgs e)
        {
            // The form is redrawn only when ForceCancel reports true. On false the fields keep
            // their current values and the progress indicator is not ended here.
            if (await this.ForceCancel())
            {
                ProgressManager.End();
                this.Initialize();
            }
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // With no type chosen this stays empty, so the success toast translates an empty key.
            string typeName = String.Empty;

            if (Source.IASType != null)
            {
                // The type name is read before saving and reused as the localization key for the
                // success toast.
                typeName = Source.IASType.Type.ToString();
            }

            // Events are detached while saving so the user cannot tap save or clear a second time
            // mid-request.
            this.UnassignEvents();

            ProgressManager.Message(String.Empty, false);
            // The page's events are re-attached below before the result is examined, so the toast
            // and alert callbacks run with the buttons live again.
            IASSaveResult result = await this.ViewModel.SaveCurrentItemAsync();
            ProgressManager.End();

            this.AssignEvents();

            // On OK the toast shows for 2000 ms and its callback then goes back one page.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ToasterManager.Show(ToasterType.Successful, String.Format(ViewModelBase.StringService.SavedFormated, LocalizationManager.Translate(typeName)), () =>
                {
                    NavigationManager.Backward(false, 1);
                }, 2000, null);
            }
            else if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
            {
                ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                {
                    // The field offset within the scroll view is the table's top plus the field's
                    // top; 1 dp is subtracted so the field's edge stays visible.
                    int scrollY = fieldsStackTableView.Top;

                    if (this.iasEditMainScroll != null)
                    {
                        View nextFocusView = null;
                        // Error types without a case here leave nextFocusView null, so the toast
                        // shows but nothing scrolls or is flagged.
                        switch (result.InvalidMemberType)
                        {
                            case IASErrorType.Project:
                                nextFocusView = ProjectSection;
                                break;
                            case IASErrorType.Subproject:
                                nextFocusView = SubProjectSection;
                                break;
                            case IASErrorType.Type:
                                nextFocusView = TypeSection;
                                break;
                            case IASErrorType.Title:
                                nextFocusView = TitleSection;
                                break;
                            case IASErrorType.Description:
                                nextFocusView = DescriptionSection;
                                break;
                        }

                        if (nextFocusView != null)
                        {
                            // Every view mapped above must implement IValidationField, or this
                            // cast throws.
                            this.iasEditMainScroll.SmoothScrollTo(0, scrollY + nextFocusView.Top - ValueConverterManager.DpToPx(1));
                            ((IValidationField)nextFocusView).Alarm(true);
                        }
                    }

                }, 2000, null);
            }
            else if (result.StatusCode == System.Net.HttpStatusCode.PartialContent)
            {
                // Choosing Cancel passes no callback, so the images stay unsaved and the page
                // stays open.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () =>
                {
                    // After the user confirms a warning, only the images are saved; the item
                    // itself was already handled by the first save.
                    await this.SaveImagesAsync();

                }, null, false);
            }
            else
            {
                // Every other status code goes to the registration alert with an empty completion
                // callback.
                AlertManager.ShowFromRegistration(result, () =>
                {
                });
            }
        }

        /// <summary>
        /// Saves only the item's images. The caller gets the result of this attempt; a retry
        /// started from the warning alert runs on its own.
        /// </summary>
        private async Task<IASSaveResult> SaveImagesAsync()
        {
            ProgressManager.Message(string.Empty, false);
            IASSaveResult result = await this.ViewModel.SaveImagesAsync();
            ProgressManager.End();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The type name is read after the save completes, the same way the save button
                // reads it, for the success toast.
                string typeName = String.Empty;

                if (Source.IASType != null)
                {
                    typeName = Source.IASType.Type.ToString();
                }

                ToasterManager.Show(ToasterType.Successful, String.Format(ViewModelBase.StringService.SavedFormated, LocalizationManager.Translate(typeName)), () =>
                {
                    NavigationManager.Backward(false, 1);
                }, 2000, null);
            }
            else if (result.StatusCode == System.Net.HttpStatusCode.PartialContent)
            {
                // Each further warning asks again and recurses; the retry's result is not
                // propagated to the caller.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () =>
                {
                    await this.SaveImagesAsync();
                }, null, false);
            }

            return result;
        }

        /// <summary>
        /// Each text change copies the whole field text into the item.
        /// </summary>
        private void DescriptionSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            Source.Description = DescriptionSection.Value;
        }

        private void TitleSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Title and description are the only fields written directly. The select fields change
            // through the selector pages.
            Source.Title = TitleSection.Value;
        }

        private void PhotosSection_RowClicked(object sender, EventArgs e)
        {
            // The gallery gets callbacks to add, remove, save and reset the current item's images;
            // reset with false is a hard reset, with true a plain reset.
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycleEx(this.Activity, ViewModel.CurrentItem.Images),

            result => // Catcher
            {
                this.ViewModel.AppendImage(result);
            },

            result => // Remover
            {
                this.ViewModel.RemoveImage(result);
            },

            () => // Saver
            {
                this.ViewModel.SaveImages();
            },

            () => // Hard-resetter
            {
                // Task.FromResult wraps the synchronous ResetImages result because the gallery
                // expects callbacks that return a task.
                return System.Threading.Tasks.Task.FromResult(this.ViewModel.ResetImages(false));
            },

            () => // Re-setter
            {
                return System.Threading.Tasks.Task.FromResult(this.ViewModel.ResetImages(true));
            }, null);
        }

        private void TypeSection_RowClicked(object sender, EventArgs e)
        {
            // -1 marks that nothing is selected yet in the selector list.
            this.UniversalPage(Source.IASType != null ? Source.IASType.Id : -1, IASCollectionContext.Type, NotificationType.None);
        }
        private void SubProjectSection_EraseClicked(object sender, EventArgs e)
        {
            // Only the subproject section is redrawn. The other sections do not depend on the
            // subproject.
            Source.SubProject = null;
            this.InitSubProjectSection();
        }

        private void SubProjectSection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalPage(Source.SubProject != null ? Source.SubProject.Id : -1, IASCollectionContext.SubProjects, NotificationType.ProjectSelection);
        }

        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalPage(Source.Project != null ? Source.Project.Id : -1, IASCollectionContext.Projects, NotificationType.ProjectSelection);
        }

        /// <summary>
        /// Points the view model at one collection, then opens the selector with callbacks for
        /// picking, searching and, for projects and subprojects, refreshing. The id marks the
        /// current choice in the adapter.
        /// </summary>
        private void UniversalPage(int id, IASCollectionContext collectionContext = IASCollectionContext.None, NotificationType pushType = NotificationType.None)
        {
            // With the None context the previous context and notification type stay in place, so
            // the adapter reads whichever collection was last selected.
            if (collectionContext != IASCollectionContext.None)
            {
                // The context must be set before the adapter below reads ContextAwareCollection,
                // which depends on it.
                this.ViewModel.CollectionContext = collectionContext;
                this.ViewModel.CurrentNotificationType = pushType;
            }

            Action<int> handleResult = position =>
            {
                // The chosen position is only handed to the view model; this page redraws no field
                // here.
                this.ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTerm = (value) =>
            {
                // The term is stored first because ContextAwareCollection is read right after and
                // returned to the selector.
                this.ViewModel.ContextAwareSearchTerm = value;
                return this.ViewModel.ContextAwareCollection;
            };

            RefreshCallback refresher = null;

            // Types get no pull-to-refresh; projects and subprojects can be reloaded from the
            // server.
            if (collectionContext != IASCollectionContext.Type)
            {
                refresher = async () =>
                {
                    BaseResult result = await this.ViewModel.RefreshContextAwareCollectionAsync();

                    // A failed refresh shows an alert but still returns the view model's current
                    // collection, so the list stays populated.
                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                    }

                    return this.ViewModel.ContextAwareCollection;
                };
            }

            // The adapter starts from the collection for the context set above, which is why that
            // assignment must come first.
            IUpdateAll adapter = new UniversalSelectAdapter(this.Activity, this.ViewModel.ContextAwareCollection, Resource.Layout.universalselect_page_list_item) { SelectedId = id };

            NavigationManager.ForwardToUniversalSelectPage(handleResult, adapter, searchTerm, refresher, null, this.ViewModel, null, "", null);
        }




        #endregion
    }
}
