/*
 * Edits a trip as an ordered list of map points (a start, up to ten intermediate stops and an end)
 * or, when read-only, shows the same points as plain text rows. MidaToFieldTripBoxView hosts a
 * list view fed by TripAdapter, which picks a row type for each position and fills each row from
 * the point's name or, failing that, its coordinates. Each editable row is a
 * TripAdapterSectionView that turns typed text, a picked suggestion or the device location into a
 * name plus coordinates and raises LocationChanged. The adapter writes those values into the
 * shared MapPoint list and passes TripChanged up to the box view. Busy states travel the same path
 * through InProgressStateChanged and toggle the box's progress section, while typing restarts a
 * one-second AutoCompleteTimer whose finish loads address suggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Animation;
using global::Android.Content;
using global::Android.OS;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Android.Managers.Google;
using MidaTo.Shared.Models;
using ImageView = global::Android.Widget.ImageView;
using LinearLayout = global::Android.Widget.LinearLayout;

namespace MidaTo.Android
{
    /// <summary>
    /// Container that owns one TripAdapter for its lifetime, forwards the adapter's TripChanged as
    /// its own event, and shows a progress overlay while any row reports work in progress.
    /// </summary>
    public class MidaToFieldTripBoxView : FrameLayout, IValidationField
    {
        #region Variables

        /// <summary>
        /// Stays null until SetSource first receives a non-null list; it is then reused, so later
        /// lists only replace its contents.
        /// </summary>
        private TripAdapter adapter;
        private FrameLayout progressSection;
        private MidaToMultiItemSimpleView locationsSection;

        #endregion

        #region Event

        public event EventHandler TripChanged;

        #endregion

        #region Properties

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        #endregion

        #region Constructors

        public MidaToFieldTripBoxView(Context context)
            : base(context)
        {
            Initialize();
        }

        public MidaToFieldTripBoxView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldTripBoxView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public MidaToFieldTripBoxView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Methods

        protected void Initialize()
        {
            // Animates rows being added or removed, such as when a stop is inserted or deleted
            // through the adapter.
            LayoutTransition = new LayoutTransition();
            // Lets the container itself take focus in touch mode, so rows that clear their own
            // focus have somewhere to hand it.
            FocusableInTouchMode = true;
            // Attaches the inflated layout to this view, which must happen before the FindViewById
            // lookups below can find progressSection and locationsSection.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFieldTripBoxView, this);

            progressSection = FindViewById<global::Android.Widget.FrameLayout>(Resource.Id.progressSection);
            locationsSection = FindViewById<MidaToMultiItemSimpleView>(Resource.Id.locationsSection);

            var progressView = FindViewById<SDProgressView>(Resource.Id.progressBarSection);
            progressView.ApplyColorFilter(default(global::Android.Graphics.Color));
        }

        #region General

        /// <summary>
        /// On the first non-null call, builds the adapter, applies isReadOnly and subscribes to its
        /// events; later calls only swap the data, so isReadOnly is read on that first call alone.
        /// </summary>
        public void SetSource(IList<MapPoint> source, bool isReadOnly)
        {
            // A null list is ignored and the current rows stay as they are.
            if (source == null)
            {
                return;
            }

            if (adapter == null)
            {
                adapter = new TripAdapter(Context, source);
                adapter.IsReadOnly = isReadOnly;
                adapter.TripChanged += Adapter_TripChanged;
                adapter.InProgressStateChanged += Adapter_InProgressStateChanged;
                locationsSection.Adapter = adapter;
            }
            else
            {
                // Reuses the existing adapter and its subscriptions, so event handlers are never
                // attached twice.
                adapter.UpdateAll(source);
            }
        }

        /// <summary>
        /// Returns the row view at the given index, or null when the index is not below the current
        /// child count, for example 3 when only 3 rows exist.
        /// </summary>
        public View GetView(int position)
        {
            if (locationsSection.ChildCount > position)
            {
                return locationsSection.GetChildAt(position);
            }

            return null;
        }

        #endregion

        #region Event Methods

        private void Adapter_TripChanged(object sender, EventArgs e)
        {
            OnTripChanged();
        }

        private void Adapter_InProgressStateChanged(object sender, bool isInProgress)
        {
            // Gone rather than Invisible, so the progress section takes no space when idle.
            progressSection.Visibility = isInProgress ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
        }

        protected virtual void OnTripChanged()
        {
            TripChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// While disabled, every touch is intercepted here and never reaches the rows, which makes
        /// the whole trip uneditable without disabling each child.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return !Enabled || base.OnInterceptTouchEvent(ev);
        }

        #endregion

        #region Interface Methods

        public void Alarm(bool show = true)
        {

        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Maps each MapPoint to a row: the first is the start, the last is the destination and those
    /// between are removable stops; in read-only mode every row is a plain text row. Row views
    /// report edits back by their Position, which the adapter uses to index the shared list.
    /// </summary>
    public class TripAdapter : MonoAdapter<MapPoint>
    {
        #region Variables

        /// <summary>
        /// These values are returned by GetItemViewType, so each must stay below ViewTypeCount for
        /// the list to accept it.
        /// </summary>
        const int FROM_SECTION_TYPE = 0;
        const int TO_SECTION_TYPE = 1;
        const int VIA_SECTION_TYPE = 2;
        const int READ_ONLY_SECTION_TYPE = 3;

        // Maximum number of stops is 12 (from + to + 10 via locations)
        const int MAX_VIA_LOCATION_SECTIONS = 10;

        #endregion

        #region Properties

        public bool IsReadOnly { get; set; }

        #endregion

        #region Events

        public event EventHandler TripChanged;

        public event EventHandler<bool> InProgressStateChanged;

        #endregion

        #region Constructors

        public TripAdapter(Context context, IList<MapPoint> source)
            : base(context, source)
        {

        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Builds a row only when no recycled view is given, then binds the point's text and index
        /// on every call, so recycled rows always show the point at their current position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var sectionType = GetItemViewType(position);
            // Event handlers are attached only when a view is created; a recycled view keeps the
            // handlers it already has, which prevents duplicate subscriptions.
            if (convertView == null)
            {
                if (sectionType == READ_ONLY_SECTION_TYPE)
                {
                    convertView = inflater.Inflate(Resource.Layout.TripReadOnlySection, null);
                    // Read-only rows are a plain inflated layout with a 44dp height, a 12dp gap
                    // below and a 1dp padding inside a bordered background.
                    convertView.LayoutParameters = new LinearLayout.LayoutParams(WindowManager.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44))
                    {
                        BottomMargin = ValueConverterManager.DpToPx(12)
                    };

                    var padding = ValueConverterManager.DpToPx(1);
                    convertView.SetPadding(padding, padding, padding, padding);
                    convertView.SetBackgroundResource(Resource.Drawable.layout_shadow_light_mono_small_border);
                }
                else
                {
                    switch (sectionType)
                    {
                        case FROM_SECTION_TYPE:
                            {
                                convertView = new TripAdapterFromSectionView(context);
                                convertView.LayoutParameters = new LinearLayout.LayoutParams(WindowManager.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44))
                                {
                                    BottomMargin = ValueConverterManager.DpToPx(12)
                                };

                                ((TripAdapterFromSectionView)convertView).AddLocationSectionClicked += FromSection_AddLocationSectionClicked;
                            }
                            break;

                        case VIA_SECTION_TYPE:
                            {
                                convertView = new TripAdapterViaSectionView(context);
                                convertView.LayoutParameters = new LinearLayout.LayoutParams(WindowManager.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44))
                                {
                                    BottomMargin = ValueConverterManager.DpToPx(12)
                                };

                                ((TripAdapterViaSectionView)convertView).RemoveLocationSectionClicked += ViaSection_RemoveLocationSectionClicked;
                            }
                            break;

                        case TO_SECTION_TYPE:
                            {
                                convertView = new TripAdapterToSectionView(context);
                                // The destination row gets a 23dp bottom margin instead of 12dp,
                                // which leaves more space after the last row.
                                convertView.LayoutParameters = new LinearLayout.LayoutParams(WindowManager.LayoutParams.MatchParent, ValueConverterManager.DpToPx(44))
                                {
                                    BottomMargin = ValueConverterManager.DpToPx(23)
                                };
                            }
                            break;
                    }

                    // Every editable row type derives from TripAdapterSectionView, so location and
                    // progress events are wired once here for start, stop and destination alike.
                    var tripSection = (TripAdapterSectionView)convertView;
                    tripSection.LocationChanged += LocationSection_LocationChanged;
                    tripSection.InProgressStateChanged += LocationSection_InProgressStateChanged;
                }
            }

            // Read-only and editable rows share the same fallback: name first, then "lat, lon",
            // then empty; a point with Name null, Lat 52.1 and Lon 4.3 shows "52.1, 4.3".
            var mapPoint = objects[position];
            if (sectionType == READ_ONLY_SECTION_TYPE)
            {
                var textView = convertView.FindViewById<MidaToTextView>(Resource.Id.textView);
                if (!string.IsNullOrEmpty(mapPoint.Name))
                {
                    textView.Text = mapPoint.Name;
                }
                else if (mapPoint.Lat != null && mapPoint.Lon != null)
                {
                    textView.Text = $"{mapPoint.Lat}, {mapPoint.Lon}";
                }
                else
                {
                    textView.Text = null;
                }
            }
            else
            {
                var tripSection = (TripAdapterSectionView)convertView;

                // The add button stays visible while the number of stops between start and end,
                // Count - 2, is below ten; with Count 11 there are 9 stops and it shows, with
                // Count 12 there are 10 and it is hidden.
                if (sectionType == FROM_SECTION_TYPE)
                {
                    ((TripAdapterFromSectionView)convertView).AddLocationSectionVisible = Count - 2 < MAX_VIA_LOCATION_SECTIONS;
                }

                if (!string.IsNullOrEmpty(mapPoint.Name))
                {
                    tripSection.Value = mapPoint.Name;
                }
                else if (mapPoint.Lat != null && mapPoint.Lon != null)
                {
                    tripSection.Value = $"{mapPoint.Lat}, {mapPoint.Lon}";
                }
                else
                {
                    tripSection.Value = null;
                }

                // Updated on every bind because recycled views move between positions, and the
                // event handlers below index the list with this value.
                tripSection.Position = position;
            }

            return convertView;
        }

        /// <summary>
        /// Inserting at Count - 1 puts an empty point just before the destination; with only start
        /// and end (Count 2) the new stop lands at index 1.
        /// </summary>
        private void FromSection_AddLocationSectionClicked(object sender, EventArgs e)
        {
            Insert(Count - 1, new MapPoint());
        }

        /// <summary>
        /// Removes the point at the sending row's current Position and then reports the trip
        /// change.
        /// </summary>
        private void ViaSection_RemoveLocationSectionClicked(object sender, EventArgs e)
        {
            RemoveAt(((TripAdapterViaSectionView)sender).Position);
            OnTripChanged();
        }

        /// <summary>
        /// Writes the row's result into the existing MapPoint in place, so whoever holds the same
        /// list sees the new name and coordinates without a copy; a cleared row writes nulls.
        /// </summary>
        private void LocationSection_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            var point = objects[((TripAdapterSectionView)sender).Position];
            point.Name = e.Name;
            point.Lat = e.Latitude;
            point.Lon = e.Longitude;

            OnTripChanged();
        }

        private void LocationSection_InProgressStateChanged(object sender, bool isInprogress)
        {
            OnInProgressStateChanged(isInprogress);
        }

        protected virtual void OnTripChanged()
        {
            TripChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnInProgressStateChanged(bool isInProgress)
        {
            InProgressStateChanged?.Invoke(this, isInProgress);
        }

        #endregion

        #region Method Overrides

        /// <summary>
        /// Read-only mode overrides the position rules; otherwise the order of checks decides. A
        /// single-item list (Count 1) gives From, because position 0 is tested before Count - 1.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (IsReadOnly)
            {
                return READ_ONLY_SECTION_TYPE;
            }

            if (position == 0)
            {
                return FROM_SECTION_TYPE;
            }
            else if (position == Count - 1)
            {
                return TO_SECTION_TYPE;
            }
            else
            {
                return VIA_SECTION_TYPE;
            }
        }

        public override int ViewTypeCount
        {
            get
            {
                // Read-only rows use type 3, so the count rises to 4 in that mode to keep every
                // returned type below the count.
                return IsReadOnly ? 4 : 3;
            }
        }

        #endregion
    }

    /// <summary>
    /// Start row, which adds a button for inserting a new stop; the adapter decides when that
    /// button shows.
    /// </summary>
    public class TripAdapterFromSectionView : TripAdapterSectionView
    {
        #region Variables

        private FrameLayout addLocationSection;

        #endregion

        #region Events

        public event EventHandler AddLocationSectionClicked;

        #endregion

        #region Properties

        public bool AddLocationSectionVisible
        {
            get
            {
                return addLocationSection.Visibility == ViewStates.Visible;
            }
            set
            {
                // Invisible keeps the button's space in the layout, so the start row keeps its
                // width and alignment when the stop limit is reached.
                addLocationSection.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        #endregion

        #region Constructors

        public TripAdapterFromSectionView(Context context)
            : base(context)
        {

        }

        public TripAdapterFromSectionView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public TripAdapterFromSectionView(Context context, IAttributeSet attrs)
           : base(context, attrs)
        {

        }

        public TripAdapterFromSectionView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {

        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Runs from the base constructor and must inflate a layout that contains the ids the base
        /// Initialize looks up, plus addLocationSection used here.
        /// </summary>
        public override void InitializeComponents()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.TripFromSection, this);
            addLocationSection = FindViewById<FrameLayout>(Resource.Id.addLocationSection);
            addLocationSection.Click += AddLocationSection_Click;
        }

        /// <summary>
        /// Hides the keyboard and drops focus from whichever field holds it before asking the
        /// adapter to insert a row.
        /// </summary>
        private void AddLocationSection_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(WindowToken);

            var currentFocusView = ((global::Android.App.Activity)Context).Window.CurrentFocus;
            currentFocusView?.ClearFocus();

            OnAddLocationSectionClicked();
        }

        protected virtual void OnAddLocationSectionClicked()
        {
            AddLocationSectionClicked?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }

    /// <summary>
    /// Destination row; it only supplies its own layout and uses the shared editing behaviour
    /// unchanged.
    /// </summary>
    public class TripAdapterToSectionView : TripAdapterSectionView
    {
        #region Constructors

        public TripAdapterToSectionView(Context context)
            : base(context)
        {

        }

        public TripAdapterToSectionView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public TripAdapterToSectionView(Context context, IAttributeSet attrs)
           : base(context, attrs)
        {

        }

        public TripAdapterToSectionView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {

        }

        #endregion

        #region Override Methods

        public override void InitializeComponents()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.TripToSection, this);
        }

        #endregion
    }

    /// <summary>
    /// Intermediate stop row, which adds a remove button; the adapter removes the point at this
    /// row's Position when the button is pressed.
    /// </summary>
    public class TripAdapterViaSectionView : TripAdapterSectionView
    {
        #region Variables

        private FrameLayout removeLocationSection;

        #endregion

        #region Events

        public event EventHandler RemoveLocationSectionClicked;

        #endregion

        #region Constructors

        public TripAdapterViaSectionView(Context context)
            : base(context)
        {

        }

        public TripAdapterViaSectionView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public TripAdapterViaSectionView(Context context, IAttributeSet attrs)
           : base(context, attrs)
        {

        }

        public TripAdapterViaSectionView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {

        }

        #endregion

        #region Override Methods

        public override void InitializeComponents()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.TripViaSection, this);

            removeLocationSection = FindViewById<FrameLayout>(Resource.Id.removeLocationSection);
            removeLocationSection.Click += RemoveLocationSection_Click;
        }

        /// <summary>
        /// Hides the keyboard and drops focus before the removal, the same sequence the add button
        /// uses.
        /// </summary>
        private void RemoveLocationSection_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(WindowToken);

            var currentFocusView = ((global::Android.App.Activity)Context).Window.CurrentFocus;
            currentFocusView?.ClearFocus();

            OnRemoveLocationSectionClicked();
        }

        protected virtual void OnRemoveLocationSectionClicked()
        {
            RemoveLocationSectionClicked?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }

    /// <summary>
    /// Shared editable row: an autocomplete text field plus buttons for current location and
    /// clearing, and a spinner. It resolves input into a name and coordinates and raises
    /// LocationChanged, with nulls meaning the location was cleared.
    /// </summary>
    public abstract class TripAdapterSectionView : LinearLayout, IValidationField
    {
        #region Variables

        protected MidaToAutoCompleteTextView valueEditText;
        private MidaToLinearLayout validationSection;
        private AutoCompleteTimer timer;
        private FrameLayout eraseLocationSection;
        private FrameLayout progressBarSection;
        private FrameLayout currentLocationSection;

        #endregion

        #region Abstract Methods

        public abstract void InitializeComponents();

        #endregion

        #region Events

        public event EventHandler<bool> InProgressStateChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Index of this row in the adapter's list, set on every bind; the adapter reads it from
        /// the sender to know which MapPoint an event belongs to.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Sets text from code without side effects: the text and filter handlers are detached
        /// around the assignment, so setting null neither raises LocationChanged(null) nor starts a
        /// suggestion lookup. The buttons are still refreshed for the new text.
        /// </summary>
        public string Value
        {
            get
            {
                return valueEditText.Text;
            }
            set
            {
                valueEditText.TextChanged -= ValueEditText_TextChanged;
                valueEditText.Filtering -= Value_Filtering;

                valueEditText.Text = value;
                UpdateButtonState();

                valueEditText.Filtering += Value_Filtering;
                valueEditText.TextChanged += ValueEditText_TextChanged;
            }
        }

        #endregion

        #region Events

        public event EventHandler<LocationChangedEventArgs> LocationChanged;

        #endregion

        #region Constructors

        protected TripAdapterSectionView(Context context)
            : base(context)
        {
            Initialize();
        }

        protected TripAdapterSectionView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        protected TripAdapterSectionView(Context context, IAttributeSet attrs)
           : base(context, attrs)
        {
            Initialize();
        }

        protected TripAdapterSectionView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// InitializeComponents runs first because every lookup below needs the subclass layout in
        /// place; it is called from the base constructor, before any subclass constructor body, so
        /// overrides may rely only on state they set up themselves.
        /// </summary>
        private void Initialize()
        {
            InitializeComponents();

            valueEditText = FindViewById<MidaToAutoCompleteTextView>(Resource.Id.valueEditText);
            // valueEditText and currentLocationSection are required in every subclass layout; a
            // missing one throws here instead of failing later on first use.
            if (valueEditText is null)
            {
                throw new Exception("Id: valueEditText. Not found.");
            }

            // Suggestions start empty and are filled later by Timer_Finish; the drop-down uses the
            // same bordered background as read-only rows and spans the full width.
            valueEditText.Adapter = new LocationAutoCompleteAdapter(Context, new List<GoogleApiAddressInfo>());
            valueEditText.SetDropDownBackgroundResource(Resource.Drawable.layout_shadow_light_mono_small_border);
            valueEditText.DropDownWidth = WindowManager.LayoutParams.MatchParent;

            valueEditText.Filtering += Value_Filtering;
            valueEditText.TextChanged += ValueEditText_TextChanged;
            valueEditText.EditorAction += ValueEditText_EditorAction;
            valueEditText.ItemClick += ValueEditText_ItemClick;

            currentLocationSection = FindViewById<FrameLayout>(Resource.Id.currentLocationSection);
            if (currentLocationSection is null)
            {
                throw new Exception("Id: currentLocationSection. Not found.");
            }

            currentLocationSection.Click += CurrentLocationSection_Click;
            validationSection = FindViewById<MidaToLinearLayout>(Resource.Id.validationSection);
            eraseLocationSection = FindViewById<FrameLayout>(Resource.Id.eraseLocationSection);
            eraseLocationSection.Click += EraseLocationSection_Click;
            progressBarSection = FindViewById<FrameLayout>(Resource.Id.progressBarSection);

            // Used as a debounce: with both values at 1000 ms, the timer finishes about one second
            // after the last Filtering event, which restarts it.
            timer = new AutoCompleteTimer(1000, 1000);
            timer.Finish += Timer_Finish;
        }
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        #endregion

        #region Methods

        #region Location

        /// <summary>
        /// Shows progress, then either asks for fine location permission (only on newer Android
        /// versions and only while it is missing) or starts the device location lookup. A
        /// permission request does not look up the location during this tap; progress is cleared
        /// once the request returns.
        /// </summary>
        protected async void CurrentLocationSection_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(WindowToken);

            var currentFocusView = ((global::Android.App.Activity)Context).Window.CurrentFocus;
            currentFocusView?.ClearFocus();

            OnInProgressStateChanged(true);

            try
            {
                if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
                {
                    await PermissionManager.Instance.RequestPermissionAsync(BaseManager.CurrentActivity, global::Android.Manifest.Permission.AccessFineLocation, 1);

                    OnInProgressStateChanged(false);
                }
                else
                {
                    // Called without await; it reports its own progress and failures, so errors
                    // raised after its first await do not reach the catch below.
                    GetMyLocationAsync();
                }
            }
            catch
            {
                // IsShown is checked so a row that is no longer on screen is neither updated nor
                // used to show an alert.
                if (IsShown)
                {
                    Value = null;
                    OnLocationChanged(null, null, null);
                    OnInProgressStateChanged(false);

                    AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("CouldNotFindAddress"), LocalizationManager.Translate("Ok"));
                }
            }
        }

        /// <summary>
        /// Clears the text silently through Value and then reports the cleared location explicitly,
        /// since the setter suppresses TextChanged.
        /// </summary>
        private void EraseLocationSection_Click(object sender, EventArgs e)
        {
            Value = null;
            OnLocationChanged(null, null, null);
        }

        /// <summary>
        /// Typing until the field is empty counts as clearing the location; any other edit only
        /// refreshes the buttons and leaves the stored location until a suggestion or Done resolves
        /// it.
        /// </summary>
        private void ValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(valueEditText.Text))
            {
                OnLocationChanged(null, null, null);
            }

            UpdateButtonState();
        }

        /// <summary>
        /// Only the Done action resolves the text: an empty field clears the location, otherwise
        /// the text is geocoded and the field is replaced with the returned address or cleared with
        /// a warning when nothing is found.
        /// </summary>
        private async void ValueEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                if (string.IsNullOrEmpty(valueEditText.Text))
                {
                    OnLocationChanged(null, null, null);
                    return;
                }

                OnInProgressStateChanged(true);

                try
                {
                    var addressInfo = await GoogleApiAddressManager.GetFromLocationNameAsync(valueEditText.Text);
                    // After the await the row may have left the screen; progress is reset only
                    // inside this check, as in the other lookups.
                    if (IsShown)
                    {
                        if (addressInfo is not null)
                        {
                            Value = addressInfo.Address;
                            OnLocationChanged(addressInfo.Address, addressInfo.Latitude, addressInfo.Longitude);
                        }
                        else
                        {
                            Value = null;
                            OnLocationChanged(null, null, null);
                            AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("CouldNotFindAddress"), LocalizationManager.Translate("Ok"));
                        }

                        OnInProgressStateChanged(false);
                    }
                }
                catch
                {
                    if (IsShown)
                    {
                        Value = null;
                        OnLocationChanged(null, null, null);
                        OnInProgressStateChanged(false);

                        AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("CouldNotFindAddress"), LocalizationManager.Translate("Ok"));
                    }
                }
            }
        }

        /// <summary>
        /// Closes the keyboard, moves the cursor to the start of the text and drops focus, then
        /// reports the chosen suggestion's address and coordinates.
        /// </summary>
        private void ValueEditText_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(valueEditText.WindowToken);
            valueEditText.SetSelection(0);
            valueEditText.ClearFocus();

            var locationListAdapter = valueEditText.Adapter as LocationAutoCompleteAdapter;
            // The click position is checked against the adapter's current count, so a click beyond
            // the present suggestions is ignored.
            if (locationListAdapter != null && e.Position < locationListAdapter.Count)
            {
                var item = (GoogleApiAddressInfo)locationListAdapter.GetItem(e.Position);
                OnLocationChanged(item.Address, item.Latitude, item.Longitude);
            }
        }

        /// <summary>
        /// Cancel then Start restarts the countdown on every filter event; with keystrokes 400 ms
        /// apart the lookup runs only once, one second after the last one.
        /// </summary>
        private void Value_Filtering(object sender, string filterText)
        {
            timer.Cancel();
            timer.Start();
        }

        /// <summary>
        /// Shows the spinner in place of the buttons, asks for address suggestions matching the
        /// current text and loads them into the drop-down; the buttons are restored afterwards
        /// whether or not the lookup succeeded.
        /// </summary>
        private async void Timer_Finish(object sender, EventArgs e)
        {
            InFilteringState(true);

            try
            {
                var adapter = valueEditText.Adapter as LocationAutoCompleteAdapter;
                if (adapter != null)
                {
                    var addressList = await GoogleApiAddressManager.GetFromLocationNameListAsync(valueEditText.Text);
                    adapter.SetSource(addressList);
                }
            }
            catch
            {
                // Suggestions are optional; a failed lookup leaves the list as it was.
            }

            InFilteringState(false);
        }

        #endregion

        #region Events Methods

        /// <summary>
        /// A null name with null coordinates is the signal the adapter stores as a cleared point.
        /// </summary>
        protected virtual void OnLocationChanged(string name, double? latitude, double? longitude)
        {
            LocationChanged?.Invoke(this, new LocationChangedEventArgs(name, latitude, longitude));
        }

        protected virtual void OnInProgressStateChanged(bool isInProgress)
        {
            InProgressStateChanged?.Invoke(this, isInProgress);
        }

        #endregion

        /// <summary>
        /// When location services are off, clears progress and shows a dialog; if the user turns
        /// location on, the whole method runs again. Otherwise it gets the device position,
        /// reverse-geocodes it and fills the field or clears it with a warning.
        /// </summary>
        private async void GetMyLocationAsync()
        {
            try
            {
                // Location is turned off: ask the user to turn it on and try again.
                if (!LocationManager.Instance.IsEnabled)
                {
                    OnInProgressStateChanged(false);
                    // The request code 601 identifies this dialog's result; the callback restarts
                    // the lookup only when location was turned on.
                    await LocationManager.Instance.RequestLocationDialog(601, turnedOn =>
                    {
                        if (turnedOn)
                        {
                            GetMyLocationAsync();
                        }
                    });
                    return;
                }

                // A null position ends the lookup with progress cleared and the field unchanged.
                var myLocation = await LocationManager.Instance.GetLocationAsync();
                if (myLocation is not null)
                {
                    var addressInfo = await GoogleApiAddressManager.GetFromLocationAsync(myLocation.Latitude, myLocation.Longitude);
                    if (IsShown)
                    {
                        if (addressInfo is not null)
                        {
                            Value = addressInfo.Address;
                            OnLocationChanged(addressInfo.Address, addressInfo.Latitude, addressInfo.Longitude);
                        }
                        else
                        {
                            Value = null;
                            OnLocationChanged(null, null, null);
                            AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("CouldNotFindAddress"), LocalizationManager.Translate("Ok"));
                        }

                        OnInProgressStateChanged(false);
                    }
                }
                else
                {
                    OnInProgressStateChanged(false);
                }
            }
            catch
            {
                // A failed lookup clears the spinner and leaves the field as it was.
                OnInProgressStateChanged(false);
            }
        }

        /// <summary>
        /// An empty field offers the current-location button; any text offers the erase button
        /// instead. The spinner is hidden in both cases, so this also ends the filtering state.
        /// </summary>
        protected void UpdateButtonState()
        {
            if (string.IsNullOrEmpty(valueEditText.Text))
            {
                currentLocationSection.Visibility = ViewStates.Visible;

                progressBarSection.Visibility = ViewStates.Gone;
                eraseLocationSection.Visibility = ViewStates.Gone;
            }
            else
            {
                eraseLocationSection.Visibility = ViewStates.Visible;

                progressBarSection.Visibility = ViewStates.Gone;
                currentLocationSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Filtering shows only the spinner; ending it falls back to UpdateButtonState, so the
        /// buttons reflect the text as it is when the lookup finishes.
        /// </summary>
        protected void InFilteringState(bool isFiltering)
        {
            if (isFiltering)
            {
                progressBarSection.Visibility = ViewStates.Visible;
                eraseLocationSection.Visibility = ViewStates.Gone;
                currentLocationSection.Visibility = ViewStates.Gone;
            }
            else
            {
                UpdateButtonState();
            }
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Passes the validation highlight to the row's validation section.
        /// </summary>
        public void Alarm(bool show = true)
        {
            validationSection.Alarm(show);
        }

        #endregion
    }

    #region Supporter Class

    /// <summary>
    /// Carries a resolved or cleared location; all three values are null when the row was cleared.
    /// </summary>
    public class LocationChangedEventArgs : EventArgs
    {
        public string Name { get; }

        public double? Latitude { get; }

        public double? Longitude { get; }

        public LocationChangedEventArgs(string name, double? latitude, double? longitude)
        {
            Name = name;
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    /// <summary>
    /// Android countdown timer reduced to a single Finish event; ticks are ignored and callers rely
    /// on Cancel and Start to restart it.
    /// </summary>
    public class AutoCompleteTimer : CountDownTimer
    {
        #region Events

        public event EventHandler Finish;

        #endregion

        #region Constructors

        protected AutoCompleteTimer(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public AutoCompleteTimer(long millisInFuture, long countDownInterval)
            : base(millisInFuture, countDownInterval)
        {

        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Raised once the countdown runs out without a Cancel, which is when the suggestion lookup
        /// starts.
        /// </summary>
        public override void OnFinish()
        {
            Finish?.Invoke(this, EventArgs.Empty);
        }

        public override void OnTick(long millisUntilFinished)
        {

        }


        #endregion
    }

    #endregion
}
