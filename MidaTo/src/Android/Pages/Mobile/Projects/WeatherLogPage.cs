/*
 * Edits the weather log held by the shared ProjectsViewModel singleton. OnCreateView finds the
 * fields and sets up the temperature inputs, then Initialize copies the model's values into the
 * fields and installs the cancel callbacks. AssignEvents wires field events that write edits back
 * into the log and lets the log's edit state toggle the save button. Select rows first set the
 * view model's collection context and then open a universal select page whose callbacks act on
 * that context. Saving awaits SaveWeatherLogAsync; on failure it alarms a field or shows an alert,
 * and on success it shows a toast and then calls Reload, which re-reads the model between
 * UnassignEvents and AssignEvents.
 */
using System;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Gms.Maps.Model;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models;
using MidaTo.Shared;
using PushNotifications = MidaTo.Shared.Models.PushNotifications;
using global::Android.Text;
using MidaTo.Shared.Models.Projects;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Projects
{
    /// <summary>
    /// Screen for the daily weather entry: project, optional subproject, minimum and maximum
    /// temperature, weather type and comment, all held in ProjectsViewModel.WeatherLog.
    /// </summary>
    public class WeatherLogPage : BaseCancalablePage
    {
        private MidaToTextView headerSection;
        private MidaToStackTableView stackTableView;
        private MidaToFieldSelectView projectSection;

        private MidaToFieldSelectView subprojectSection;

        /// <summary>
        /// Temperature fields report a nullable double through ValueChanged and carry their own
        /// sign button; the handlers at the end of the class store the value as a whole number.
        /// </summary>
        private MidaToEditFieldWithChangeSignButton tempMinSection;
        private MidaToEditFieldWithChangeSignButton tempMaxSection;

        private MidaToFieldSelectView weatherTypeSection;

        private MidaToFieldMultiLineEditView commentSection;

        private MidaToButton saveButton;

        /// <summary>
        /// Read through the singleton on every access, so the page always works on whatever
        /// WeatherLog the view model currently holds.
        /// </summary>
        private ProjectsViewModel ViewModel => ProjectsViewModel.Instance;
        /// <summary>
        /// Initialize reads this without a null check, so a WeatherLog must exist before the view
        /// is created; only the event wiring checks for null.
        /// </summary>
        private WeatherLog CurrentItem => ViewModel.WeatherLog;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.weather_log_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.headerSec);
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.project);
            subprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subproject);
            tempMinSection = view.FindViewById<MidaToEditFieldWithChangeSignButton>(Resource.Id.tempMin);
            tempMaxSection = view.FindViewById<MidaToEditFieldWithChangeSignButton>(Resource.Id.tempMax);
            weatherTypeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.weatherType);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.comment);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            // Digits-only keyboard. The password variation is paired with
            // NumericKeyboardTransformationMethod so the typed digits still show. The sign is
            // changed with the field's own button, not typed.
            tempMinSection.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
            tempMinSection.TransformationMethod = new NumericKeyboardTransformationMethod();
            tempMaxSection.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
            tempMaxSection.TransformationMethod = new NumericKeyboardTransformationMethod();

            // Only fills the fields from the model; no handlers are attached yet, so nothing
            // writes back during this first fill.
            Initialize();

            return view;
        }

        /// <summary>
        /// Called on creation and again by Reload, so every step must be safe to repeat; the two
        /// callback assignments replace whatever was set before.
        /// </summary>
        private void Initialize()
        {
            HeaderSectionInit();
            StackTableViewInit();
            ProjectSectionInit();
            SubprojectSectionInit();
            TempMinSectionInit();
            TempMaxSectionInit();
            WeatherTypeSectionInit();
            CommentSectionInit();

            // Initial state only. EditStateChanged toggles the button after this.
            saveButton.Enabled = CurrentItem.Changed;

            // Both callbacks call CancelWeatherLogAsync and differ only in the true flag passed by
            // the forced one.
            TryCancelModelCallback = () => ViewModel.CancelWeatherLogAsync();
            ForceCancelModelCallback = () => ViewModel.CancelWeatherLogAsync(true);
        }

        private void HeaderSectionInit()
        {

        }

        private void StackTableViewInit()
        {

        }

        private void ProjectSectionInit()
        {
            // With no project set the null-conditional gives null, so the row shows empty.
            projectSection.Value = CurrentItem.Project?.Name;
        }

        private void SubprojectSectionInit()
        {
            subprojectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? LocalizationManager.Translate("Select") : null;
            // A subproject whose Id is -1 is treated as unset and shown empty, the same as null.
            // The name comes from SubProjectName, not SubProject.Name.
            subprojectSection.Value = CurrentItem.SubProject == null || CurrentItem.SubProject.Id == -1 ? string.Empty : CurrentItem.SubProjectName;
            subprojectSection.Visibility = CurrentItem.ShowSubProject ? ViewStates.Visible : ViewStates.Gone;
			// The erase button appears only when a subproject is optional and some subproject
			// object is set. A subproject with Id -1 still counts as set here, even though the row
			// above shows it as empty.
			subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && CurrentItem.SubProject != null;
        }

        private void TempMinSectionInit()
        {
            tempMinSection.ValueHint = LocalizationManager.Translate("Enter");
            // Null temperature leaves the field blank. 0 is a real value and shows as "0".
            tempMinSection.Value = CurrentItem.TempMin.HasValue ? CurrentItem.TempMin.Value.ToString() : null;
        }

        private void TempMaxSectionInit()
        {
            tempMaxSection.ValueHint = LocalizationManager.Translate("Enter");
            // Same rule as the minimum: null stays blank, and any whole number, negatives
            // included, shows in its ToString form, such as "-5".
            tempMaxSection.Value = CurrentItem.TempMax.HasValue ? CurrentItem.TempMax.Value.ToString() : null;
        }

        private void WeatherTypeSectionInit()
        {
            // With no weather type set the row shows empty.
            weatherTypeSection.Value = CurrentItem.WeatherType?.Name;
        }

        private void CommentSectionInit()
        {
            commentSection.Value = CurrentItem.Comment;
        }

        /// <summary>
        /// Handlers are attached only after Initialize has set the values, so the initial fill does
        /// not write back into the model.
        /// </summary>
        protected override void AssignEvents()
        {
            // Each handler added here has a matching removal in UnassignEvents. A handler missing
            // from either list would end up subscribed twice after Reload, or left attached.
            tempMaxSection.ValueChanged += OnMaxTempValueChanged;
            tempMinSection.ValueChanged += OnMinTempValueChanged;
            commentSection.ValueChanged += OnCommentValueChanged;

            projectSection.RowClicked += ProjectSection_Click;
            subprojectSection.RowClicked += SubprojectSection_Click;
            subprojectSection.EraseClicked += OnEraseSubProject_Click;
            weatherTypeSection.RowClicked += WeatherTypeSection_Click;

            // The log's own change event drives the save button; the null check keeps the wiring
            // from failing when no log exists.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }

            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            tempMaxSection.ValueChanged -= OnMaxTempValueChanged;
            tempMinSection.ValueChanged -= OnMinTempValueChanged;
            commentSection.ValueChanged -= OnCommentValueChanged;

            projectSection.RowClicked -= ProjectSection_Click;
            subprojectSection.RowClicked -= SubprojectSection_Click;
            subprojectSection.EraseClicked -= OnEraseSubProject_Click;
            weatherTypeSection.RowClicked -= WeatherTypeSection_Click;

            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }

            saveButton.Click -= SaveButton_Click;
        }

        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            // Only the subproject row is re-initialized, which clears its value and hides the
            // erase button without touching the other fields.
            CurrentItem.SubProject = null;
            SubprojectSectionInit();
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabling the button before the await keeps a second tap from starting another save;
            // each non-OK path enables it again before returning.
            saveButton.Enabled = false;
            // Unlike the photo save, this uses a generic "Loading" message and passes false as the
            // second argument.
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await ViewModel.SaveWeatherLogAsync();
            // Only OK counts as success. Any other status code, including other 2xx codes, takes
            // the failure branch.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                saveButton.Enabled = true;

                // NotAcceptable carries InvalidMemberType, which names the field at fault; that
                // field is alarmed in the toast's callback.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        View viewToAlarm = null;
                        // Error types not listed below leave viewToAlarm null, so only the toast
                        // is shown.
                        switch (result.InvalidMemberType)
                        {
                            case WeatherLogErrorType.ProjectIdIsRequired:
                                viewToAlarm = projectSection;
                                break;
                            case WeatherLogErrorType.SubProjectIdIsRequired:
                                viewToAlarm = subprojectSection;
                                break;
                            case WeatherLogErrorType.TempMin:
                                viewToAlarm = tempMinSection;
                                break;
                            case WeatherLogErrorType.TempMax:
                                viewToAlarm = tempMaxSection;
                                break;
                            case WeatherLogErrorType.WeatherTypeIsRequired:
                                viewToAlarm = weatherTypeSection;
                                break;
                        }

                        // No scrolling here, unlike the photo page; a field that is off screen is
                        // alarmed in place.
                        if (viewToAlarm != null)
                            ((IValidationField)viewToAlarm).Alarm();
                    }, 2000);
                }
                else
                {
                    // Plain alert with no retry action, unlike the photo page's registration
                    // alert.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                }

                // Returning here keeps the success path below from running after a failure.
                return;
            }

            // The 200 ms delay runs before the progress indicator ends and the success toast
            // shows. View?. skips all of it if the page has no view by then, so Reload never runs.
            View?.PostDelayed(() =>
            {
                ProgressManager.End();

                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("WeatherLogSaved"), () =>
                {
                    this.Reload();
                }, 2000);

            }, 200);
        }

        #region WeatherType

        private void WeatherTypeSection_Click(object sender, EventArgs e)
        {
            // Weather types pass no notification type, so the view model keeps whichever type was
            // set last.
            UniversalSelectPage(CurrentItem.WeatherType != null ? CurrentItem.WeatherType.Id : -1, CollectionContext.WeatherTypes);
        }

        #endregion
        #region Subproject

        private void SubprojectSection_Click(object sender, EventArgs e)
        {
            // Uses the WeatherLogSubprojects context, separate from the photo bucket's contexts,
            // and passes SubProjectsChanged as the notification type; -1 is passed as the selected
            // id when no subproject is set.
            UniversalSelectPage(CurrentItem.SubProject != null ? CurrentItem.SubProject.Id : -1, CollectionContext.WeatherLogSubprojects, PushNotifications.NotificationType.SubProjectsChanged);
        }

        #endregion
        #region Project

        private void ProjectSection_Click(object sender, EventArgs e)
        {
            // Passes -1 as the selected id when no project is set.
            UniversalSelectPage(CurrentItem.Project != null ? CurrentItem.Project.Id : -1, CollectionContext.WeatherLogProjects, PushNotifications.NotificationType.ProjectsChanged);
        }

        #endregion

        #region UniversalSelect

        /// <summary>
        /// Unlike the photo page, the notification type is only overwritten when one is given, so
        /// NotSet leaves the previous value in place.
        /// </summary>
        protected void UniversalSelectPage(int id, CollectionContext collectionContext = CollectionContext.None, PushNotifications.NotificationType notificationType = PushNotifications.NotificationType.None)
        {
            // None leaves the view model's current context unchanged, so the select page would
            // show whichever collection was set last.
            if (collectionContext != CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
            }

            if (notificationType != PushNotifications.NotificationType.None)
            {
                ViewModel.CurrentNotificationType = notificationType;
            }

            // The select page reports a list position, and ContextAwareSelectedIndex applies it to
            // the collection chosen by the context set above. For that reason the context has to
            // be set before navigating.
            Action<int> selectCallback = new Action<int>((position) => { ViewModel.ContextAwareSelectedIndex = position; });
            // The term is stored first, and then the collection is read back and handed to the
            // select page.
            SearchTermCallback searchTermCallback = new SearchTermCallback((searchTerm) => {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });
            // On a non-OK refresh the alert is shown, and the collection as it stands is still
            // returned to the select page.
            RefreshCallback refreshCallback = new RefreshCallback(async () => {

                var refreshResult = await ViewModel.RefreshContextAwareCollectionAsync();
                if (refreshResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(refreshResult.Title, refreshResult.Error, LocalizationManager.Translate("Ok"), null, false);
                }
                    
                return ViewModel.ContextAwareCollection;
            });

            // The adapter is built from the collection for the context just set. SelectedId takes
            // an entity id, while the select callback above reports a position.
            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.universal_selection_item);
            adapter.SelectedId = id;

            // The view model is passed as the push listener, together with the notification type
            // stored on it above.
            NavigationManager.ForwardToUniversalSelectPage(selectCallback, adapter, searchTermCallback, refreshCallback, pushListener: ViewModel);
        }


        #endregion

        /// <summary>
        /// Detaching first keeps the refill from writing field values back into the log through
        /// ValueChanged. Attaching again afterwards leaves exactly one subscription per event.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();
            AssignEvents();
        }

        private void OnCommentValueChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change overwrites the whole comment with the field's full current text.
            CurrentItem.Comment = e.Text.ToString();
        }

        private void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            // Called from the log's edit state: true enables saving and false disables it.
            saveButton.Enabled = changed;
        }

        private void OnMinTempValueChanged(object sender, double? value)
        {
            // The cast truncates toward zero, for example 3.7 becomes 3 and -2.5 becomes -2. Null
            // clears the stored value.
            CurrentItem.TempMin = value == null ? null : (int?)value;
        }

        private void OnMaxTempValueChanged(object sender, double? value)
        {
            // Same conversion as the minimum, for example 21.9 is stored as 21, and null clears
            // the stored maximum.
            CurrentItem.TempMax = value == null ? null : (int?)value;
        }
    }
}
