/*
 * Dialog that shows the details of one PhotoBucket: project, optional sub-project, date,
 * submitter, comment, road reference and a non-interactive map of where the photo was taken. The
 * map is started only when a coordinate exists and both latitude and longitude are nonzero;
 * otherwise it is hidden. The mapStarted flag tracks the MapView lifecycle: the constructor or
 * OnStart starts the map, and OnStop pauses and destroys it and clears the marker, so showing the
 * dialog again rebuilds both. Dismiss is routed through OnClose.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Helpers;
using MidaTo.Shared;

namespace MidaTo.Android.Pages.Popups
{
	public class SubmittedPhotoDetailsView : Dialog, IOnMapReadyCallback
	{
		private MidaToTextView titleTextView;
		/// <summary>
		/// Proxies the header text view, so it can be used only after the constructor has looked
		/// that view up.
		/// </summary>
		public string Title
		{
			get => titleTextView.Text;
			set => titleTextView.Text = value;
		}
		protected LayoutInflater inflater;
		protected Context context;

		private readonly PhotoBucket _submittedPhoto;
		protected LinearLayout content;
		protected LinearLayout header;

		private InfoRowViewSD FieldProject;
		private InfoRowViewSD FieldSubproject;
		private InfoRowViewSD FieldDate;
		private InfoRowViewSD FieldBy;
		private InfoRowViewSD FieldComment;
		private InfoRowViewSD FieldRoadReference;
		private MapView mapView;
		private GoogleMap googleMap;

		private Marker currentMarker;
		private Activity activity;
		private bool mapStarted;
		

		public SubmittedPhotoDetailsView(Activity context, PhotoBucket submittedPhoto) : base(context, Resource.Style.MyDialog)
		{
			activity = context;
			this.context = context;
			_submittedPhoto = submittedPhoto;
			inflater = LayoutInflater.FromContext(context);
			var view = inflater.Inflate(Resource.Layout.SubmittedPhotoDetailsView, null);
			SetContentView(view);
			content = view.FindViewById<LinearLayout>(Resource.Id.content);
			header = view.FindViewById<LinearLayout>(Resource.Id.header);
			titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
			
			// The close button dismisses the dialog through the overridable OnClose.
			view.FindViewById<FrameLayout>(Resource.Id.closeButton).Click += OnClose;

			FieldProject = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldProject);
			FieldSubproject = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldSubproject);
			FieldDate = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldDate);
			FieldBy = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldBy);
			FieldComment = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldComment);
			FieldRoadReference = view.FindViewById<InfoRowViewSD>(Resource.Id.FieldRoadReference);
			mapView = view.FindViewById<MapView>(Resource.Id.map);

			// A latitude or longitude of exactly zero counts as having no location, and the map is
			// hidden.
			if (submittedPhoto.GeoCoordinate != null && submittedPhoto.GeoCoordinate.Lat != 0 && submittedPhoto.GeoCoordinate.Lon != 0)
			{
				mapView.OnCreate(OnSaveInstanceState());
				mapView.OnResume();
				mapView.GetMapAsync(this);
				mapStarted = true;
			}
			else
			{
				mapView.Visibility = ViewStates.Gone;
			}

			// Hides rows that would be empty; Initialize hides the sub-project row again unless
			// the SubProject rule is also on.
			this.FieldRoadReference.GoneIfTrue(string.IsNullOrEmpty(submittedPhoto.RoadReference));
			this.FieldSubproject.GoneIfTrue(submittedPhoto.SubProject == null);
			this.FieldComment.GoneIfTrue(string.IsNullOrEmpty(submittedPhoto.Comment));

			Initialize();
		}

		protected void Initialize()
		{
			Title = LocalizationManager.Translate("PhotoDetails");
			// Project and ByUser are read without null checks, so the PhotoBucket must carry both.
			FieldProject.Value = _submittedPhoto.Project.Name;
			FieldProject.LabelText = LocalizationManager.Translate("Project");
			if (RegistrationRules.Instance.SubProject && _submittedPhoto.SubProject != null)
			{
				FieldSubproject.LabelText = LocalizationManager.Translate("SubProject");
				FieldSubproject.Value = _submittedPhoto.SubProject.Name;
				FieldSubproject.Visibility = ViewStates.Visible;
			}
			else
			{
				FieldSubproject.Visibility = ViewStates.Gone;
			}

			FieldDate.LabelText = LocalizationManager.Translate("DateSubmitted");
			FieldDate.Value = TimeHelper.DisplayDateFormatWithTimeWithSeconds(_submittedPhoto.Date);

			FieldBy.LabelText = LocalizationManager.Translate("SubmittedBy");
			FieldBy.Value = _submittedPhoto.ByUser.Name;

			FieldComment.LabelText = LocalizationManager.Translate("Comment");
			FieldComment.Value = _submittedPhoto.Comment;

			FieldRoadReference.LabelText = LocalizationManager.Translate("RoadReference");
			FieldRoadReference.Value = _submittedPhoto.RoadReference;
		}

		public void OnMapReady(GoogleMap googleMap)
		{
			this.googleMap = googleMap;
			// The map is for display only: gestures, compass, toolbar and location controls are
			// all turned off.
			googleMap.UiSettings.SetAllGesturesEnabled(false);
			googleMap.UiSettings.CompassEnabled = false;
			googleMap.UiSettings.IndoorLevelPickerEnabled = false;
			googleMap.UiSettings.MapToolbarEnabled = false;
			googleMap.UiSettings.MyLocationButtonEnabled = false;
			googleMap.MyLocationEnabled = false;
			googleMap.SetIndoorEnabled(false);
			googleMap.MapType = GoogleMap.MapTypeNormal;
			if (_submittedPhoto.GeoCoordinate != null
				&& _submittedPhoto.GeoCoordinate.Lat != 0
				&& _submittedPhoto.GeoCoordinate.Lon != 0)
			{
				LatLng usersPosition = new LatLng(_submittedPhoto.GeoCoordinate.Lat, _submittedPhoto.GeoCoordinate.Lon);
				// The marker is added once per map start; OnStop clears the reference so the next
				// OnMapReady adds it again.
				if (currentMarker == null)
				{

					MarkerOptions markerOptions = new MarkerOptions()
						.SetPosition(usersPosition);
					markerOptions.SetIcon(BitmapDescriptorFactory
						.DefaultMarker(BitmapDescriptorFactory.HueRed));

					currentMarker = googleMap.AddMarker(markerOptions);
				}

				// The camera moves to the photo's position without animation.
				CameraUpdate update = CameraUpdateFactory.NewLatLngZoom(usersPosition, 13);
				googleMap.MoveCamera(update);
			}
		}

		protected virtual void OnClose(object sender, EventArgs e)
		{
			base.Dismiss();
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Restarts the map when the dialog is shown again after OnStop, but only if the map
			// was not hidden for lack of a coordinate.
			if (!mapStarted && mapView.Visibility != ViewStates.Gone)
			{
				mapView.OnCreate(null);
				mapView.OnResume();
				mapView.GetMapAsync(this);
				mapStarted = true;
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			if (mapStarted)
			{
				// Pauses and then destroys the map, matching the create-and-resume done at start.
				mapView.OnPause();
				mapView.OnDestroy();
				mapStarted = false;
				currentMarker = null;
			}
		}

		/// <summary>
		/// Routes programmatic dismissal through OnClose so subclasses that override it see every
		/// close; OnClose calls base.Dismiss, which avoids a loop back into this override.
		/// </summary>
		public override void Dismiss()
		{
			OnClose(null, EventArgs.Empty);
		}
	}
}
