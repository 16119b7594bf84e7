/*
 * Shows a labelled position field: a static map preview once coordinates are given, or a button to
 * pick a position when editable. SetCoordinates stores the position and, while no map is held yet,
 * starts asynchronous map loading with this view as the callback. OnMapReady keeps the map, locks
 * its interface and calls SetLocation, and later SetCoordinates calls draw through the kept map
 * directly. Erase hides the map and shows either the button or the value text, depending on
 * CanEdit. Taps on this view, the button, the map or its marker all raise SetPositionClicked.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using System;

    public class MidaToFieldPositionView : LinearLayout, IValidationField, IOnMapReadyCallback
    {
        public event EventHandler SetPositionClicked;

        public MidaToTextView LabelTextView { get; private set; }

        /// <summary>
        /// Null until OnMapReady runs; while it is null, SetCoordinates starts map loading instead
        /// of drawing.
        /// </summary>
        private GoogleMap currentMap;

        MapView mapView;
        MidaToStackRowView stackRowView;
        FrameLayout positionButtonFrameLayout;
        MidaToButton positionButton;
        MidaToTextView valueTextView;

        public string LabelText
        {
            get
            {
                return this.LabelTextView.Text;
            }
            set
            {
                this.LabelTextView.Text = value;
            }
        }

        bool canEdit;
        public bool CanEdit
        {
            get
            {
                return this.canEdit;
            }
            set
            {
                this.canEdit = value;

                // Only the button frame is toggled here; the map and the value text are left to
                // SetCoordinates and Erase.
                if (this.canEdit == true)
                {
                    this.positionButtonFrameLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.positionButtonFrameLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Changed only by SetCoordinates and kept across Erase, so they hold the last position
        /// given; both are 0 before any call.
        /// </summary>
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public MidaToFieldPositionView(Context context) : base(context)
        {
            this.Initialize();
        }

        public MidaToFieldPositionView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public MidaToFieldPositionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        public MidaToFieldPositionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize();
            this.ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            this.Orientation = global::Android.Widget.Orientation.Vertical;

            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.MidaToFieldPositionView, this);
            
            this.LabelTextView = this.FindViewById<MidaToTextView>(Resource.Id.LabelTextView);

            this.valueTextView = this.FindViewById<MidaToTextView>(Resource.Id.ValueTextView);

            this.stackRowView = this.FindViewById<MidaToStackRowView>(Resource.Id.StackRowView);

            this.positionButtonFrameLayout = this.FindViewById<FrameLayout>(Resource.Id.PositionButtonFrameLayout);
            this.positionButton = this.FindViewById<MidaToButton>(Resource.Id.PositionButton);

            this.mapView = this.FindViewById<MapView>(Resource.Id.MapView);

            this.positionButton.Click += PositionButton_Click;
            this.Click += MidaToFieldPositionView_Click;
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
            {
                var labelKey = a.GetString(Resource.Styleable.MidaToStackFieldAttributes_labelKey);

                if (!string.IsNullOrEmpty(labelKey))
                {
                    this.LabelText = LocalizationManager.Translate(labelKey);
                }

                a.Recycle();
            }
        }

        public void SetCoordinates(double latitude, double longitude)
        { 
            this.Latitude = latitude;
            this.Longitude = longitude;

            // Showing the map hides the pick button even when CanEdit is true; Erase brings it
            // back.
            this.positionButtonFrameLayout.Visibility = ViewStates.Gone;
            this.mapView.Visibility = ViewStates.Visible;


            if (this.currentMap == null)
            {
                try
                {
                    // GetMapAsync delivers the map later through OnMapReady, which draws the
                    // stored coordinates. A MapView renders only after its OnCreate and OnResume
                    // lifecycle calls, so they are made here on first use.
                    this.mapView.GetMapAsync(this);
                    ///Initialize the parameters on the map!
                    this.mapView.OnCreate(null);
                    this.mapView.OnResume();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Once the map exists, new coordinates are drawn at once without loading it again.
                SetLocation(this.currentMap);
            }
        }

        public void Erase()
        {
            // Latitude, Longitude and the loaded map are kept, so a later SetCoordinates redraws
            // without another load.
            this.mapView.Visibility = ViewStates.Gone;
            if (this.CanEdit == true)
            {
                this.valueTextView.Visibility = ViewStates.Gone;
                this.positionButtonFrameLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                this.positionButtonFrameLayout.Visibility = ViewStates.Gone;
                this.valueTextView.Visibility = ViewStates.Visible;
            }
        }

        #region Override

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Touches are intercepted while disabled or while the map is visible, so the map never
            // receives them and a tap reaches this view's own Click handler, which raises
            // SetPositionClicked.
            return !this.Enabled
                   || (this.mapView.Visibility == ViewStates.Visible
                   || base.OnInterceptTouchEvent(ev));
        }

        protected void OnSetPositionClicked()
        {
            var handler = SetPositionClicked;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void MidaToFieldPositionView_Click(object sender, EventArgs e)
        {
            this.OnSetPositionClicked();
        }

        protected void PositionButton_Click(object sender, EventArgs e)
        {
            this.OnSetPositionClicked();
        }

        #endregion Override

        #region Validation

        public void Alarm(bool show = true)
        {
            stackRowView.Alarm(show);
        }

        #endregion Validation

        #region IOnMapReadyCallback

        /// <summary>
        /// Turning off the compass, toolbar, buttons and every gesture makes the map a fixed
        /// preview, so taps on it serve only to raise SetPositionClicked.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            currentMap = googleMap;

            googleMap.MapClick += GoogleMap_MapClick;
            googleMap.MarkerClick += GoogleMap_MarkerClick;

            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.IndoorLevelPickerEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;
            googleMap.UiSettings.MyLocationButtonEnabled = false;
            googleMap.UiSettings.SetAllGesturesEnabled(false);
            googleMap.SetIndoorEnabled(false);

            googleMap.MapType = GoogleMap.MapTypeNormal;

            this.SetLocation(googleMap);
        }

        /// <summary>
        /// Each call clears the earlier marker and adds one at the stored position, then centres the
        /// camera at zoom 13.
        /// </summary>
        public void SetLocation(GoogleMap googleMap)
        {
            // Clear removes every marker on the map, so one marker remains after each call; hue 0
            // gives the red default marker.
            googleMap.Clear();
            var latLng = new LatLng(this.Latitude, this.Longitude);
            ///Determine the options of the marker that identifies your location on the map
            var markerOptions = new MarkerOptions().SetPosition(latLng);
            // Set the marker on the map
            googleMap.AddMarker(markerOptions).SetIcon(BitmapDescriptorFactory.DefaultMarker(0.0f));

            var cameraUpdate = CameraUpdateFactory.NewLatLngZoom(latLng, 13);
            // MoveCamera jumps to the position without animation.
            googleMap.MoveCamera(cameraUpdate);
        }

        protected void GoogleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            this.OnSetPositionClicked();
        }

        /// <summary>
        /// Marker taps are treated the same as map taps.
        /// </summary>
        private void GoogleMap_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            this.OnSetPositionClicked();
        }

        #endregion
    }
}
