/*
 * Shows and edits the user's work status held by the shared view model, then sends it to the
 * server on save. OnCreateView finds every section view, builds one reusable time picker and calls
 * Initialize, which copies CurrentStatus into the sections. The edit handlers write each change
 * back into that same status object. The select rows hand off to UniversalSelectPage, which points
 * the view model at a collection and returns the picked position to it. Saving awaits
 * SetStatusAsync and either highlights a rejected field, shows an alert, or re-reads the form. The
 * scroll offset is kept in a static property across instances.
 */
using System;

using global::Android.App;
using global::Android.Content.Res;
using global::Android.Text;
using global::Android.Views;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Workhours
{
	/// <summary>
	/// Form editing the view model's current status; edits write straight into CurrentItem, and
	/// TryCancel compares against it.
	/// </summary>
	public class UserChangeStatusPage : BaseCancalablePage, View.IOnAttachStateChangeListener, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// Every access goes through the shared WorkHoursViewModel.Instance, so this page and the
        /// select pages it opens read and write the same state.
        /// </summary>
        protected WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

        /// <summary>
        /// Evaluated on every access, not cached, so the sections read and the handlers write
        /// whatever CurrentStatus the view model holds at that moment.
        /// </summary>
        protected UserStatus CurrentItem => ViewModel.CurrentStatus;

        private MidaToFieldMultiLineEditView commentSection;
        /// <summary>
        /// Set by ShowTimePicker but not read by OnTimeSet, so every picked time goes to
        /// ValidUntilNew whatever type was passed.
        /// </summary>
        private TimePickerType currentTimePickerType;
        private MidaToTextView headerTextView;
        private MidaToFieldSelectView newStatusSection;
        private MidaToFieldSingleLineEditView numberOfDaysSection;
        private MidaToFieldSelectView projectSection;
        private MidaToButton saveButton;
        private MidaToStackTableView stackTableView;
        /// <summary>
        /// Created once per OnCreateView and reused for every display; ShowTimePicker only updates
        /// its time and title.
        /// </summary>
        private MidaToTimePickerDialog timePicker;
        private MidaToTextView txtPreviousStatus;

        private MidaToTextView txtPreviousValidUntil;

        private MidaToFieldSelectView validUntilSection;
        /// <summary>
        /// Static, so it is shared by every instance of this page: a new instance scrolls to the
        /// offset where the last one was detached.
        /// </summary>
        public static int ScrollPosition { get; set; }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            // Inflated without a parent, so the view is returned detached; the attach listener
            // added next restores the scroll once it is placed.
            var view = inflater.Inflate(Resource.Layout.workhours_UserChangeStatusPage, null);
            view.AddOnAttachStateChangeListener(this);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.workHoursWorkPlanPage_HeradeTxt);
            txtPreviousStatus = view.FindViewById<MidaToTextView>(Resource.Id.changeStatusPage_txtBoxPreviousStatus);
            txtPreviousValidUntil = view.FindViewById<MidaToTextView>(Resource.Id.changeStatusPage_txtBoxPreviousValidUntil);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.changeStatusPage_StackTableView);
            newStatusSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.changeStatusPage_NewStatus);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.changeStatusPage_Project);
            numberOfDaysSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.changeStatusPage_NumberOfDays);
            validUntilSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.changeStatusPage_ValidUntil);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.changeStatusPage_Comment);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.changeStatusPage_SaveButton);

            // Opens at 00:00; ShowTimePicker sets the real time before each display.
            timePicker = new MidaToTimePickerDialog(Activity, TimePickerDialog.ThemeHoloLight, this, 0, 0, true);

            // Runs after every FindViewById, because each Init method writes into the section
            // fields found above.
            Initialize();
            return view;
        }

        /// <summary>
        /// Fills each section from CurrentItem; it is also called after a successful save to show
        /// what was stored.
        /// </summary>
        private void Initialize()
        {
            InitOldStatusSection();
            InitNewStatusSection();
            InitProjectSection();
            InitNumberOfDaysSection();
            InitValidHoursSection();
            InitCommentSection();
        }
        private void InitCommentSection()
        {
            commentSection.Value = CurrentItem.Comment;
        }

        private void InitValidHoursSection()
        {
            // Always filled, but shown only when the current status asks for a valid-until time.
            validUntilSection.Value = CurrentItem.ValidUntilNew.DisplayTimeFormat();
            validUntilSection.Visibility = CurrentItem.ShowValidUntil ? ViewStates.Visible : ViewStates.Gone;
        }

        private void InitProjectSection()
        {
            // With no project, Value is not touched and only the translated Select hint is set.
            if(CurrentItem.Project != null)
            {
                projectSection.Value = CurrentItem.Project.Name;
                return;
            }

            projectSection.ValueHint = LocalizationManager.Translate("Select");
        }

        private void InitNumberOfDaysSection()
        {
            numberOfDaysSection.Visibility = CurrentItem.ShowNumberOfDays ? ViewStates.Visible : ViewStates.Gone;
            // The hint appears only while the field text is empty.
            numberOfDaysSection.ValueHint = LocalizationManager.Translate("Enter");
            // NumberOfDays is written back on each edit, so setting it here triggers the change
            // handler once events are assigned.
            numberOfDaysSection.Value = CurrentItem.NumberOfDays.ToString();
        }

        private void InitNewStatusSection()
        {
            var newStatus = ViewModel.CurrentStatus.NewStatus;

            if (newStatus != null)
            {
                newStatusSection.Value = newStatus.Name != null ? newStatus.Name : newStatus.Name;
            }
        }

        private void InitOldStatusSection()
        {
            // Dashes stay when there is no previous status; the status text is then replaced by
            // the none string.
            txtPreviousStatus.Text = "-";
            txtPreviousValidUntil.Text = "-";

            // Only this section checks CurrentItem for null; the other Init methods read it
            // directly.
            if (CurrentItem != null && CurrentItem.OldStatus != null)
            {
                txtPreviousStatus.Text = CurrentItem.OldStatus.Name != null ? CurrentItem.OldStatus.Name : CurrentItem.OldStatus.Name;
                txtPreviousValidUntil.Text = CurrentItem.ValidUntilOldName != null ? CurrentItem.ValidUntilOldName : CurrentItem.ValidUntilOldName;
                // The previous valid-until text is coloured by whether it is still valid.
                txtPreviousValidUntil.SetTextColor(CurrentItem.IsValid ? Activity.Resources.GetColor(Resource.Color.g3) : Activity.Resources.GetColor(Resource.Color.midaToNotSelected));
                // Returning here skips the None text below, so the none string appears only when
                // there is no old status.
                return;
            }
            // Replaces only the status dash; the valid-until text stays "-".
            txtPreviousStatus.Text = Shared.ViewModels.ViewModelBase.StringService.None;
        }
        #region Events handling

        /// <summary>
        /// Each handler added here is removed in UnassignEvents, and the two lists must stay
        /// matched so that reassigning does not add duplicate handlers.
        /// </summary>
        protected override void AssignEvents()
        {
            projectSection.RowClicked += ProjectSection_Click;
            newStatusSection.RowClicked += StatusSection_Click;
            numberOfDaysSection.ValueChanged += NumberOfDaysSection_ValueChanged;
            validUntilSection.RowClicked += HourSection_Click;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            projectSection.RowClicked -= ProjectSection_Click;
            newStatusSection.RowClicked -= StatusSection_Click;
            numberOfDaysSection.ValueChanged -= NumberOfDaysSection_ValueChanged;
            validUntilSection.RowClicked -= HourSection_Click;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
        }

        /// <summary>
        /// One of three outcomes follows the await: a 406 shows a toast that can highlight a field,
        /// any other failure shows an alert, and success re-reads the form and shows a toast.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabled during the save so repeated taps cannot send the status twice.
            saveButton.Enabled = false;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // Takes no arguments, so it works from state the view model already holds, which the
            // edit and select handlers keep up to date.
            var result = await ViewModel.SetStatusAsync();

            // Any code other than 200 counts as a failure, including other 2xx codes.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // The progress indicator is closed and the button re-enabled before either
                // message, so the user can correct the form and save again.
                ProgressManager.End();
                saveButton.Enabled = true;

                // A 406 marks a validation failure; tapping the toast highlights the field named
                // by InvalidMemberType.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {

                    ToasterManager.Show(
                                ToasterType.Alarm,
                                result.Error,
                                () => {
                                    // A code not listed here leaves every field unhighlighted.
                                    switch (result.InvalidMemberType)
                                    {
                                        case StatusValidationErrorCode.NumberOfDays:
                                            numberOfDaysSection.Alarm(true);
                                            break;
                                        case StatusValidationErrorCode.Project:
                                            projectSection.Alarm(true);
                                            break;
                                        case StatusValidationErrorCode.Status:
                                            newStatusSection.Alarm(true);
                                            break;
                                        case StatusValidationErrorCode.ValidUntil:
                                            validUntilSection.Alarm(true);
                                            break;
                                    }
                                });
                    return;
                }

                // Any non-406 failure, such as a 500, shows a blocking alert with the server's
                // title and error text.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            saveButton.Enabled = true;
            // Re-reads the form from the saved status before the success toast appears.
            Initialize();
            ProgressManager.End();
            // The 200 ms delay lets the progress indicator close before the toast shows; nothing
            // shows if the view is gone.
            View?.PostDelayed(() => {
                ToasterManager.Show(
                                ToasterType.Successful,
                                LocalizationManager.Translate("Updated"));
            }, 200);

        }

        protected void ProjectSection_Click(object sender, EventArgs e)
        {
            // UniversalSelectPage sets this again, because StatusProject is not None: it stores
            // StatusProject and sets CurrentNotificationType to EmergencyPressed before opening
            // the select page.
            ViewModel.CollectionContext = CollectionContext.StatusProject;
            // The id -1 means no current selection in the select page.
            UniversalSelectPage(ViewModel.CurrentStatus.Project != null ? ViewModel.CurrentStatus.Project.Id : -1, CollectionContext.StatusProject, Shared.Models.PushNotifications.NotificationType.EmergencyPressed);
        }

        /// <summary>
        /// The picker starts at the current value: a ValidUntilNew of 16:45 opens at hour 16,
        /// minute 45.
        /// </summary>
        protected void HourSection_Click(object sender, EventArgs e)
        {
            ShowTimePicker(CurrentItem.ValidUntilNew, TimePickerType.None);
        }

        protected void StatusSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = CollectionContext.Statuses;
            // Passing None makes UniversalSelectPage keep the Statuses context set on the line
            // above and leave CurrentNotificationType as it was.
            UniversalSelectPage(ViewModel.CurrentStatus.NewStatus != null ? ViewModel.CurrentStatus.NewStatus.Id : -1, CollectionContext.None, Shared.Models.PushNotifications.NotificationType.None);
        }

        private void NumberOfDaysSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change converts the whole field text to an int and stores it, so
            // NumberOfDays tracks the field as the user types.
            CurrentItem.NumberOfDays = NumbersManager.Convert<int>(numberOfDaysSection.Value);
        }

        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Stored on every text change, so CurrentItem.Comment always matches the field, and
            // TryCancel sees the edit at once.
            CurrentItem.Comment = commentSection.Value;
        }

        /// <summary>
        /// Seconds are always zero; the field is refreshed right away from the new value.
        /// </summary>
        public void OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            CurrentItem.ValidUntilNew = new TimeSpan(hourOfDay, minute, 0);
            // Re-runs only the valid-until section, which reapplies both the formatted text and
            // the visibility rule.
            InitValidHoursSection();
        }

        #endregion

        protected void ShowTimePicker(TimeSpan setTime, TimePickerType type)
        {
            currentTimePickerType = type;
            // Seconds in setTime are dropped: 08:05:30 is shown as 08:05.
            timePicker.UpdateTime(setTime.Hours, setTime.Minutes);
            // An empty title clears any title the dialog showed on an earlier display.
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        /// <summary>
        /// A None context keeps whatever CollectionContext and notification type the caller already
        /// set on the view model.
        /// </summary>
        protected void UniversalSelectPage(int id, CollectionContext collectionContext = CollectionContext.None, Shared.Models.PushNotifications.NotificationType notificationType = Shared.Models.PushNotifications.NotificationType.None)
        {
            if (collectionContext != CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            // Stores only the picked position; which item that position selects depends on the
            // CollectionContext set above, so the context must not change before the select page
            // returns.
            Action<int> selectionHandler = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            // The term is stored first and the collection read afterwards, so the list the view
            // model returns reflects the new term.
            SearchTermCallback searchFilterChanged = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            // The collection is returned even after a failed refresh, so the select page keeps
            // showing the previous items behind the alert.
            RefreshCallback refreshItems = async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            };

            // The adapter starts from the current collection; search and refresh callbacks supply
            // later lists.
            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, layoutResource: Resource.Layout.universalSelect_FCM);

            // Receives the caller's id, which is -1 when nothing is selected yet.
            adapter.SelectedId = id;

            // The view model is passed as the push listener, and the header text is left empty.
            NavigationManager.ForwardToUniversalSelectPage(
                resultCallback: selectionHandler,
                adapter: adapter,
                searchTermCallback: searchFilterChanged,
                refreshCallback: refreshItems,
                pushListener: ViewModel,
                headerString: "");
        }

        /// <summary>
        /// Any difference reported by CurrentItem.Equals() counts as unsaved changes.
        /// </summary>
        public bool PageHaveChanges => !CurrentItem.Equals();

        public override System.Threading.Tasks.Task<bool> TryCancel
            (bool showDialog = true)
        {
            // The dialog is used only when there are changes and the caller allows it; otherwise
            // the result comes straight from the change check.
            if (PageHaveChanges && showDialog)
            {
                return TryCancelWithDefaultAlertDialog();
            }

            // Without a dialog, cancelling succeeds only when nothing changed.
            return System.Threading.Tasks.Task.FromResult(!PageHaveChanges);
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the scroll runs after layout, restoring the offset kept in the static
            // ScrollPosition across page instances.
            attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
        }

        /// <summary>
        /// Records the offset when the view leaves the window, so the next attach, in this or a new
        /// instance, can scroll back to it.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Only the vertical offset is kept; the restore always scrolls to x = 0.
            ScrollPosition = detachedView.ScrollY;
        }
    }
}
