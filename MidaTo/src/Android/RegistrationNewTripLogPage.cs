/*
 * Drives the form for registering a new trip log entry, editing an existing one or viewing a
 * locked one, always bound to the shared TriplogViewModel's CurrentItem. Initialize copies the
 * item's values into the form sections, AssignEvents wires section edits back into the item, and
 * UnassignEvents removes exactly the same handlers. When waypoints change, a route is fetched
 * through GoogleApiRouteManager; it sets the item's original distance and is drawn on the Google
 * map once the map section is expanded. Saving calls SaveCurrentItemAsync. A validation failure
 * scrolls to the offending field and marks it, and a success either navigates back or reloads the
 * form. The scroll position is kept in static state, so it survives the view being detached and
 * re-attached.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Content.PM;
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Managers.Google;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    /// <summary>
    /// Listens to its own root view's attach and detach events to save and restore the scroll
    /// offset, and receives the Google map asynchronously through IOnMapReadyCallback.
    /// </summary>
    public class RegistrationNewTripLogPage : Pages.BaseCancalablePage, View.IOnAttachStateChangeListener, IOnMapReadyCallback
    {
        /// <summary>
        /// Static, so it is shared by every instance of the page. OnCreateView sets it to the
        /// inflated root through an "as" cast, so it is null if the root is not a ScrollView.
        /// </summary>
        public static ScrollView Scroll
        {
            get;
            set;
        }

        /// <summary>
        /// Static vertical scroll offset. OnViewDetachedFromWindow writes it,
        /// OnViewAttachedToWindow reapplies it, and Erase resets it to 0, so a recreated page
        /// reopens at the previous offset.
        /// </summary>
        public static int ScrollPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the singleton instance, so this page and the pages it opens (select, calendar,
        /// additions) all read and write the same view model.
        /// </summary>
        protected TriplogViewModel ViewModel
        {
            get
            {
                return TriplogViewModel.Instance;
            }
        }

        protected Triplog CurrentItem
        {
            get
            {
                return ViewModel.CurrentItem;
            }
        }

        /// <summary>
        /// An item with Id 0 or below counts as new. This choice drives the header text, the footer
        /// panels and what happens after a successful save.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return CurrentItem.Id > 0;
            }
        }

        private MidaToTextView headerTextView;

        private MidaToFieldSelectView dateSection;

        private MidaToFieldTimeEditView startTimeSection;

        private MidaToFieldSelectView projectSection;

        private MidaToFieldSelectView subProjectSection;

        private MidaToFieldSelectView activitySection;

        private MidaToFieldSelectView rateSection;

        private MidaToFieldTripBoxView tripBoxSection;

        private MidaToFieldCheckView roundTripSection;

        private MidaToFieldExpandableView viewMapExpandableSection;

        private MidaToMapView mapViewSection;

        /// <summary>
        /// Null until OnMapReady runs. AssignEvents, UpdateRouteMap, LocationStateChanged and
        /// OnDestroy check it before touching the map.
        /// </summary>
        private GoogleMap googleMap;

        private FrameLayout mapViewProgressSection;

        private MidaToFieldSingleLineEditWithMarkView mileageSection;

        private MidaToFieldMultiLineEditView commentSection;

        private MidaToFieldMultiLineEditView purposeSection;

        private MidaToFieldListView additionsSection;

        private MidaToStackTableView stackTableView;

        private FrameLayout footerPanelLockSection;

        private FrameLayout footerPanelSection;

        private MidaToButton saveButton;

        /// <summary>
        /// True when the drawn polyline no longer matches the waypoints. TripBoxSection,
        /// TripBoxSection_TripChanged and the first expand set it; UpdateRouteMap clears it after
        /// its redraw pass.
        /// </summary>
        private bool isCurrentRouteChanged;

        /// <summary>
        /// The last result of GoogleApiRouteManager.ReceiveRoute. It is null before the first fetch
        /// or when the fetch yields no route, and UpdateRouteDistance then clears DistanceOriginal.
        /// </summary>
        private MidaTo.Android.Managers.Google.Route currentRoute;

        /// <summary>
        /// Set only when HandleLocationAvailability asks for location permission, so
        /// OnRequestPermissionsResult knows the answer belongs to the map.
        /// </summary>
        private PendingAction pendingAction;

        /// <summary>
        /// Finds every section once and caches it in a field, because all the section methods and
        /// handlers use these fields. Initialize runs last, after every field is assigned, because
        /// it reads them all.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.RegistrationNewTripLogPage, null);
            RegistrationNewTripLogPage.Scroll = (view as ScrollView);
            view.AddOnAttachStateChangeListener(this);
            this.headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.TxtTitle);
            this.stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.StackTableView);
            this.dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.InpDateSection);
            this.startTimeSection = view.FindViewById<MidaToFieldTimeEditView>(Resource.Id.InpStartTimeSection);
            this.projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.InpProjectSection);
            this.subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.InpSubProjectSection);
            this.activitySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.InpActivitySection);
            this.rateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.InpRateSection);
            this.tripBoxSection = view.FindViewById<MidaToFieldTripBoxView>(Resource.Id.TripBoxSection);
            this.roundTripSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.InpRoundTripSection);
            this.viewMapExpandableSection = view.FindViewById<MidaToFieldExpandableView>(Resource.Id.InpViewMapSection);
            this.mapViewSection = view.FindViewById<MidaToMapView>(Resource.Id.MapView);
            // The layout root must be a ScrollView; this hard cast throws otherwise, unlike the
            // "as" cast used for Scroll above.
            this.mapViewSection.ScrollView = (ScrollView)view;
            // The map arrives later through OnMapReady. The map view also receives the fragment's
            // saved state here, and OnResume and OnPause forward its other lifecycle calls.
            this.mapViewSection.GetMapAsync(this);
            this.mapViewSection.OnCreate(savedInstanceState);
            this.mapViewProgressSection = view.FindViewById<FrameLayout>(Resource.Id.ProgressSection);
            this.mileageSection = view.FindViewById<MidaToFieldSingleLineEditWithMarkView>(Resource.Id.InpMileageSection);
            this.commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.InpComment);
            this.purposeSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.InpPurpose);
            this.additionsSection = view.FindViewById<MidaToFieldListView>(Resource.Id.InpAdditionsSection);
            this.footerPanelLockSection = view.FindViewById<FrameLayout>(Resource.Id.PanelFooterLock);
            this.footerPanelSection = view.FindViewById<FrameLayout>(Resource.Id.PanelFooter);
            this.saveButton = view.FindViewById<MidaToButton>(Resource.Id.OnSave);
            this.Initialize();
            return view;
        }

        /// <summary>
        /// Restores the saved offset. The scroll is posted to the view's message queue so it runs
        /// after the current UI message rather than during the attach callback.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            attachedView.Post(delegate
            {
                attachedView.ScrollTo(0, RegistrationNewTripLogPage.ScrollPosition);
            });
        }

        /// <summary>
        /// Captures the offset on every detach, so the next attach of any instance returns to it.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            RegistrationNewTripLogPage.ScrollPosition = detachedView.ScrollY;
        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Location permission is requested from HandleLocationAvailability, which records this
            // pending action. The map is updated only for that request, according to the grant
            // result. The pending flag is then reset.
            bool isMapUpdatePending = this.pendingAction == PendingAction.UpdateMapWithCurrentPosition;
            if (isMapUpdatePending)
            {
                await this.HandleMyLocationOnMap(PermissionManager.Instance.LocationAllowed);
                this.pendingAction = PendingAction.None;
            }
            // The base handler is called only after the awaited map update has finished. Because
            // the method is async void, the caller has already returned by then.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Runs from OnCreateView and again from Reload, and rereads CurrentItem each time, so it
        /// reflects whatever item the view model holds now. The comment section is filled through
        /// MileageSection rather than directly.
        /// </summary>
        protected void Initialize()
        {
            this.HeaderSection();
            this.DateSection();
            this.StartTimeSection();
            this.ProjectSection();
            this.SubProjectSection();
            this.ActivitySection();
            this.RateSection();
            this.TripBoxSection();
            this.RoundTripSection();
            this.ViewMapSection();
            this.MileageSection();
            this.PurposeSection();
            this.AdditionsSection();
            this.FooterSection();
            // Both cancel callbacks call CancelCurrentItemAsync on the view model. They differ
            // only in the first argument: false for the try-cancel callback and true for the
            // force-cancel callback.
            base.TryCancelModelCallback = (() => this.ViewModel.CancelCurrentItemAsync(false, true));
            base.ForceCancelModelCallback = (() => this.ViewModel.CancelCurrentItemAsync(true, true));
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnassignEvents. New delegates built
        /// from the same method and target compare equal, so the -= calls there detach these
        /// handlers.
        /// </summary>
        protected override void AssignEvents()
        {
            this.dateSection.RowClicked += new EventHandler(this.DateSection_RowClicked);
            this.startTimeSection.ValueChanged += new EventHandler<TimeSpan>(this.StartTimeSection_ValueChanged);
            this.projectSection.RowClicked += new EventHandler(this.ProjectSection_RowClicked);
            this.subProjectSection.RowClicked += new EventHandler(this.SubProjectSection_RowClicked);
            this.subProjectSection.EraseClicked += new EventHandler(this.OnEraseSubProject_Click);
            this.activitySection.RowClicked += new EventHandler(this.ActivitySection_RowClicked);
            this.rateSection.RowClicked += new EventHandler(this.RateSection_RowClicked);
            this.tripBoxSection.TripChanged += new EventHandler(this.TripBoxSection_TripChanged);
            this.roundTripSection.ValueChanged += new EventHandler<CompoundButton.CheckedChangeEventArgs>(this.RoundTripSection_ValueChanged);
            this.viewMapExpandableSection.ExpandedChanged += new EventHandler<bool>(this.ViewMapExpandableSection_ExpandedChanged);
            this.mileageSection.ValueChanged += new EventHandler<TextChangedEventArgs>(this.MileageSection_ValueChanged);
            this.commentSection.ValueChanged += new EventHandler<TextChangedEventArgs>(this.CommentSection_ValueChanged);
            this.purposeSection.ValueChanged += new EventHandler<TextChangedEventArgs>(this.PurposeSection_ValueChanged);
            this.additionsSection.RowClicked += new EventHandler(this.AdditionsSection_RowClicked);
            this.saveButton.Click += new EventHandler(this.SaveButton_Click);
            // The EditStateChanged handler keeps the footer panels in step with the item's Changed
            // flag.
            bool hasCurrentItem = this.ViewModel.CurrentItem != null;
            if (hasCurrentItem)
            {
                this.ViewModel.CurrentItem.EditStateChanged += new OnEditStateChanged(this.CurrentItem_EditStateChanged);
            }
            LocationServiceStateReceiver.Instance.LocationServiceStateChanged += new Action<bool>(this.LocationStateChanged);
            // The location layer is re-synced every time events are assigned, because the location
            // service or the permission may have changed while the page was inactive. Before
            // OnMapReady the map is null and this step is skipped.
            bool hasMap = this.googleMap != null;
            if (hasMap)
            {
                this.googleMap.MyLocationEnabled = (LocationManager.Instance.IsEnabled && PermissionManager.Instance.LocationAllowed);
            }
        }

        /// <summary>
        /// Mirrors AssignEvents. It also detaches from the item that is current at the time of the
        /// call and from the location receiver.
        /// </summary>
        protected override void UnassignEvents()
        {
            this.dateSection.RowClicked -= new EventHandler(this.DateSection_RowClicked);
            this.startTimeSection.ValueChanged -= new EventHandler<TimeSpan>(this.StartTimeSection_ValueChanged);
            this.projectSection.RowClicked -= new EventHandler(this.ProjectSection_RowClicked);
            this.subProjectSection.RowClicked -= new EventHandler(this.SubProjectSection_RowClicked);
            this.subProjectSection.EraseClicked -= new EventHandler(this.OnEraseSubProject_Click);
            this.activitySection.RowClicked -= new EventHandler(this.ActivitySection_RowClicked);
            this.rateSection.RowClicked -= new EventHandler(this.RateSection_RowClicked);
            this.tripBoxSection.TripChanged -= new EventHandler(this.TripBoxSection_TripChanged);
            this.roundTripSection.ValueChanged -= new EventHandler<CompoundButton.CheckedChangeEventArgs>(this.RoundTripSection_ValueChanged);
            this.viewMapExpandableSection.ExpandedChanged -= new EventHandler<bool>(this.ViewMapExpandableSection_ExpandedChanged);
            this.mileageSection.ValueChanged -= new EventHandler<TextChangedEventArgs>(this.MileageSection_ValueChanged);
            this.commentSection.ValueChanged -= new EventHandler<TextChangedEventArgs>(this.CommentSection_ValueChanged);
            this.purposeSection.ValueChanged -= new EventHandler<TextChangedEventArgs>(this.PurposeSection_ValueChanged);
            this.additionsSection.RowClicked -= new EventHandler(this.AdditionsSection_RowClicked);
            this.saveButton.Click -= new EventHandler(this.SaveButton_Click);
            bool hasCurrentItem = this.ViewModel.CurrentItem != null;
            if (hasCurrentItem)
            {
                this.ViewModel.CurrentItem.EditStateChanged -= new OnEditStateChanged(this.CurrentItem_EditStateChanged);
            }
            LocationServiceStateReceiver.Instance.LocationServiceStateChanged -= new Action<bool>(this.LocationStateChanged);
        }

        /// <summary>
        /// Events are unassigned first, so that Initialize writing values into the sections does
        /// not run the ValueChanged handlers that copy values back into the item. They are
        /// reassigned once the form is filled.
        /// </summary>
        public void Reload()
        {
            this.UnassignEvents();
            this.Initialize();
            bool isScrollView = this.View is ScrollView;
            if (isScrollView)
            {
                View view = this.View as ScrollView;
                // The scroll to the top is posted so it runs after the repopulated sections are
                // processed by the UI thread.
                view.Post(delegate
                {
                    (view as ScrollView).SmoothScrollTo(0, 0);
                });
            }
            this.AssignEvents();
            // Clears the in-progress flag that SaveButton_Click sets, since a reload ends that
            // save flow.
            base.IsInProgress = false;
        }

        /// <summary>
        /// Picks one of three titles: "RegisterNewTrip" for a new item, "EditTrip" for an unlocked
        /// saved item, and "ViewTrip" for a locked one.
        /// </summary>
        private void HeaderSection()
        {
            bool isEditing = this.IsEditing;
            if (isEditing)
            {
                bool isLocked = this.CurrentItem.IsLocked;
                if (isLocked)
                {
                    this.headerTextView.Text = LocalizationManager.Translate("ViewTrip");
                }
                else
                {
                    this.headerTextView.Text = LocalizationManager.Translate("EditTrip");
                }
            }
            else
            {
                this.headerTextView.Text = LocalizationManager.Translate("RegisterNewTrip");
            }
        }

        private void DateSection()
        {
            // Shows only the date part. The time of day is kept in the item and preserved by
            // DateSection_RowClicked.
            this.dateSection.Value = TimeHelper.DisplayDateFormat(this.CurrentItem.Date.Date);
            // Like most sections below, the field is disabled whenever the item is locked, which
            // makes the page read-only.
            this.dateSection.Enabled = !this.CurrentItem.IsLocked;
        }

        private void StartTimeSection()
        {
            this.startTimeSection.Value = this.CurrentItem.StartTime;
            this.startTimeSection.Enabled = !this.CurrentItem.IsLocked;
        }

        private void ProjectSection()
        {
            this.projectSection.Value = ((this.CurrentItem.Project != null) ? this.CurrentItem.Project.Name : null);
            this.projectSection.Enabled = !this.CurrentItem.IsLocked;
        }

        /// <summary>
        /// When ShowSubProject is false, only ChangeState(false, ...) is applied and the value,
        /// hint and erase state are left untouched.
        /// </summary>
        private void SubProjectSection()
        {
            bool showSubProject = this.CurrentItem.ShowSubProject;
            if (showSubProject)
            {
                base.ChangeState(true, this.subProjectSection);
                // Hint order: with no project the hint is "SelectProjectFirst". With a project it
                // is "Select" or null, depending on the item's mandatory flag. An empty
                // sub-project list then overrides that with "NoSubprojectRegistered".
                bool hasNoProject = this.CurrentItem.Project == null;
                if (hasNoProject)
                {
                    this.subProjectSection.ValueHint = LocalizationManager.Translate("SelectProjectFirst");
                }
                else
                {
                    this.subProjectSection.ValueHint = (this.CurrentItem.MandatorySubProjectSelection ? LocalizationManager.Translate("Select") : null);
                    // This changes the shared view model context as a side effect, so that
                    // ContextAwareCollection returns sub-projects for the count check. The context
                    // stays on SubProjects afterwards.
                    this.ViewModel.CollectionContext = TriplogCollectionContext.SubProjects;
                    bool hasNoSubProjects = this.ViewModel.ContextAwareCollection.Count == 0;
                    if (hasNoSubProjects)
                    {
                        this.subProjectSection.ValueHint = LocalizationManager.Translate("NoSubprojectRegistered");
                    }
                }
                this.subProjectSection.Value = ((this.CurrentItem.SubProject != null) ? this.CurrentItem.SubProject.Name : null);
                this.subProjectSection.Enabled = !this.CurrentItem.IsLocked;
                // The erase button appears only when the global RegistrationRules say sub-project
                // selection is optional and a sub-project is chosen. The hint above uses the
                // item's own MandatorySubProjectSelection instead.
                this.subProjectSection.IsErasable = (!RegistrationRules.Instance.MandatorySubProjectSelection && this.CurrentItem.SubProject != null);
            }
            else
            {
                base.ChangeState(false, this.subProjectSection);
            }
        }

        private void ActivitySection()
        {
            bool showActivity = this.CurrentItem.ShowActivity;
            if (showActivity)
            {
                base.ChangeState(true, this.activitySection);
                this.activitySection.Value = ((this.CurrentItem.WorkDescription != null) ? this.CurrentItem.WorkDescription.Name : null);
                this.activitySection.Enabled = !this.CurrentItem.IsLocked;
            }
            else
            {
                base.ChangeState(false, this.activitySection);
            }
        }

        private void RateSection()
        {
            this.rateSection.Value = ((this.CurrentItem.Rate != null) ? this.CurrentItem.Rate.Name : null);
            this.rateSection.Enabled = !this.CurrentItem.IsLocked;
        }

        /// <summary>
        /// Replacing the waypoint source makes any drawn route stale, so the flag is raised to
        /// force a redraw on the next UpdateRouteMap.
        /// </summary>
        private void TripBoxSection()
        {
            this.tripBoxSection.SetSource(this.CurrentItem.Waypoints, this.CurrentItem.IsLocked);
            this.tripBoxSection.Enabled = !this.CurrentItem.IsLocked;
            this.isCurrentRouteChanged = true;
        }

        private void RoundTripSection()
        {
            this.roundTripSection.Value = this.CurrentItem.IsRoundTrip;
            this.roundTripSection.Enabled = !this.CurrentItem.IsLocked;
        }

        /// <summary>
        /// Only enables or disables the map. The route itself is drawn lazily in
        /// ViewMapExpandableSection_ExpandedChanged or UpdateRoute.
        /// </summary>
        private void ViewMapSection()
        {
            this.mapViewSection.Enabled = !this.CurrentItem.IsLocked;
        }

        /// <summary>
        /// Called once the map requested in OnCreateView is ready. It keeps the map, turns off
        /// compass, indoor, toolbar and indoor-picker features, keeps gestures and the my-location
        /// button on, then starts the location flow.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            googleMap.UiSettings.SetAllGesturesEnabled(true);
            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.IndoorLevelPickerEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;
            googleMap.UiSettings.MyLocationButtonEnabled = true;
            googleMap.SetIndoorEnabled(false);
            googleMap.MapType = 1;
            await this.HandleLocationAvailability();
        }

        /// <summary>
        /// On devices where PermissionManager reports MMOrHigher and location is not yet allowed,
        /// permission is requested and the map update waits for OnRequestPermissionsResult.
        /// Otherwise the location layer is handled at once.
        /// </summary>
        private async Task HandleLocationAvailability()
        {
            bool mustRequestPermission = PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed;
            if (mustRequestPermission)
            {
                PermissionManager.Instance.RequestPermissions(base.Activity, new string[]
                {
                    "android.permission.ACCESS_FINE_LOCATION"
                }, PermissionManager.LocationRequest);
                // Set after the request call, which is safe because the permission result comes
                // back later through OnRequestPermissionsResult.
                this.pendingAction = PendingAction.UpdateMapWithCurrentPosition;
            }
            else
            {
                await this.HandleMyLocationOnMap(true);
            }
        }

        /// <summary>
        /// Three cases. If permission is refused, the location layer is switched off. If permission
        /// is granted but the location service is off, the user is asked to turn it on, and the
        /// layer is enabled only when the dialog reports it was turned on. If both are available,
        /// the layer is enabled.
        /// </summary>
        private async Task HandleMyLocationOnMap(bool locationAllowed = true)
        {
            bool isNotAllowed = !locationAllowed;
            if (isNotAllowed)
            {
                this.googleMap.MyLocationEnabled = locationAllowed;
            }
            else
            {
                bool isLocationDisabled = !LocationManager.Instance.IsEnabled;
                if (isLocationDisabled)
                {
                    await LocationManager.Instance.RequestLocationDialog(502, delegate (bool turnedOn)
                    {
                        bool isTurnedOn = turnedOn;
                        if (isTurnedOn)
                        {
                            this.googleMap.MyLocationEnabled = true;
                        }
                    });
                }
                else
                {
                    this.googleMap.MyLocationEnabled = true;
                }
            }
        }

        /// <summary>
        /// Displays the user-facing Distance, not DistanceOriginal. SetValueWithoutEvent stops
        /// MileageSection_ValueChanged from firing and writing the value straight back into the
        /// item.
        /// </summary>
        private void MileageSection()
        {
            this.mileageSection.ValueHint = LocalizationManager.Translate("Enter");
            this.mileageSection.SetValueWithoutEvent((this.CurrentItem.Distance != null) ? NumbersManager.Convert<double>(this.CurrentItem.Distance.Value) : null);
            this.mileageSection.Enabled = !this.CurrentItem.IsLocked;
            // Every distance change ends here, so the comment section's visibility is re-evaluated
            // from ShowComment each time.
            this.CommentSection();
        }

        private void CommentSection()
        {
            bool showComment = this.CurrentItem.ShowComment;
            if (showComment)
            {
                base.ChangeState(true, this.commentSection);
                this.commentSection.ValueHint = LocalizationManager.Translate("ReasonForChange");
                // Written without an event so CommentSection_ValueChanged does not echo the value
                // back into the item.
                this.commentSection.SetValueWithoutEvent(this.CurrentItem.Comment);
                this.commentSection.Enabled = !this.CurrentItem.IsLocked;
            }
            else
            {
                base.ChangeState(false, this.commentSection);
            }
        }

        private void PurposeSection()
        {
            this.purposeSection.ValueHint = LocalizationManager.Translate("PurposeOfTrip");
            // A plain Value assignment is enough here, because Initialize runs either before
            // AssignEvents or, in Reload, between UnassignEvents and AssignEvents.
            this.purposeSection.Value = this.CurrentItem.Purpose;
            this.purposeSection.Enabled = !this.CurrentItem.IsLocked;
        }

        private void AdditionsSection()
        {
            // A new adapter is built on every call, so locking and additions changes show up after
            // Initialize or Reload.
            TripLogAdditionsAdapter tripLogAdditionsAdapter = new TripLogAdditionsAdapter(base.Activity, this.CurrentItem.Additions);
            tripLogAdditionsAdapter.Enabled = !this.CurrentItem.IsLocked;
            this.additionsSection.Adapter = tripLogAdditionsAdapter;
            this.additionsSection.Enabled = !this.CurrentItem.IsLocked;
        }

        /// <summary>
        /// Footer rules: a new item always shows the save panel. A locked saved item shows only the
        /// lock panel. An unlocked saved item shows the save panel only while CurrentItem.Changed
        /// is true.
        /// </summary>
        private void FooterSection()
        {
            bool isNew = !this.IsEditing;
            if (isNew)
            {
                this.footerPanelSection.Visibility = ViewStates.Visible;
                this.footerPanelLockSection.Visibility = ViewStates.Gone;
            }
            else
            {
                bool isLocked = this.CurrentItem.IsLocked;
                if (isLocked)
                {
                    this.footerPanelSection.Visibility = ViewStates.Gone;
                    this.footerPanelLockSection.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.footerPanelSection.Visibility = (this.ViewModel.CurrentItem.Changed ? ViewStates.Visible : ViewStates.Gone);
                    this.footerPanelLockSection.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Opens the shared selection list for one lookup type. The id marks the current choice,
        /// and -1 is passed when nothing is chosen. If the collection is empty, no page opens and
        /// the tap does nothing.
        /// </summary>
        private void UniversalSelectPage(int id, TriplogCollectionContext collectionContext = TriplogCollectionContext.None, NotificationType notificationType = NotificationType.None)
        {
            bool hasContext = collectionContext != TriplogCollectionContext.None;
            if (hasContext)
            {
                // The context and notification type are switched only for a real context, so a
                // None context reuses whatever context the view model already holds.
                this.ViewModel.CollectionContext = collectionContext;
                this.ViewModel.CurrentNotificationType = notificationType;
            }
            bool isEmpty = this.ViewModel.ContextAwareCollection.Count == 0;
            if (!isEmpty)
            {
                // The chosen row position is handed to the view model, which applies it to the
                // current item for the active context.
                Action<int> resultCallback = delegate (int position)
                {
                    this.ViewModel.ContextAwareSelectedIndex = position;
                };
                // Setting the search term changes what ContextAwareCollection returns, so the same
                // property is returned as the filtered list.
                SearchTermCallback searchTermCallback = delegate (string searchTerm)
                {
                    this.ViewModel.ContextAwareSearchTerm = searchTerm;
                    return this.ViewModel.ContextAwareCollection;
                };
                // Reloads the collection for the active context. A non-OK status shows an alert,
                // but the collection currently held is still returned so the list keeps its rows.
                RefreshCallback refreshCallback = async delegate
                {
                    BaseResult baseResult = await this.ViewModel.RefreshContextAwareCollectionAsync();
                    bool isFailed = baseResult.StatusCode != System.Net.HttpStatusCode.OK;
                    if (isFailed)
                    {
                        AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"), null, false);
                    }
                    return this.ViewModel.ContextAwareCollection;
                };
                NavigationManager.ForwardToUniversalSelectPage(resultCallback, new UniversalSelectAdapter(base.Activity, this.ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectRowLayout)
                {
                    SelectedId = id
                }, searchTermCallback, refreshCallback, null, this.ViewModel, null, "", null);
            }
        }

        private void DateSection_RowClicked(object sender, EventArgs e)
        {
            // Takes only year, month and day from the calendar result and keeps the item's time of
            // day. For example, an item at 14:30:15 stays at 14:30:15 on the newly picked day; any
            // milliseconds are dropped.
            ResultDateTimeCallback resultCallback = async delegate (DateTime result)
            {
                TimeSpan timeOfDay = this.CurrentItem.Date.TimeOfDay;
                this.CurrentItem.Date = new DateTime(result.Year, result.Month, result.Day, timeOfDay.Hours, timeOfDay.Minutes, timeOfDay.Seconds);
            };
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(this.CurrentItem.Date.Date, resultCallback, null);
        }

        private void StartTimeSection_ValueChanged(object sender, TimeSpan e)
        {
            this.CurrentItem.StartTime = e;
        }

        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            // Projects are listed with their project notification type. -1 means no project is
            // currently chosen.
            this.UniversalSelectPage((this.CurrentItem.Project != null) ? this.CurrentItem.Project.Id : -1, TriplogCollectionContext.Projects, NotificationType.DataNotificationForProjects);
        }

        private void SubProjectSection_RowClicked(object sender, EventArgs e)
        {
            // Sub-projects depend on the chosen project, so the tap is ignored until a project
            // exists, which matches the "SelectProjectFirst" hint.
            bool hasNoProject = this.CurrentItem.Project == null;
            if (!hasNoProject)
            {
                this.UniversalSelectPage((this.CurrentItem.SubProject != null) ? this.CurrentItem.SubProject.Id : -1, TriplogCollectionContext.SubProjects, NotificationType.DataNotificationForSubProjects);
            }
        }

        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            this.CurrentItem.SubProject = null;
            // The section is re-rendered so the hint and erase button reflect the cleared value at
            // once.
            this.SubProjectSection();
        }

        private void ActivitySection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalSelectPage((this.CurrentItem.WorkDescription != null) ? this.CurrentItem.WorkDescription.Id : -1, TriplogCollectionContext.WorkDescription, NotificationType.DataNotificationForWorkDescriptions);
        }

        private void RateSection_RowClicked(object sender, EventArgs e)
        {
            // Rates use a real collection context but no notification type.
            this.UniversalSelectPage((this.CurrentItem.Rate != null) ? this.CurrentItem.Rate.Id : -1, TriplogCollectionContext.Rates, NotificationType.None);
        }

        private async void TripBoxSection_TripChanged(object sender, EventArgs e)
        {
            // The route is marked stale before fetching, so the redraw in UpdateRoute or a later
            // expand is not skipped.
            this.isCurrentRouteChanged = true;
            await this.UpdateRoute();
        }

        /// <summary>
        /// Toggling round trip doubles or halves a distance. For example, 12.5 becomes 25.0 when
        /// checked and returns to 12.5 when unchecked; a null distance stays null.
        /// </summary>
        private void RoundTripSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.CurrentItem.IsRoundTrip = e.IsChecked;
            // ShowComment is read after IsRoundTrip is updated. When it is true, the user-entered
            // Distance is scaled; otherwise only the route-based DistanceOriginal is scaled.
            bool showComment = this.CurrentItem.ShowComment;
            if (showComment)
            {
                this.CurrentItem.Distance = this.CurrentItem.IsRoundTrip
                    ? this.CurrentItem.Distance * 2.0
                    : this.CurrentItem.Distance / 2.0;
            }
            else
            {
                this.CurrentItem.DistanceOriginal = this.CurrentItem.IsRoundTrip
                    ? this.CurrentItem.DistanceOriginal * 2.0
                    : this.CurrentItem.DistanceOriginal / 2.0;
            }
            // Re-renders mileage and, through it, the comment section with the scaled values.
            this.MileageSection();
        }

        /// <summary>
        /// Collapsing does nothing. On the first expand, with no route yet, the route is fetched
        /// and drawn without the distance update and short-route warning that UpdateRoute performs.
        /// Later expands redraw only if the flag says the drawing is stale.
        /// </summary>
        private async void ViewMapExpandableSection_ExpandedChanged(object sender, bool isExpanded)
        {
            bool shouldShowMap = isExpanded;
            if (shouldShowMap)
            {
                bool hasNoRoute = this.currentRoute == null;
                if (hasNoRoute)
                {
                    this.currentRoute = await GoogleApiRouteManager.ReceiveRoute(this.CurrentItem.Waypoints);
                    this.isCurrentRouteChanged = true;
                    this.UpdateRouteMap();
                }
                else
                {
                    bool routeChanged = this.isCurrentRouteChanged;
                    if (routeChanged)
                    {
                        this.UpdateRouteMap();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the route for the current waypoints and warns when its distance is 100.0 or
        /// less. The map is redrawn only while expanded, so a collapsed map keeps the stale flag
        /// for its next expand. Finally the original distance is recalculated and mileage
        /// re-rendered.
        /// </summary>
        private async Task UpdateRoute()
        {
            this.currentRoute = await GoogleApiRouteManager.ReceiveRoute(this.CurrentItem.Waypoints);
            bool isTooShort = this.currentRoute != null && this.currentRoute.Distance <= 100.0;
            if (isTooShort)
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("AddressesToClose"), LocalizationManager.Translate("Ok"), null, false);
            }
            bool isExpanded = this.viewMapExpandableSection.IsExpanded;
            if (isExpanded)
            {
                this.UpdateRouteMap();
            }
            this.UpdateRouteDistance();
            this.MileageSection();
        }

        /// <summary>
        /// Runs only when the stale flag is set. It clears the map and draws a 5 dp blue polyline,
        /// markers on the first and last route points, and a camera move fitting the route bounds
        /// with 50 px padding. The route must therefore have at least one point.
        /// </summary>
        private void UpdateRouteMap()
        {
            bool routeChanged = this.isCurrentRouteChanged;
            if (routeChanged)
            {
                bool hasMap = this.googleMap != null;
                if (hasMap)
                {
                    this.googleMap.Clear();
                    this.mapViewProgressSection.Visibility = ViewStates.Visible;
                    bool hasRoute = this.currentRoute != null;
                    if (hasRoute)
                    {
                        this.googleMap.AddPolyline(new PolylineOptions().InvokeWidth((float)ValueConverterManager.DpToPx(5)).InvokeColor(global::Android.Graphics.Color.Blue.ToArgb()).AddAll(this.currentRoute.Points));
                        this.googleMap.AddMarker(new MarkerOptions().SetPosition(this.currentRoute.Points.Get(0) as LatLng));
                        this.googleMap.AddMarker(new MarkerOptions().SetPosition(this.currentRoute.Points.Get(this.currentRoute.Points.Size() - 1) as LatLng));
                        this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(this.currentRoute.Bounds, 50));
                    }
                    this.mapViewProgressSection.Visibility = ViewStates.Gone;
                }
                // Cleared even when the map is null, so only a later waypoint change or
                // reinitialization raises it again.
                this.isCurrentRouteChanged = false;
            }
        }

        /// <summary>
        /// Divides the route distance by 1000 and doubles it for round trips. A route distance of
        /// 8400 gives 8.4, or 16.8 as a round trip. With no route, DistanceOriginal becomes null.
        /// </summary>
        private void UpdateRouteDistance()
        {
            bool hasRoute = this.currentRoute != null;
            if (hasRoute)
            {
                bool isRoundTrip = this.CurrentItem.IsRoundTrip;
                if (isRoundTrip)
                {
                    this.CurrentItem.DistanceOriginal = new double?(this.currentRoute.Distance / 1000.0 * 2.0);
                }
                else
                {
                    this.CurrentItem.DistanceOriginal = new double?(this.currentRoute.Distance / 1000.0);
                }
            }
            else
            {
                this.CurrentItem.DistanceOriginal = null;
            }
        }

        private void MileageSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // The typed text is converted into a nullable double. CommentSection then runs because
            // the comment section depends on the new distance.
            this.CurrentItem.Distance = NumbersManager.ConvertToNullable<double>(this.mileageSection.Value);
            this.CommentSection();
        }

        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Comment = this.commentSection.Value;
        }

        private void PurposeSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Purpose = this.purposeSection.Value;
        }

        private void AdditionsSection_RowClicked(object sender, EventArgs e)
        {
            // Opens the additions page only when the view model has additions to show. The list on
            // this page is built from CurrentItem.Additions instead.
            bool hasAdditions = this.ViewModel.Additions.Count > 0;
            if (hasAdditions)
            {
                NavigationManager.Forward(typeof(TripLogAdditionsPage), false, null, false);
            }
        }

        /// <summary>
        /// The button is disabled and IsInProgress set before awaiting the save, so a second tap
        /// cannot start another save. Every failure path re-enables the button and clears the flag.
        /// On success the flag stays set until Reload clears it or the page is left.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            base.IsInProgress = true;
            this.saveButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var saveTriplogResult = await this.ViewModel.SaveCurrentItemAsync();
            SaveTriplogResult result = saveTriplogResult;
            bool isFailed = result.StatusCode != System.Net.HttpStatusCode.OK;
            if (isFailed)
            {
                ProgressManager.End();
                this.saveButton.Enabled = true;
                // NotAcceptable means a validation error that names an InvalidMemberType. Any
                // other failing status just shows the title and error in an alert.
                bool isAlarm = result.StatusCode == System.Net.HttpStatusCode.NotAcceptable;
                if (isAlarm)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, delegate
                    {
                        ScrollView scrollView = this.View as ScrollView;
                        // A field's Top is relative to its parent. The stack table's own Top is
                        // therefore the base offset, and waypoint rows also add the trip box's Top
                        // because they sit inside it. For example, 40 + 600 + 60 scrolls to 700.
                        int offset = this.stackTableView.Top;
                        bool hasScrollView = scrollView != null;
                        if (hasScrollView)
                        {
                            View view = null;
                            switch (result.InvalidMemberType)
                            {
                                case TriplogValidationErrorType.DateError:
                                    view = this.dateSection;
                                    break;
                                case TriplogValidationErrorType.ProjectIdIsRequired:
                                    view = this.projectSection;
                                    break;
                                case TriplogValidationErrorType.SubProjectIdIsRequired:
                                    view = this.subProjectSection;
                                    break;
                                case TriplogValidationErrorType.ActivityIdIsRequired:
                                    view = this.activitySection;
                                    break;
                                case TriplogValidationErrorType.CommentIsRequired:
                                    view = this.commentSection;
                                    break;
                                case TriplogValidationErrorType.DistanceIsRequired:
                                    view = this.mileageSection;
                                    break;
                                case TriplogValidationErrorType.PurposeIsRequired:
                                    view = this.purposeSection;
                                    break;
                                case TriplogValidationErrorType.RateIdIsRequired:
                                    view = this.rateSection;
                                    break;
                                case TriplogValidationErrorType.StartTimeIsRequired:
                                    view = this.startTimeSection;
                                    break;
                                case TriplogValidationErrorType.FromIsRequired:
                                    view = this.tripBoxSection.GetView(0);
                                    offset += this.tripBoxSection.Top;
                                    break;
                                case TriplogValidationErrorType.ToIsRequired:
                                    // The "to" address is always the last waypoint row, at index
                                    // Count - 1.
                                    view = this.tripBoxSection.GetView(this.CurrentItem.Waypoints.Count - 1);
                                    offset += this.tripBoxSection.Top;
                                    break;
                                case TriplogValidationErrorType.MapItemIsEmpty:
                                    {
                                        // The failing waypoint is matched by the MapPointId the
                                        // server returned. If no waypoint matches, view stays null
                                        // and no scroll or alarm happens.
                                        MapPoint mapPoint = this.CurrentItem.Waypoints.FirstOrDefault((MapPoint p) => p.Id == result.MapPointId);
                                        bool hasMapPoint = mapPoint != null;
                                        if (hasMapPoint)
                                        {
                                            view = this.tripBoxSection.GetView(this.CurrentItem.Waypoints.IndexOf(mapPoint));
                                            offset += this.tripBoxSection.Top;
                                        }
                                        break;
                                    }
                            }
                            bool hasView = view != null;
                            if (hasView)
                            {
                                // Every view selected above is cast to IValidationField to show
                                // its alarm state, so each of those section types must implement
                                // it.
                                scrollView.SmoothScrollTo(0, offset + view.Top);
                                ((IValidationField)view).Alarm(true);
                            }
                        }
                    }, 2000, null);
                    base.IsInProgress = false;
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                    base.IsInProgress = false;
                }
            }
            else
            {
                this.saveButton.Enabled = true;
                ProgressManager.End();
                // The toast is delayed by 200 ms after the progress ends. The null-conditional
                // skips it if the page has lost its view meanwhile.
                this.View?.PostDelayed(delegate
                {
                    bool isEditing = this.IsEditing;
                    // IsEditing is read when the delayed code runs. An edited item navigates one
                    // step back after the toast, and a new item reloads the form instead.
                    if (isEditing)
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("TripUpdated"), delegate
                        {
                            NavigationManager.Backward(false, 1);
                        }, 2000, null);
                    }
                    else
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("TripSaved"), delegate
                        {
                            this.Reload();
                        }, 2000, null);
                    }
                }, 200L);
            }
        }

        /// <summary>
        /// The ref argument is not used; every edit-state change just recalculates the footer
        /// panels.
        /// </summary>
        private void CurrentItem_EditStateChanged(ref bool changed)
        {
            this.FooterSection();
        }

        /// <summary>
        /// The location layer is shown only when the location service is on and permission is
        /// granted.
        /// </summary>
        private void LocationStateChanged(bool turnedOn)
        {
            bool hasMap = this.googleMap != null;
            if (hasMap)
            {
                this.googleMap.MyLocationEnabled = (turnedOn && PermissionManager.Instance.LocationAllowed);
            }
        }

        /// <summary>
        /// Resets the shared offset, so the next attach of any instance opens at the top.
        /// </summary>
        public static void Erase()
        {
            RegistrationNewTripLogPage.ScrollPosition = 0;
        }

        /// <summary>
        /// Forwards the resume to the map view, which needs it. Any exception from the map view is
        /// ignored so the page itself still resumes.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            try
            {
                this.mapViewSection.OnResume();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards the pause to the map view, with any exception ignored like in OnResume.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            try
            {
                this.mapViewSection.OnPause();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns off the map's location layer and removes its location source when the page is
        /// destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            bool hasMap = this.googleMap != null;
            if (hasMap)
            {
                this.googleMap.SetLocationSource(null);
                this.googleMap.MyLocationEnabled = false;
            }
        }
    }
}
