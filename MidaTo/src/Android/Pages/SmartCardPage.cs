/*
 * Lets the user register in or out with a smart card against a chosen project and optional
 * sub-project, switch geofence monitoring for that choice, and see recent registrations. All state
 * lives in the shared SmartCardViewModel. Initialize and the section methods only copy that state
 * into the views, and they are re-run after selections, responses, messages and pulse updates.
 * When Android permissions or location services must be requested, the flow stops, and
 * _pendingAction or a dialog callback records how to resume it. Registration detaches the project
 * picker until RegisterProcess finishes, and every registration result goes through
 * ViewModelResponseReceived.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using global::Android.Appwidget;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Geopositioning;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using AlertDialog = global::Android.App.AlertDialog;

namespace MidaTo.Android.Pages
{
    public class SmartCardPage : BasePage
    {
        MidaToNonScrollableListView _listView;
        MidaToButton _registerButton;
        MidaToTextView _headerTextView;
        MidaToFieldSelectView _projectSection;
        MidaToFieldSelectView _subProjectSection;
        MidaToFieldCheckView _addGeofenceSection;
        View _subProjSep;
        View _subProjSepTop;

        /// <summary>
        /// This adapter is replaced on every Initialize call. ViewModelResponseReceived only
        /// notifies it of data changes.
        /// </summary>
        SmartCardRegistrationsAdapter _adapter;

        /// <summary>
        /// Records which flow waits on a permission result: Location for registering, Geofencing
        /// for turning monitoring on. None means nothing is pending.
        /// </summary>
        PendingAction _pendingAction;

        public Shared.ViewModels.SmartCardViewModel ViewModel => Shared.ViewModels.SmartCardViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SmartCardPage, null);
            _headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.topNavText);
            _listView = view.FindViewById<MidaToNonScrollableListView>(Resource.Id.listView);
            _projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            _subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
            _addGeofenceSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.addGeofenceSection);
            _registerButton = view.FindViewById<MidaToButton>(Resource.Id.registerButton);

            View separationView = inflater.Inflate(Resource.Layout.MidaToSeparationView, null);
            // Adds a 56 dp spacer as a non-selectable header above the registration rows.
            separationView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(56));
            _listView.AddHeaderView(separationView, null, false);

            Initialize();

            return view;
        }

        /// <summary>
        /// Resumes the flow that triggered the permission request. The location flow runs whether
        /// or not the user granted; the geofence flow runs only when the permissions are granted.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // The location flow resumes through RegisterProcess with its default isAllowed of
            // true, so registration goes ahead even if permission was refused.
            if (_pendingAction == PendingAction.Location)
            {
                await RegisterProcess();
                _pendingAction = PendingAction.None;
            }
            else if (_pendingAction == PendingAction.Geofencing)
            {
                // The geofence flow is dropped if either foreground or background location is
                // still not granted.
                if (!PermissionManager.Instance.LocationAllowed || !PermissionManager.Instance.BackgroundLocationAllowed)
                {
                    _pendingAction = PendingAction.None;
                }
                else if (!LocationManager.Instance.IsEnabled)
                {
                    // Request code 201 opens the location-services dialog. RegisterGeofence is the
                    // callback, and it receives whether the services were turned on.
                    await LocationManager.Instance.RequestLocationDialog(201, RegisterGeofence);
                }
                else
                {
                    RegisterGeofence();
                    _pendingAction = PendingAction.None;
                }
            }
            
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void AssignEvents()
        {
            _projectSection.RowClicked += ProjectSection_RowClicked;
            _subProjectSection.RowClicked += SubProjectSection_RowClicked;
            _subProjectSection.EraseClicked += OnEraseSubProject_Click;
            _addGeofenceSection.ValueChanged += AddGeofenceSectionOnValueChanged;
            _registerButton.Click += RegisterButton_Click;

            ViewModel.ResponseReceived += ViewModelResponseReceived;
            ViewModel.MessageReceived += ViewModel_MessageReceived;
            ViewModel.PulseUpdate += ViewModelPulseUpdate;
        }

        /// <summary>
        /// Every pulse type rebuilds the whole page, including a new adapter.
        /// </summary>
        void ViewModelPulseUpdate(NotificationType messageType)
        {
            Initialize();
        }

        protected override void UnassignEvents()
        {
            _projectSection.RowClicked -= ProjectSection_RowClicked;
            _subProjectSection.RowClicked -= SubProjectSection_RowClicked;
            _subProjectSection.EraseClicked -= OnEraseSubProject_Click;
            _addGeofenceSection.ValueChanged -= AddGeofenceSectionOnValueChanged;
            _registerButton.Click -= RegisterButton_Click;

            ViewModel.ResponseReceived -= ViewModelResponseReceived;
            ViewModel.MessageReceived -= ViewModel_MessageReceived;
            ViewModel.PulseUpdate -= ViewModelPulseUpdate;
        }

        void Initialize()
        {
            // The sections read view-model state in this order. The adapter is then recreated over
            // LastRegistrations.
            HeaderSection();
            ProjectSection();
            SubProjectSection();
            AddGeofenceSection();
            ButtonSection();

            _adapter = new SmartCardRegistrationsAdapter(Activity, ViewModel.LastRegistrations);
            _listView.Adapter = _adapter;
        }

        void HeaderSection()
        {
            // Byggekort mode gets its own header text. Every other mode gets the Personalliggare
            // text.
            _headerTextView.Text = ViewModel.Mode == SmartCardMode.Byggekort ? LocalizationManager.Translate("Byggekortleser") : LocalizationManager.Translate("Personalliggare");
        }

        void ProjectSection()
        {
            _projectSection.Value = ViewModel.CurrentProject?.Name;
            // The project can't be changed while CurrentRegistrationState is true. In that state
            // ButtonSection offers registering out.
            _projectSection.Enabled = !ViewModel.CurrentRegistrationState;
        }

        void SubProjectSection()
        {

            // The section is hidden, and its other fields are left untouched, when the view model
            // hides sub-projects.
            if (!ViewModel.SubProjectsVisible)
            {
                _subProjectSection.Visibility = ViewStates.Gone;
                return;
            }

            _subProjectSection.Visibility = ViewStates.Visible;

            // Example: with 3 sub-projects and mandatory selection, the hint is "Select". With 3
            // and optional selection, it is empty. With null or 0 sub-projects, it is
            // "NoSubprojectRegistered" whether or not selection is mandatory.
            _subProjectSection.ValueHint = ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0 && RegistrationRules.Instance.MandatorySubProjectSelection 
                                                        ? LocalizationManager.Translate("Select")
                                                        : ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0 
                                                            ? string.Empty
                                                            : LocalizationManager.Translate("NoSubprojectRegistered");

            // Erasing is offered only when selection is optional, a sub-project is chosen, and the
            // user is not registered in.
            _subProjectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && ViewModel.CurrentSubProject != null && !ViewModel.CurrentRegistrationState;

            _subProjectSection.Value = ViewModel.CurrentSubProject != null ? ViewModel.CurrentSubProject.Name : null;
            _subProjectSection.Enabled = !ViewModel.CurrentRegistrationState;
        }

        void AddGeofenceSection()
        {
            // The checkbox value comes from the view model, so any local toggling is overwritten
            // on the next section refresh.
            _addGeofenceSection.Value = ViewModel.IsMonitoredCurrentItem;
            _addGeofenceSection.Visibility = ViewModel.IsMonitoredAvaliable ? ViewStates.Visible : ViewStates.Gone;
            var additionalText = String.Empty;
            // The label names the level that would be monitored: project when no sub-project is
            // chosen, otherwise sub-project. When monitoring is unavailable, additionalText is
            // still empty, so the combined "Project/SubProject" text is used.
            if (ViewModel.IsMonitoredAvaliable && ViewModel.CurrentSubProject == null)
            {
                additionalText = $"{LocalizationManager.Translate("Project")}";
            }
            else if (ViewModel.IsMonitoredAvaliable)
            {
                additionalText = $"{LocalizationManager.Translate("SubProject")}";
            }
            else if (additionalText.IsNullOrEmpty())
            {
                additionalText = $"{LocalizationManager.Translate("Project")}/{LocalizationManager.Translate("SubProject")}";
            }
            _addGeofenceSection.LabelText = $"{LocalizationManager.Translate("MonitorThis")} {additionalText.ToLower()}";
            _addGeofenceSection.Invalidate();
        }

        void ButtonSection()
        {
            // The "Register" translation is a format string whose placeholder receives "Out" while
            // registered in and "In" otherwise.
            _registerButton.Text = string.Format(LocalizationManager.Translate("Register"), ViewModel.CurrentRegistrationState ? LocalizationManager.Translate("Out") : LocalizationManager.Translate("In"));
        }

        void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            // These callbacks connect the universal select page to the view model. A picked
            // position becomes ContextAwareSelectedIndex, and a search term is stored before the
            // matching collection is returned. A refresh reloads the list, shows an alert when the
            // status is not OK, and still returns the collection.
            Action<int> setSelectedIndex = position => ViewModel.ContextAwareSelectedIndex = position;
            SearchTermCallback searchTermCallback = searchTerm =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback refreshCallback = async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                }
                return ViewModel.ContextAwareCollection;
            };

            // The context is switched to projects before ContextAwareCollection is read for the
            // adapter, so the select page lists projects. -1 is passed as SelectedId when no
            // project is chosen.
            ViewModel.CollectionContext = CollectionContext.Projects;
            ViewModel.CurrentNotificationType = NotificationType.ProjectUpdate;

            var selectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection) { SelectedId = ViewModel.CurrentProject != null ? ViewModel.CurrentProject.Id : -1 };
            NavigationManager.ForwardToUniversalSelectPage(setSelectedIndex, selectAdapter, searchTermCallback, refreshCallback, navigationCallback: null, ViewModel, null);
        }

        void SubProjectSection_RowClicked(object sender, EventArgs e)
        {
            Action<int> setSelectedIndex = position => ViewModel.ContextAwareSelectedIndex = position;
            SearchTermCallback searchTermCallback = searchTerm =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback refreshCallback = async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                }
                return ViewModel.ContextAwareCollection;
            };

            // Same flow as the project picker, but switched to the sub-project context and
            // sub-project notifications before the collection is read.
            ViewModel.CollectionContext = CollectionContext.SubProjects;
            ViewModel.CurrentNotificationType = NotificationType.SubProjectUpdate;

            var selectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection) { SelectedId = ViewModel.CurrentSubProject != null ? ViewModel.CurrentSubProject.Id : -1 };
            NavigationManager.ForwardToUniversalSelectPage(setSelectedIndex, selectAdapter, searchTermCallback, refreshCallback, navigationCallback: null, ViewModel, null);
        }

        async void AddGeofenceSectionOnValueChanged(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
        {
            // This inverts the value the user just set. The box shows the new state only after
            // SwitchMonitoringAsync succeeds in UnregisterFence or RegisterGeofence, where it is
            // inverted again.
            ChangeGeofenceCheckboxState();

            // Unchecking goes straight to UnregisterFence only when the geofencing mode is neither
            // GeofencingMode nor All. In those two modes, unchecking also passes through the
            // permission and location checks to RegisterGeofence.
            if (!checkedChangeEventArgs.IsChecked && GeopositioningSettings.Instance.LocationManagerMode != LocationManagerState.GeofencingMode && GeopositioningSettings.Instance.LocationManagerMode != LocationManagerState.All)
            {
                await UnregisterFence();
                return;
            }

            if (PermissionManager.Instance.MMOrHigher)
            {
                // Fine location is always requested. Background location is added on Q or higher.
                // The answer arrives in OnRequestPermissionsResult, where _pendingAction resumes
                // the geofence flow.
                if (!PermissionManager.Instance.LocationAllowed || !PermissionManager.Instance.BackgroundLocationAllowed)
                {
                    var permissions = new List<string> { Manifest.Permission.AccessFineLocation };
                    if (PermissionManager.Instance.QOrHigher)
                    {
                        permissions.Add(Manifest.Permission.AccessBackgroundLocation);
                    }
                    PermissionManager.Instance.RequestPermissions(Activity, permissions.ToArray(), 1);
                    _pendingAction = PendingAction.Geofencing;
                    return;
                }
            }

            if (!LocationManager.Instance.IsEnabled)
            {
                // If location services are off, the dialog with request code 201 calls
                // RegisterGeofence with whether the user turned them on.
                await LocationManager.Instance.RequestLocationDialog(201, RegisterGeofence);
            }
            else
            {
                RegisterGeofence();
            }
        }

        async Task UnregisterFence()
        {
            ProgressManager.Message("Loading");
            var result = await ViewModel.SwitchMonitoringAsync();
            // OK inverts the checkbox once more, confirming the change. NotAcceptable shows its
            // error as is in an alarm toast. Any other status shows the translated error in an
            // alert. The progress indicator is ended in every case.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ChangeGeofenceCheckboxState();
            }
            else if(result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
            {
                ToasterManager.Show(ToasterType.Alarm, result.Error);
            }
            else if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, LocalizationManager.Translate(result.Error), LocalizationManager.Translate("Ok"), null, false);
            }
            ProgressManager.End();
        }

        void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            // The current context is saved and restored around the change, so
            // ContextAwareSelectedIndex = 0 applies to sub-projects whichever list was active
            // before.
            var entry = ViewModel.CollectionContext;
            ViewModel.CollectionContext = CollectionContext.SubProjects;
            ViewModel.ContextAwareSelectedIndex = 0;
            ViewModel.CollectionContext = entry;
            // Both sections re-read the view model afterwards: the geofence label can switch back
            // to "project", and the erase option can disappear.
            AddGeofenceSection();
            SubProjectSection();
        }

        /// <summary>
        /// Runs both for the view model's ResponseReceived event and directly from RegisterProcess,
        /// where sender is null.
        /// </summary>
        void ViewModelResponseReceived(object sender, SmartCardRegistrationResult result)
        {
            // Closing every alert first also closes a waiting dialog left open by an earlier
            // insufficient-accuracy response.
            AlertManager.HideAll();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    var cancelOption = new KeyValuePair<string, Action>(LocalizationManager.Translate("Cancel"), () =>
                    {
                        // Cancel calls CancelWaitingToken(true) on the view model, which ends the
                        // wait for better geofence accuracy.
                        ViewModel.CancelWaitingToken(true);
                    });

                    if (result.InvalidMemberType == SmartCardValidationErrorCode.GeofenceInsufficientAccuracy)
                    {
                        AlertManager.ShowWithImage(LocalizationManager.Translate("PleaseWait"), LocalizationManager.Translate("WaitAccuracy"), new [] {cancelOption}, false);
                    }
                    else
                    {
                        // For other validation errors, the toast action highlights the field named
                        // by InvalidMemberType through ValidationFields.
                        ToasterManager.Show(ToasterType.Alarm, result.Error,
                            () => ValidationFields(result.InvalidMemberType));
                    }
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                }
            }
            else
            {
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Success"));
            }

            // Every outcome refreshes the sections and redraws the list, because the registration
            // state, selections and LastRegistrations may have changed.
            ProjectSection();
            SubProjectSection();
            ButtonSection();
            AddGeofenceSection();
            _adapter.NotifyDataSetChanged();
        }

        void ViewModel_MessageReceived(string message, string title)
        {
            // The message and title are ignored. Any message only triggers a full rebuild.
            Initialize();
        }

        protected async void RegisterButton_Click(object sender, EventArgs e)
        {
            // The project picker is detached so the project can't change during registration.
            // Every path reattaches it in RegisterProcess, including the resume after a permission
            // request.
            _projectSection.RowClicked -= ProjectSection_RowClicked;
            // Location checks are made only when registering in while monitoring is available.
            // Registering out, or registering without monitoring, goes straight to
            // RegisterProcess.
            if (!ViewModel.CurrentRegistrationState && ViewModel.IsMonitoredAvaliable)
            {
                if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
                {
                    // The request returns at once. OnRequestPermissionsResult then sees
                    // PendingAction.Location and calls RegisterProcess.
                    PermissionManager.Instance.RequestPermissions(Activity, new [] {Manifest.Permission.AccessFineLocation}, 1);
                    _pendingAction = PendingAction.Location;
                    return;
                }

                if (!LocationManager.Instance.IsEnabled)
                {
                    // If the user leaves location services off, turnedOn is false, and
                    // RegisterProcess only reattaches the project picker.
                    await LocationManager.Instance.RequestLocationDialog(202, async turnedOn =>
                    {
                        await RegisterProcess(turnedOn);
                    });
                }
                else
                {
                    await RegisterProcess();   
                }
            }
            else
            {
                await RegisterProcess();
            }
        }

        void ChangeGeofenceCheckboxState()
        {
            // Inverts the checkbox and forces a redraw. Callers pair this with the inversion in
            // AddGeofenceSectionOnValueChanged.
            _addGeofenceSection.Value = !_addGeofenceSection.Value;
            _addGeofenceSection.Invalidate();
        }

        async Task RegisterProcess(bool isAllowed = true)
        {
            // When location was refused, nothing is registered; the project picker is only made
            // usable again.
            if (!isAllowed)
            {
                _projectSection.RowClicked += ProjectSection_RowClicked;
                return;
            }

            // The button is disabled for the whole call, so a second tap can't start another
            // registration.
            _registerButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await ViewModel.ChangeSmartCardRegistrationsAsync();
            ProgressManager.End();
            _registerButton.Enabled = true;
            _projectSection.RowClicked += ProjectSection_RowClicked;

            // The result is handled exactly as if it came through the ResponseReceived event.
            ViewModelResponseReceived(null, result);
        }

        async void RegisterGeofence(bool isAllowed = true)
        {
            if (!isAllowed)
            {
                return;
            }

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // When the geofencing mode is neither GeofencingMode nor All, the user is asked to
            // enable geofencing first. On confirming, stored geofences are loaded and monitoring
            // is started. The view models are refreshed, and then RegisterGeofence runs again and
            // re-checks the mode.
            if (!(GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.GeofencingMode || GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.All))
            {
                ProgressManager.End();
                AlertManager.Show(LocalizationManager.Translate("EnableGeofenceTitle"), LocalizationManager.Translate("EnableGeofenceMessage"), LocalizationManager.Translate("Ok"), LocalizationManager.Translate("Cancel"), async () =>
                {
                    var geofencesResult = await GeoDataManager.Instance.GetStoredGeofencesAsync();
                    if (geofencesResult != null && geofencesResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        LocationManager.Instance.StartGeofenceMonitoring();
                        Shared.Settings.Instance.RefreshViewModels();
                        RegisterGeofence();
                    }
                    else
                    {
                        // A null result from GetStoredGeofencesAsync gives an error alert with an
                        // empty message.
                        AlertManager.Show(ViewModelBase.StringService.Error, geofencesResult != null ? LocalizationManager.Translate(geofencesResult.Error) : string.Empty, LocalizationManager.Translate("Ok"), null, false);
                    }
                }, null);
                return;
            }

            var result = await ViewModel.SwitchMonitoringAsync();

            // On OK the checkbox is confirmed, and the geofences returned by the server are passed
            // to the location manager for monitoring. The other statuses are handled as in
            // UnregisterFence.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ChangeGeofenceCheckboxState();
                await LocationManager.Instance.RegisterFenceForMonitoring(result.Geofences);
            }
            else if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
            {
                ToasterManager.Show(ToasterType.Alarm, result.Error);
            }
            else if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, LocalizationManager.Translate(result.Error), LocalizationManager.Translate("Ok"), null, false);
            }
            ProgressManager.End();
        }

        /// <summary>
        /// Only missing project and missing sub-project map to a field. Any other code highlights
        /// nothing. Both mapped views are cast to IValidationField to raise their alarm state.
        /// </summary>
        void ValidationFields(SmartCardValidationErrorCode id)
        {
            View view = null;
            switch (id)
            {
                case SmartCardValidationErrorCode.ProjectIdIsMissing:
                    view = _projectSection;
                    break;
                case SmartCardValidationErrorCode.SubProjectIdMissing:
                    view = _subProjectSection;
                    break;
                default:
                    break;
            }

            if (view != null)
                ((IValidationField)view).Alarm(true);
        }
    }

}
