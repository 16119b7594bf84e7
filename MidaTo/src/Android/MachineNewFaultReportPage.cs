/*
 * Edits the fault report held as CurrentFaultReport by the shared MachinesViewModel instance.
 * OnCreateView finds each section view, then Initialize copies the report's values into those
 * sections and sets the cancel callbacks. AssignEvents and UnassignEvents attach and detach the
 * handlers that write edits back into the report or open selection and gallery pages. Saving goes
 * through SaveButton_Click, and a successful save ends in Reload, which shows the view model's
 * current report again. The scroll offset is kept in a static property across detach and attach,
 * and Erase resets it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Microsoft.AppCenter.Crashes;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MachineNewFaultReportPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// PartsSection creates a new instance each time it runs, so its handlers must be removed
        /// before Initialize replaces it and added again afterwards, as Reload does.
        /// </summary>
        private FieldListFieldViewSimpleAdapter adapterParts;

        private MidaToTextView headerTextView;

        private MidaToFieldSelectView machineSection;

        private MidaToFieldCheckView canNotBeUsedSection;

        private MidaToFieldListFieldView partsSection;

        private MidaToFieldMultiLineEditView commentSection;

        private MidaToFieldSingleLineEditView hoursUsedSection;

        private MidaToFieldSingleLineEditView odometerSection;

        private MidaToFieldCheckSubView contactPersonFirstSection;

        private MidaToFieldCheckSubView contactPersonSecondSection;

        private MidaToFieldGalleryView photosSection;

        private LinearLayout contactPersonsSection;

        private MidaToStackTableView stackTableView;

        private MidaToButton saveButton;

        /// <summary>
        /// This is static, so every instance of the page shares one value. It is written on detach,
        /// read on attach, and set back to 0 by Erase.
        /// </summary>
        public static int ScrollPosition { get; set; }

        protected MachinesViewModel ViewModel => MachinesViewModel.Instance;

        /// <summary>
        /// Each access goes through the singleton again, so it always follows whatever report the
        /// view model holds at that moment.
        /// </summary>
        protected FaultReport CurrentItem => ViewModel.CurrentFaultReport;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.reports_machines_fault_new_page, null);
            // Registering the page as the listener is what lets the scroll offset be saved on
            // detach and restored on attach.
            result.AddOnAttachStateChangeListener(this);
            headerTextView = result.FindViewById<MidaToTextView>(Resource.Id.reports_machines_fault_new_page_header_field);
            stackTableView = result.FindViewById<MidaToStackTableView>(Resource.Id.reports_machines_fault_new_page_table_layout_stack);
            machineSection = result.FindViewById<MidaToFieldSelectView>(Resource.Id.reports_machines_fault_new_page_machine_field);
            canNotBeUsedSection = result.FindViewById<MidaToFieldCheckView>(Resource.Id.reports_machines_fault_new_page_can_not_be_used_field);
            partsSection = result.FindViewById<MidaToFieldListFieldView>(Resource.Id.reports_machines_fault_new_page_parts_field);
            commentSection = result.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.reports_machines_fault_new_page_comment_field);
            hoursUsedSection = result.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.reports_machines_fault_new_page_hours_used_field);
            odometerSection = result.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.reports_machines_fault_new_page_odometer_field);
            photosSection = result.FindViewById<MidaToFieldGalleryView>(Resource.Id.reports_machines_fault_new_page_photos_field);
            contactPersonsSection = result.FindViewById<LinearLayout>(Resource.Id.reports_machines_fault_new_page_contact_persons);
            contactPersonFirstSection = result.FindViewById<MidaToFieldCheckSubView>(Resource.Id.reports_machines_fault_new_page_contact_person_first);
            contactPersonSecondSection = result.FindViewById<MidaToFieldCheckSubView>(Resource.Id.reports_machines_fault_new_page_contact_person_second);
            saveButton = result.FindViewById<MidaToButton>(Resource.Id.reports_machines_fault_new_page_save);
            // This must run after every FindViewById above, because the section methods write
            // straight into those fields.
            Initialize();
            return result;
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posting puts the scroll on the view's message queue, so it runs after the attach
            // callback has returned rather than during it.
            attachedView.Post((Action)delegate
            {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Pushes every report value into its section, one section method per field. It creates a
        /// new parts adapter each time it runs.
        /// </summary>
        protected void Initialize()
        {
            MachineSection();
            CanNotBeUsedSection();
            PartsSection();
            CommentSection();
            HoursUsedSection();
            OdometerSection();
            PhotosSection();
            ContactPersonSection();
            FooterSection();
            // The two callbacks both cancel the current report; the second one passes force: true.
            TryCancelModelCallback = () => ViewModel.CancelCurrentFaultReportAsync();
            ForceCancelModelCallback = () => ViewModel.CancelCurrentFaultReportAsync(force: true);
        }

        protected override void AssignEvents()
        {
            machineSection.RowClicked += MachineSection_RowClicked;
            canNotBeUsedSection.ValueChanged += CanNotBeUsedSection_ValueChanged;
            adapterParts.ItemClicked += AdapterParts_ItemClicked;
            adapterParts.ItemEraseClicked += AdapterParts_ItemEraseClicked;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            hoursUsedSection.ValueChanged += HoursUsedSection_ValueChanged;
            odometerSection.ValueChanged += OdometerSection_ValueChanged;
            photosSection.RowClicked += PhotosSection_Click;
            contactPersonFirstSection.ValueChanged += ContactPersonFirstSection_ValueChanged;
            contactPersonSecondSection.ValueChanged += ContactPersonSecondSection_ValueChanged;
            saveButton.Click += SaveButton_Click;
            // The report may be absent here, so the edit-state subscription is made only when it
            // exists. UnassignEvents checks in the same way before removing it.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
        }

        protected override void UnassignEvents()
        {
            machineSection.RowClicked -= MachineSection_RowClicked;
            canNotBeUsedSection.ValueChanged -= CanNotBeUsedSection_ValueChanged;
            adapterParts.ItemClicked -= AdapterParts_ItemClicked;
            adapterParts.ItemEraseClicked -= AdapterParts_ItemEraseClicked;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            hoursUsedSection.ValueChanged -= HoursUsedSection_ValueChanged;
            odometerSection.ValueChanged -= OdometerSection_ValueChanged;
            photosSection.RowClicked -= PhotosSection_Click;
            contactPersonFirstSection.ValueChanged -= ContactPersonFirstSection_ValueChanged;
            contactPersonSecondSection.ValueChanged -= ContactPersonSecondSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Redisplays the current report after a save. Handlers come off first because Initialize
        /// swaps in a new parts adapter. They go back on last, so they attach to the new adapter
        /// and not the old one.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();
            if (base.View is ScrollView scrollView)
            {
                // The scroll to the top is posted so that it runs after the sections have been
                // refilled.
                scrollView.Post(delegate
                {
                    scrollView.SmoothScrollTo(0, 0);
                });
            }
            AssignEvents();
        }

        private void MachineSection()
        {
            // With no machine chosen, the field is given null.
            machineSection.Value = ((CurrentItem.Machine != null) ? CurrentItem.Machine.Name : null);
        }

        private void CanNotBeUsedSection()
        {
            canNotBeUsedSection.Value = CurrentItem.CanNotBeUsed;
        }

        private void PartsSection()
        {
            adapterParts = new FieldListFieldViewSimpleAdapter(Activity, CurrentItem.ErrorParts);
            partsSection.Adapter = adapterParts;
        }

        private void CommentSection()
        {
            commentSection.Value = CurrentItem.Comments;
        }

        private void HoursUsedSection()
        {
            // Hours show as empty text when they are null or not positive. For example, Hours = 0
            // or null gives "", while Hours = 12 gives NumbersManager.Convert(12).
            hoursUsedSection.Value = ((!CurrentItem.Hours.HasValue || !(CurrentItem.Hours > 0)) ? string.Empty : NumbersManager.Convert(CurrentItem.Hours.Value));
        }

        private void OdometerSection()
        {
            // Kilometers follow the same rule as hours: a null, zero or negative value displays as
            // empty text.
            odometerSection.Value = ((!CurrentItem.Kilometers.HasValue || !(CurrentItem.Kilometers > 0)) ? string.Empty : NumbersManager.Convert(CurrentItem.Kilometers.Value));
        }

        private void PhotosSection()
        {
            int count = CurrentItem.Images.Count;
            // With no images the field gets null, so no count is shown. Three images give "3".
            photosSection.Value = ((count > 0) ? count.ToString() : null);
        }

        /// <summary>
        /// Shows at most two responsible users. With none, the whole block is hidden. With one,
        /// only the first row is shown and the second is hidden. With two or more, the first two
        /// get the numbered labels "1. name" and "2. name", and any further users are not shown.
        /// Each row's check state comes from that user's LogicAttributeIsSelected.
        /// </summary>
        private void ContactPersonSection()
        {
            ObservableList<UserPermission> responsibleUsers = CurrentItem.ResponsibleUsers;
            if (responsibleUsers.Count > 0)
            {
                contactPersonsSection.Visibility = ViewStates.Visible;
                if (responsibleUsers.Count > 1)
                {
                    contactPersonFirstSection.Visibility = ViewStates.Visible;
                    contactPersonSecondSection.Visibility = ViewStates.Visible;
                    UserPermission userPermission = responsibleUsers[0];
                    contactPersonFirstSection.ValueText = $"1. {userPermission.Name}";
                    contactPersonFirstSection.Value = userPermission.LogicAttributeIsSelected;
                    userPermission = responsibleUsers[1];
                    contactPersonSecondSection.ValueText = $"2. {userPermission.Name}";
                    contactPersonSecondSection.Value = userPermission.LogicAttributeIsSelected;
                }
                else
                {
                    UserPermission userPermission = responsibleUsers[0];
                    contactPersonSecondSection.Visibility = ViewStates.Gone;
                    contactPersonFirstSection.Visibility = ViewStates.Visible;
                    contactPersonFirstSection.ValueText = $"1. {userPermission.Name}";
                    contactPersonFirstSection.Value = userPermission.LogicAttributeIsSelected;
                }
            }
            else
            {
                contactPersonsSection.Visibility = ViewStates.Gone;
            }
        }

        protected void FooterSection()
        {
        }

        /// <summary>
        /// Opens the machine selection page, which works in two levels: first a category, then a
        /// machine within it. Every callback sets CollectionContext before it reads
        /// ContextAwareCollection, because the view model returns a different list for each
        /// context.
        /// </summary>
        private void MachineSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.ViewModelMode = MachinesViewModelMode.Other;
            Action<int> resultCallback = delegate(int position)
            {
                // This stores the index in whichever context is active when the machine list
                // reports a choice. The category callbacks leave that context set to Machines.
                ViewModel.ContextAwareSelectedIndex = position;
            };
            SearchTermCallback singleSearchTermCallback = delegate(string searchTerm)
            {
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback singleRefreshCallback = async delegate
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };
            // Called when the category level is opened. It switches the view model to the category
            // list and to the edit notification type.
            MachineSelectPageParameters.FetchCollectionCallback categoryCickedCallback = delegate
            {
                ViewModel.CurrentNotificationType = NotificationType.MachineFaultReportEdit;
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                return ViewModel.ContextAwareCollection;
            };
            // The order matters here. The category index is stored while the context is still
            // MachineCategories, and only then is the context switched to Machines, so later reads
            // return machines.
            Action<int> categoryResultCallback = delegate (int position)
            {
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.CurrentNotificationType = NotificationType.MachineFaultReportNew;
            };
            SearchTermCallback categorySearchTermCallback = delegate(string searchTerm)
            {
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback categoryRefreshCallback = async delegate
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };
            MachineSelectPageParameters.FetchCollectionCallback getGetMachinesCallback = delegate
            {
                ViewModel.CurrentNotificationType = NotificationType.MachineFaultReportNew;
                ViewModel.CollectionContext = CollectionContext.Machines;
                return ViewModel.ContextAwareCollection;
            };
            // Reads the category at CurrentMachineCategoryIndex from MachineCategories each time
            // it is called, so it reflects the latest category choice.
            MachineSelectPageParameters.GetGategory getSelectedGategory = () => new MachineCategoryData
            {
                CategoryId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id,
                CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name
            };
            NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters
            {
                SelectedId = ViewModel.CurrentFaultReport.Machine?.Id ?? -1,
                GetSelectedGategory = getSelectedGategory,
                PushListener = ViewModel,
                CategoryResultCallback = categoryResultCallback,
                CategorySearchTermCallback = categorySearchTermCallback,
                CategoryRefreshCallback = categoryRefreshCallback,
                GetMachinesCallback = getGetMachinesCallback,
                ResultCallback = resultCallback,
                SearchTermCallback = singleSearchTermCallback,
                RefreshCallback = singleRefreshCallback,
                CategoryCickedCallback = categoryCickedCallback
            });
        }

        private void CanNotBeUsedSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The checkbox state is written directly into the report.
            CurrentItem.CanNotBeUsed = e.IsChecked;
        }

        /// <summary>
        /// Opens a selection page of fault codes for the part at position e. First the part index
        /// is stored under the FaultParts context, so the view model knows which part is being
        /// edited. Then the context is switched to FaultCodes, so the collection and every later
        /// selected index refer to codes.
        /// </summary>
        private void AdapterParts_ItemClicked(object sender, int e)
        {
            ViewModel.CollectionContext = CollectionContext.FaultParts;
            ViewModel.ContextAwareSelectedIndex = e;
            ViewModel.CollectionContext = CollectionContext.FaultCodes;
            Action<int> resultCallback = delegate(int position)
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };
            SearchTermCallback searchTermCallback = delegate(string searchTerm)
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback singleRefreshCallback = async delegate
            {
                // A failed refresh shows an alert, but the collection is still returned, so the
                // page keeps showing the list it already had.
                BaseResult baseResult = await ViewModel.RefreshContextAwareCollectionAsync();
                if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            };
            UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.select_list_item_single);
            MachinePartErrorType errorCode = CurrentItem.ErrorParts[e].ErrorCode;
            // A part that has no code yet gives -1, so no code is preselected.
            universalSelectAdapter.SelectedId = ((errorCode != null) ? errorCode.Id : (-1));
            NavigationManager.ForwardToUniversalSelectPage(resultCallback, universalSelectAdapter, searchTermCallback, singleRefreshCallback, null, ViewModel, null, string.Empty);
        }

        private void AdapterParts_ItemEraseClicked(object sender, int e)
        {
            ViewModel.ClearErrorCode(e);
            // The list is told to rebuild so the cleared code disappears from its row.
            partsSection.NotifyDataChanged();
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comments = commentSection.Value;
        }

        private void HoursUsedSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Each text change converts the whole field text again and stores the result as the
            // report's hours.
            CurrentItem.Hours = NumbersManager.Convert<int>(hoursUsedSection.Value);
        }

        private void OdometerSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Kilometers = NumbersManager.Convert<int>(odometerSection.Value);
        }

        /// <summary>
        /// Opens the gallery on the report's images and passes callbacks that add, remove and save
        /// images through the view model.
        /// </summary>
        private void PhotosSection_Click(object sender, EventArgs e)
        {
            Action saveImagesCallback = delegate
            {
                ViewModel.SaveImages();
            };
            Action<ImageMetaData> resultCallback = delegate(ImageMetaData result)
            {
                ViewModel.AppendImage(result);
            };
            Action<int> removeResultCallback = delegate(int result)
            {
                ViewModel.RemoveImage(result);
            };
            // ResetImages is synchronous. Its result is wrapped in a completed task so it fits the
            // Func<Task<BaseResult>> shape the gallery expects for cancel callbacks.
            Func<Task<BaseResult>> tryCancelModelCallback = () => Task.FromResult(ViewModel.ResetImages());
            Func<Task<BaseResult>> forceCancelModelCallback = () => Task.FromResult(ViewModel.ResetImages(force: true));
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, CurrentItem.Images), resultCallback, removeResultCallback, saveImagesCallback, tryCancelModelCallback, forceCancelModelCallback);
        }

        private void ContactPersonFirstSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Index 0 matches the user shown in the first row by ContactPersonSection.
            ViewModel.SendSMSToResponsibleUser(0, e.IsChecked);
        }

        private void ContactPersonSecondSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Index 1 matches the user shown in the second row.
            ViewModel.SendSMSToResponsibleUser(1, e.IsChecked);
        }

        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled for the whole save. It is enabled again right away on
            // failure, or after the success toast has finished.
            saveButton.Enabled = false;
            // Any image whose status is neither Web nor Offline counts as still to be uploaded,
            // and that switches the progress text to the uploading message.
            bool hasImagesToUpload = ViewModel.CurrentFaultReport.Images.Any((ImageMetaData x) => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline);
            ProgressManager.Message(string.Format(hasImagesToUpload ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.FaultReport));
            FaultReportSaveResult result = await ViewModel.SaveCurrentFaultReportAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                saveButton.Enabled = true;
                // NotAcceptable marks a validation failure. After the toast, the page scrolls to
                // the section named by InvalidMemberType and makes it flash its alarm. A member
                // type with no matching case leaves the page where it is.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, delegate
                    {
                        ScrollView scrollView = base.View as ScrollView;
                        int scroll = stackTableView.Top;
                        if (scrollView != null)
                        {
                            View validationView = null;
                            switch (result.InvalidMemberType)
                            {
                            case MachineValidationErrorCode.KilometersOrHoursAreMissing:
                                validationView = hoursUsedSection;
                                break;
                            case MachineValidationErrorCode.CommentIsMissing:
                                validationView = commentSection;
                                break;
                            case MachineValidationErrorCode.MachineIdIsMissing:
                            case MachineValidationErrorCode.MachineIsNotFound:
                                validationView = machineSection;
                                break;
                            case MachineValidationErrorCode.FaultyPartMissing:
                                validationView = partsSection;
                                break;
                            }
                            if (validationView != null)
                            {
                                // The section's Top is relative to its own parent, so the table's
                                // Top is added to it. For example, a table at 40 and a section at
                                // 300 scroll to 340.
                                scrollView.SmoothScrollTo(0, scroll + validationView.Top);
                                (validationView as IValidationField).Alarm();
                            }
                        }
                    });
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            }
            else
            {
                // The success steps run 200 ms later. The ?. skips all of them when the page has
                // no view at that moment.
                View?.PostDelayed(delegate
                {
                    ProgressManager.End();
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ReportSaved"), delegate
                    {
                        // Reload runs only after the success toast has finished, so the saved
                        // values stay on screen while the toast is showing.
                        Reload();
                        saveButton.Enabled = true;
                    });
                }, 200L);
            }
        }

        /// <summary>
        /// Sets the shared scroll offset back to 0, so the page opens at the top the next time it
        /// is attached.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
        }
    }
}
