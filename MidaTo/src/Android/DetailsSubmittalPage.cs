/*
 * Screen for completing or updating the workroute instance held by the shared WorkRoutesViewModel.
 * OnCreateView finds the fields and calls Initialize, which fills each section from CurrentItem;
 * AssignEvents then wires handlers that write each edit straight back to CurrentItem, and
 * SaveButton_Click submits it through the view model. When the instance's workroute has GPS and
 * the instance is not completed, a one-second timer shows the span between Start and now, and
 * TryCancel asks before leaving. The static ScrollPosition keeps the scroll offset across detach
 * and reattach until Erase clears it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using global::Android.Content;
using global::Android.Net;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class DetailsSubmittalPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so the GPS time display refreshes once
        /// per second.
        /// </summary>
        private const int GPS_TRACK_TIME_INTERVAL = 1000;

        /// <summary>
        /// Raises Elapsed on a thread-pool thread, which is why GpsTrackingTimer_Elapsed posts its
        /// UI update to the view.
        /// </summary>
        private Timer gpsTrackingTimer;

        private ActivitiesRadioFieldsAdapter adapterActivities;

        private MidaToTextView headerTextView;
        private LinearLayout gpsTrackingSection;
        private MidaToTextView gpsTrackingTimeValue;
        private MidaToButton restartGpsButton;
        private MidaToTextView instructionsTextView;
        private MidaToTextView lastEntryTextView;
        private MidaToTextView byTextView;
        private MidaToFieldListFieldView activitiesSection;
        private MidaToFieldCheckView otherSection;
        private MidaToFieldMultiLineEditView specifySection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSingleLineEditView factorSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldGalleryView photosSection;
        private MidaToStackTableView stackTableView;
        private MidaToButton saveButton;

        /// <summary>
        /// True while a GPS session runs: it starts as the opposite of IsComplited and is set again
        /// by the restart button. It decides what GpsTrackingSection shows and whether TryCancel
        /// lets the page close without asking.
        /// </summary>
        private bool isGpsTracking;

        /// <summary>
        /// Static, so the offset outlives a destroyed and recreated view; every instance of this
        /// page shares it.
        /// </summary>
        public static int ScrollPosition { get; set; }

        private WorkRoutesViewModel ViewModel => WorkRoutesViewModel.Instance;

        /// <summary>
        /// The instance being edited, whereas ViewModel.CurrentItem is its workroute, which
        /// supplies HasGps and the Activities list.
        /// </summary>
        protected WorkrouteInstance CurrentItem => ViewModel.CurrentInstanceItem;

        public bool GPSMode => ViewModel.CurrentItem.HasGps;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.Page_DetailsSubmittalPage, null);

            // Registers this page for attach and detach callbacks, which save and restore
            // ScrollPosition.
            root.AddOnAttachStateChangeListener(this);

            headerTextView = root.FindViewById<MidaToTextView>(Resource.Id.headerTextView);
            stackTableView = root.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            gpsTrackingSection = root.FindViewById<LinearLayout>(Resource.Id.gpsTrackingSection);
            gpsTrackingTimeValue = root.FindViewById<MidaToTextView>(Resource.Id.gpsTrackingTimeValue);
            restartGpsButton = root.FindViewById<MidaToButton>(Resource.Id.restartGpsButton);
            instructionsTextView = root.FindViewById<MidaToTextView>(Resource.Id.instructionsTextView);
            lastEntryTextView = root.FindViewById<MidaToTextView>(Resource.Id.lastEntryTextView);
            byTextView = root.FindViewById<MidaToTextView>(Resource.Id.byTextView);
            activitiesSection = root.FindViewById<MidaToFieldListFieldView>(Resource.Id.activitiesSection);
            otherSection = root.FindViewById<MidaToFieldCheckView>(Resource.Id.otherSection);
            specifySection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.specifySection);
            commentSection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentSection);
            factorSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.factorSection);
            linkToDocumentsSection = root.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.linkToDocumentsSection);
            photosSection = root.FindViewById<MidaToFieldGalleryView>(Resource.Id.photosSection);
            saveButton = root.FindViewById<MidaToButton>(Resource.Id.saveButton);

            // Created before Initialize because GpsTrackingSection stops and starts it.
            gpsTrackingTimer = new Timer(GPS_TRACK_TIME_INTERVAL);

            Initialize();

            return root;
        }

        /// <summary>
        /// Must run before AssignEvents, because ActivitiesSection creates the adapter whose
        /// ItemSelected event AssignEvents subscribes to.
        /// </summary>
        protected void Initialize()
        {
            isGpsTracking = !CurrentItem.IsComplited;

            HeaderSection();
            GpsTrackingSection();
            InstructionsSection();
            LastEntrySection();
            BySection();
            ActivitiesSection();
            OtherSection();
            SpecifySection();
            CommentSection();
            FactorSection();
            LinkToDocumentsSection();
            PhotosSection();
            FooterSection();
        }

        /// <summary>
        /// Returns true when the page may close. While a progress is running it allows closing at
        /// once. For a GPS workroute with tracking running, it shows the default dialog, or returns
        /// false when no dialog is wanted. Otherwise it asks the view model to cancel the
        /// completion without forcing; any status other than OK keeps the page, through the dialog
        /// or false.
        /// </summary>
        public override Task<bool> TryCancel(bool showDialog = true)
        {
            if (ProgressManager.ProgressStarted)
            {
                return Task.FromResult(true);
            }

            if (GPSMode && isGpsTracking)
            {
                return showDialog ? TryCancelWithDefaultAlertDialog() : Task.FromResult(false);
            }

            // Non-forced cancel; its StatusCode decides whether the page may close.
            var cancelResult = ViewModel.CancelCompliteWorkRouteInstance(false);

            if (cancelResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return showDialog ? TryCancelWithDefaultAlertDialog() : Task.FromResult(false);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Forces the view model cancel and closes whatever its result, then defers to the base
        /// behaviour.
        /// </summary>
        public override Task<bool> ForceCancel()
        {
            ViewModel.CancelCompliteWorkRouteInstance(true);

            return base.ForceCancel();
        }

        private void HeaderSection()
        {
            headerTextView.Text = CurrentItem.Name;
        }

        /// <summary>
        /// GPS workroutes always show the section: a restart button when not tracking, or the
        /// running time when tracking. Other workroutes hide the whole section.
        /// </summary>
        private void GpsTrackingSection()
        {
            if (GPSMode)
            {
                gpsTrackingSection.Visibility = ViewStates.Visible;

                if (!isGpsTracking)
                {
                    gpsTrackingTimeValue.Visibility = ViewStates.Gone;
                    restartGpsButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    restartGpsButton.Visibility = ViewStates.Gone;
                    gpsTrackingTimeValue.Visibility = ViewStates.Visible;

                    // The first value is shown at once because the timer's first Elapsed arrives
                    // only one interval later. The timer is restarted on every call, including
                    // after the restart button.
                    gpsTrackingTimeValue.Text = TimeHelper.DisplayTimeFormatSmartHour(CurrentItem.Start - DateTime.Now);
                    gpsTrackingTimer.Stop();
                    gpsTrackingTimer.Start();
                }
            }
            else
            {
                gpsTrackingSection.Visibility = ViewStates.Gone;
            }
        }

        private void InstructionsSection()
        {
            instructionsTextView.Text = $"{LocalizationManager.Translate("Instructions")}: {CurrentItem.Instructions}";
        }

        private void LastEntrySection()
        {
            // With no LastCompleted date the label still shows, followed by an empty value.
            var lastEntry = CurrentItem.LastCompleted.HasValue ? TimeHelper.DisplayDateFormatWithTime(CurrentItem.LastCompleted.Value) : string.Empty;
   
            lastEntryTextView.Text = $"{LocalizationManager.Translate("LastEntry")} {lastEntry}";
        }

        private void BySection()
        {
            var byText = CurrentItem.LastCompletedBy != null ? CurrentItem.LastCompletedBy.Name : string.Empty;

            byTextView.Text = $"{LocalizationManager.Translate("By")} {byText}";
        }

        private void ActivitiesSection()
        {
            adapterActivities = new ActivitiesRadioFieldsAdapter(Activity, ViewModel.CurrentItem.Activities);
            // -1 when no activity is set, so no row is checked unless an activity has Id -1.
            adapterActivities.SelectedId = CurrentItem.Activity != null ? CurrentItem.Activity.Id : -1;

            activitiesSection.Adapter = adapterActivities;
            // The list is hidden when the workroute has no activities.
            activitiesSection.Visibility = adapterActivities.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OtherSection()
        {
            otherSection.Value = CurrentItem.Other;
        }

        private void SpecifySection()
        {
            // Unchecking Other clears Specify on screen and in the model, hides any soft keyboard
            // still open for the field, then hides the field.
            if (CurrentItem.Other)
            {
                specifySection.Visibility = ViewStates.Visible;
                specifySection.Value = CurrentItem.Specify;
            }
            else
            {
                specifySection.Value = null;
                // Cleared in the model too, so a hidden Specify text is never saved.
                CurrentItem.Specify = null;

                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(specifySection.WindowToken, HideSoftInputFlags.None);

                specifySection.Visibility = ViewStates.Gone;
            }
        }

        private void CommentSection()
        {
            commentSection.Value = CurrentItem.Comment;
        }

        private void FactorSection()
        {
            // Shown as the converted double; FactorSection_ValueChanged converts the text back on
            // each edit.
            factorSection.Value = NumbersManager.Convert<double>(CurrentItem.Factor);
        }

        protected void LinkToDocumentsSection()
        {
            ChangeState(true, linkToDocumentsSection);

            linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
            linkToDocumentsSection.CanEdit = false;
            linkToDocumentsSection.IsEditing = true;
        }

        private void PhotosSection()
        {
            var imagesCount = CurrentItem.Images.Count;
            // Null rather than "0" when there are no photos.
            photosSection.Value = imagesCount > 0 ? imagesCount.ToString() : null;
        }

        private void FooterSection()
        {
            // A completed instance is updated, so the button is enabled only once CurrentItem
            // reports changes, and the EditStateChanged subscription in AssignEvents keeps it
            // current. A new instance saves, and its button state is left as it is.
            if (CurrentItem.IsComplited)
            {
                saveButton.Text = LocalizationManager.Translate("Update");
                saveButton.Enabled = CurrentItem.Changed;
            }
            else
            {
                saveButton.Text = LocalizationManager.Translate("Save");
            }
        }

        /// <summary>
        /// Initialize must have run, since adapterActivities and the timer are created there.
        /// EditStateChanged is watched only for completed instances, matching the condition in
        /// FooterSection.
        /// </summary>
        protected override void AssignEvents()
        {
            gpsTrackingTimer.Elapsed += GpsTrackingTimer_Elapsed;
            restartGpsButton.Click += RestartGpsButto_Click;
            adapterActivities.ItemSelected += AdapterActivities_ItemSelected;
            otherSection.ValueChanged += OtherSection_ValueChanged;
            specifySection.ValueChanged += SpecifySection_ValueChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            factorSection.ValueChanged += FactorSection_ValueChanged;
            linkToDocumentsSection.ValueChanged += LinkToDocumentsSection_ValueChanged;
            linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
            photosSection.RowClicked += PhotosSection_Click;
            saveButton.Click += SaveButton_Click;

            if (CurrentItem != null && CurrentItem.IsComplited)
            {
                CurrentItem.EditStateChanged += CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Removes the same handlers AssignEvents adds; Reload relies on this before Initialize
        /// replaces the adapter.
        /// </summary>
        protected override void UnassignEvents()
        {
            gpsTrackingTimer.Elapsed -= GpsTrackingTimer_Elapsed;
            restartGpsButton.Click -= RestartGpsButto_Click;
            adapterActivities.ItemSelected -= AdapterActivities_ItemSelected;
            otherSection.ValueChanged -= OtherSection_ValueChanged;
            specifySection.ValueChanged -= SpecifySection_ValueChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            factorSection.ValueChanged -= FactorSection_ValueChanged;
            linkToDocumentsSection.ValueChanged -= LinkToDocumentsSection_ValueChanged;
            linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
            photosSection.RowClicked -= PhotosSection_Click;
            saveButton.Click -= SaveButton_Click;

            if (CurrentItem != null && CurrentItem.IsComplited)
            {
                CurrentItem.EditStateChanged -= CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Uses SignalTime, the moment the timer fired, and posts to the view because Elapsed runs
        /// off the UI thread.
        /// </summary>
        private void GpsTrackingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            gpsTrackingTimeValue.Post(() =>
            {
                gpsTrackingTimeValue.Text = TimeHelper.DisplayTimeFormatSmartHour(CurrentItem.Start - e.SignalTime);
            });
        }

        /// <summary>
        /// Asks for confirmation; on yes the instance restarts: Start becomes now, it is marked not
        /// completed, tracking turns on, and the section is redrawn, which restarts the timer.
        /// </summary>
        private void RestartGpsButto_Click(object sender, EventArgs e)
        {
            AlertManager.Show(
                LocalizationManager.Translate("AlertInformation"),
                $"{LocalizationManager.Translate("DoYouWantToRestartGps")} {CurrentItem.Name}?",
                LocalizationManager.Translate("No"),
                LocalizationManager.Translate("Yes"),
                null,
                () =>
                {
                    CurrentItem.Start = DateTime.Now;
                    CurrentItem.IsComplited = false;
                    isGpsTracking = true;

                    GpsTrackingSection();
                });
        }

        /// <summary>
        /// e is the row position from the adapter, which indexes the same Activities list the
        /// adapter was built from.
        /// </summary>
        private void AdapterActivities_ItemSelected(object sender, int e)
        {
            CurrentItem.Activity = ViewModel.CurrentItem.Activities[e];
        }

        private void OtherSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // SpecifySection runs again so the Specify field appears or is cleared and hidden
            // right away.
            CurrentItem.Other = e.IsChecked;

            SpecifySection();
        }

        private void SpecifySection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Specify = specifySection.Value;
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comment = commentSection.Value;
        }

        private void FactorSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Converted on every text change, so CurrentItem.Factor follows each keystroke.
            CurrentItem.Factor = NumbersManager.Convert<double>(factorSection.Value);
        }

        protected void LinkToDocumentsSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.LinkToDocuments = linkToDocumentsSection.Value;
        }

        protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            string value = string.Empty;

            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                value = CurrentItem.LinkToDocuments.Trim();
            }

            var linkMatcher = global::Android.Util.Patterns.WebUrl.Matcher(value);

            if (linkMatcher.Matches())
            {
                if (!value.StartsWith("http://") && !value.StartsWith("https://"))
                {
                    value = "http://" + value;
                }

                Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(value));
                StartActivity(intent);
            }
            else
            {
                AlertManager.Show(
                    LocalizationManager.Translate("Warning"),
                    LocalizationManager.Translate("InvalidUrl"),
                    LocalizationManager.Translate("Ok"));
            }        
        }

        /// <summary>
        /// Opens the gallery page over CurrentItem.Images and passes callbacks that route picking,
        /// deleting, saving before navigation, and reloading images to the view model.
        /// </summary>
        private void PhotosSection_Click(object sender, EventArgs e)
        {
            Action beforeNavigation = () =>
            {
                ViewModel.SaveImages();
            };

            Action<ImageMetaData> pickUpNewImageCallback = (ImageMetaData result) =>
            {
                ViewModel.AppendImage(result);
            };

            Action<int> deleteImageCallBack = (int result) => 
            {
                ViewModel.RemoveImage(result);
            };

            // Both loaders wrap the synchronous ResetImages call in a completed task; false
            // requests images and true refreshes them.
            Func<Task<Shared.Models.Results.BaseResult>> requestImagesCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            };
            Func<Task<Shared.Models.Results.BaseResult>> refreshImagesCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(true));
            };
            var adapter = new GalleryAdapterRecycle(Activity, CurrentItem.Images);
            NavigationManager.ForwardToGalleryPageWRecycler(
                adapter, 
                pickUpNewImageCallback, 
                deleteImageCallBack,
                beforeNavigation,
                requestImagesCallback,
                refreshImagesCallback);
        }

        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
        }

        private void CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
        }

        /// <summary>
        /// Disables the button so it cannot submit twice. The progress message mentions uploading
        /// when any image has a status other than Web or Offline. On failure it ends the progress,
        /// re-enables the button, and shows an alarm toast for NotAcceptable or an alert otherwise.
        /// On success it re-sorts the workroutes, then ends the progress, shows a saved toast, and
        /// goes back from the toast's callback.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            saveButton.Enabled = false;

            // Images with a status other than Web or Offline count as still to upload.
            var hasImagesToUpload = ViewModel.CurrentInstanceItem.Images != null && ViewModel.CurrentInstanceItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline);

            ProgressManager.Message(string.Format(hasImagesToUpload ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Workroute));

            var result = await ViewModel.CompliteWorkRouteInstanceAsync(CurrentItem.Id, false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                saveButton.Enabled = true;

                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                    });
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            }
            else
            {
                // Re-sorted with the view model's current SortByGps setting before leaving.
                await ViewModel.SortWorkroutAsync(ViewModel.SortByGps);

                // Delayed 200 ms before ending progress and going back. View may already be null,
                // in which case only the progress is ended.
                if (View == null)
                {
                    ProgressManager.End();
                }

                View?.PostDelayed(() =>
                {
                    ProgressManager.End();

                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Saved"), () =>
                     {
                         NavigationManager.Backward(false);
                     });
                }, 200);
            }
        }

        /// <summary>
        /// Handlers are removed first so values written by Initialize do not trigger write-back,
        /// and so ItemSelected is detached from the old adapter before Initialize replaces it. The
        /// scroll to the top is posted so it runs after layout.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();

            var scrollview = View as ScrollView;

            if (scrollview != null)
            {
                scrollview.Post(() =>
                {
                    scrollview.SmoothScrollTo(0, 0);
                });
            }

            AssignEvents();
        }

        /// <summary>
        /// Posted so the saved offset is applied once the attached view can scroll.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            attachedView.Post(() =>
            {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        /// <summary>
        /// Stores the offset as the view leaves the window, so a later attach restores it.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Resets the shared offset so the next opening starts at the top.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
        }
    }
}
