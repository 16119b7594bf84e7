/*
 * Shows the road reference for the device's position on a two-sided card. The front holds the
 * street, municipality and county, and the quantified names; the back holds the coordinates, UTM
 * zone, easting, northing and accuracy. A refresh checks location permission and whether location
 * is on, gets a point, asks RoadRefService for a road reference and repaints through Initialize.
 * When location is off, Initialize shows a placeholder and turns the card to its front. The
 * actions copy the reference text, open an SMS composer with it, or prepare projects and a photo
 * bucket before opening photo submission.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android;
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.Net;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Mobile.Projects;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.Extras
{
	public class RoadReferencePage : BasePage
	{
		/// <summary>
		/// The SMS action is offered only when the device reports the telephony feature.
		/// </summary>
		bool isAllowSendSms { get { return Context.PackageManager.HasSystemFeature(PackageManager.FeatureTelephony); } }

		RelativeLayout noGPSPlaceHolder;

		/// <summary>
		/// This is true while the back face is showing. FlipCard reads it to choose the animator
		/// pair and then toggles it.
		/// </summary>
		bool isBackVisible = false;

		FrameLayout cardHost, refreshButton;

		AnimatorSet left_in, left_out, right_in, right_out;

		FrameLayout cardBack, cardFront, infoButton, closeInfoButton;

		MidaToTextView front_text1, front_text2, front_text3, front_text4, back_utmZoneTextView, back_coordsTextView, back_eastingTextView, back_northingTextView, back_accuracuTextView;

		LinearLayout submitPhotoWithRoadRef, sendSmsWithRoadRef, copyRoadRef;

		/// <summary>
		/// Records that a permission request came from the refresh button, so that
		/// OnRequestPermissionsResult knows to refresh. It is reset to None afterwards.
		/// </summary>
		PendingAction pendingAction = PendingAction.None;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.mobile_extras_RoadReferencePage, null);

			noGPSPlaceHolder = view.FindViewById<RelativeLayout>(Resource.Id.noGPSPlaceHolder);

			cardHost = view.FindViewById<FrameLayout>(Resource.Id.cardHost);

			cardBack = view.FindViewById<FrameLayout>(Resource.Id.cardBack);
			cardFront = view.FindViewById<FrameLayout>(Resource.Id.cardFront);
			refreshButton = view.FindViewById<FrameLayout>(Resource.Id.refreshButton);

			// The four animators are loaded once here and retargeted on every flip.
			left_in = (AnimatorSet)AnimatorInflater.LoadAnimator(Context, Resource.Animation.flip_card_left_in);
			left_out = (AnimatorSet)AnimatorInflater.LoadAnimator(Context, Resource.Animation.flip_card_left_out);
			right_in = (AnimatorSet)AnimatorInflater.LoadAnimator(Context, Resource.Animation.flip_card_right_in);
			right_out = (AnimatorSet)AnimatorInflater.LoadAnimator(Context, Resource.Animation.flip_card_right_out);

			front_text1 = view.FindViewById<MidaToTextView>(Resource.Id.front_text1);
			front_text2 = view.FindViewById<MidaToTextView>(Resource.Id.front_text2);
			front_text3 = view.FindViewById<MidaToTextView>(Resource.Id.front_text3);
			front_text4 = view.FindViewById<MidaToTextView>(Resource.Id.front_text4);

			infoButton = view.FindViewById<FrameLayout>(Resource.Id.infoButton);
			closeInfoButton = view.FindViewById<FrameLayout>(Resource.Id.closeInfoButton);

			back_coordsTextView = view.FindViewById<MidaToTextView>(Resource.Id.back_coordsTextView);
			back_utmZoneTextView = view.FindViewById<MidaToTextView>(Resource.Id.back_utmZoneTextView);
			back_eastingTextView = view.FindViewById<MidaToTextView>(Resource.Id.back_eastingTextView);
			back_northingTextView = view.FindViewById<MidaToTextView>(Resource.Id.back_northingTextView);
			back_accuracuTextView = view.FindViewById<MidaToTextView>(Resource.Id.back_accuracuTextView);
			submitPhotoWithRoadRef = view.FindViewById<LinearLayout>(Resource.Id.submitPhotoWithRoadRef);
			sendSmsWithRoadRef = view.FindViewById<LinearLayout>(Resource.Id.sendSmsWithRoadRef);
			copyRoadRef = view.FindViewById<LinearLayout>(Resource.Id.copyRoadRef);

			// Camera distance is scaled by screen density, so both faces share the same
			// perspective. For example, density 2.0 gives 24000.
			var distance = 12000;
			var scale = Resources.DisplayMetrics.Density * distance;
			cardFront.SetCameraDistance(scale);
			cardBack.SetCameraDistance(scale);

			Initialize();

			// Starts the first check and refresh without waiting, so the view is returned at once.
			// Initialize above has already filled the card from the last stored road reference.
			CheckLocationServiceAndRefresh().ConfigureAwait(false);

			return view;
		}

		void Initialize()
		{
			// The stored reference is read before the location check but used only when location
			// is enabled.
			var roadRef = ViewModelBase.RoadRefService.RoadReference;

			if (!LocationManager.Instance.IsEnabled)
			{
				// Turns the card back to its front so the placeholder is not shown over the back
				// face.
				if (isBackVisible) FlipCard();

				noGPSPlaceHolder.Visibility = ViewStates.Visible;
				return;
			}

			noGPSPlaceHolder.Visibility = ViewStates.Gone;

			sendSmsWithRoadRef.Visibility = isAllowSendSms ? ViewStates.Visible : ViewStates.Gone;
			var formsModule = Settings.Instance.UserObject.Company.Options.Forms;

			// Photo submission is offered only when the company options contain a non-null Forms
			// module.
			submitPhotoWithRoadRef.Visibility = formsModule != null ? ViewStates.Visible : ViewStates.Gone;

			// Null values become empty strings. Both parts set gives "A, B", only one set gives
			// that one alone, and both empty leave municipalityText empty.
			var municipality = string.IsNullOrEmpty(roadRef.Municipality) ? string.Empty : roadRef.Municipality;
			var county = string.IsNullOrEmpty(roadRef.County) ? string.Empty : roadRef.County;
			var municipalityText = string.Empty;
			if (!string.IsNullOrEmpty(municipality) && !string.IsNullOrEmpty(county))
			{
				municipalityText = string.Format("{0}, {1}", municipality, county);
			}
			else if (string.IsNullOrEmpty(municipality) && !string.IsNullOrEmpty(county))
			{
				municipalityText = county;
			}
			else if (!string.IsNullOrEmpty(municipality) && string.IsNullOrEmpty(county))
			{
				municipalityText = municipality;
			}

			front_text1.Text = roadRef.StreetName;
			front_text2.Text = municipalityText;
			front_text3.Text = roadRef.QuantifiedName1;
			front_text4.Text = roadRef.QuantifiedName2;

			// The en-US culture forces a dot as the decimal separator, so the comma between
			// latitude and longitude stays unambiguous. For example, the output is 59.9,10.7
			// rather than 59,9,10,7.
			back_coordsTextView.Text = string.Format(new CultureInfo("en-US"), "{0},{1}", roadRef.Latitude, roadRef.Longitude);
			back_utmZoneTextView.Text = roadRef.UTM;
			back_eastingTextView.Text = roadRef.EastingDsiplay;
			back_northingTextView.Text = roadRef.NorthingDisplay;
			// An accuracy of 5 is shown as "(+-5m)".
			back_accuracuTextView.Text = string.Format("(+-{0}m)", roadRef.Accuracy);
		}

		/// <summary>
		/// Front to back hides the front with right_out and shows the back with left_in; back to
		/// front uses left_out and right_in. The flag changes when the animation starts, not when
		/// it ends, so a second tap during a flip starts the reverse pair.
		/// </summary>
		public void FlipCard(View view = null)
		{
			if (!isBackVisible)
			{
				right_out.SetTarget(cardFront);
				left_in.SetTarget(cardBack);
				right_out.Start();
				left_in.Start();
				isBackVisible = true;
			}
			else
			{
				left_out.SetTarget(cardBack);
				right_in.SetTarget(cardFront);
				left_out.Start();
				right_in.Start();
				isBackVisible = false;
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			// While this page is visible the soft keyboard does not resize the layout. OnPause
			// restores AdjustResize when the page goes away.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
		}

		public override void OnPause()
		{
			base.OnPause();
			Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
		}

		/// <summary>
		/// Only pendingAction is checked, so the refresh runs whatever grantResults hold. The base
		/// handler is called after the awaited refresh finishes.
		/// </summary>
		public async override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			if (pendingAction == PendingAction.RoadReference)
			{
				await CheckLocationServiceAndRefresh();
				pendingAction = PendingAction.None;
			}
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected override void AssignEvents()
		{
			infoButton.Click += InfoButton_Click;
			closeInfoButton.Click += InfoButton_Click;
			refreshButton.Click += RefreshButton_Click;
			submitPhotoWithRoadRef.Click += SubmitPhotoWithRoadRef_Click;
			copyRoadRef.Click += CopyRoadRef_Click;
			sendSmsWithRoadRef.Click += SendSmsWithRoadRef_Click;
		}

		protected override void UnassignEvents()
		{
			infoButton.Click -= InfoButton_Click;
			closeInfoButton.Click -= InfoButton_Click;
			refreshButton.Click -= RefreshButton_Click;
			submitPhotoWithRoadRef.Click -= SubmitPhotoWithRoadRef_Click;
			copyRoadRef.Click -= CopyRoadRef_Click;
			sendSmsWithRoadRef.Click -= SendSmsWithRoadRef_Click;
		}

		async void RefreshButton_Click(object sender, EventArgs e)
		{
			// On Marshmallow or later without location permission, the method asks for fine
			// location with request code 1 and defers the refresh to the permission callback.
			// Otherwise it refreshes at once.
			if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
			{
				PermissionManager.Instance.RequestPermissions(Activity, new string[] { Manifest.Permission.AccessFineLocation }, 1);
				pendingAction = PendingAction.RoadReference;
				return;
			}

			await CheckLocationServiceAndRefresh();
		}

		async Task CheckLocationServiceAndRefresh()
		{
			if (!LocationManager.Instance.IsEnabled)
			{
				// When location is off, a dialog asks the user to turn it on, and the page
				// refreshes only if turnedOn is true.
				Action<bool> locationResultSuccess = async (bool turnedOn) =>
				{
					if (turnedOn) await RefreshPageAsync();
				};

				await LocationManager.Instance.RequestLocationDialog(701, locationResultSuccess);
				return;
			}

			await RefreshPageAsync();
		}

		async Task RefreshPageAsync()
		{
			Shared.Models.LocationPoint point = null;

			ProgressManager.Message(LocalizationManager.Translate("Loading"));

			// Any failure while getting a point is swallowed and leaves point null. In that case
			// the stored reference is not updated, but Initialize still repaints and the progress
			// indicator ends.
			try
			{
				point = await LocationManager.Instance.GetPointAsync();
			}
			catch (Exception)
			{
			}

			if (point != null)
				await ViewModelBase.RoadRefService.GetRoadReferenceAsync(point);

			Initialize();

			ProgressManager.End();
		}

		void InfoButton_Click(object sender, EventArgs e)
		{
			FlipCard();
		}

		void CopyRoadRef_Click(object sender, EventArgs e)
		{
			// Copy, SMS and photo actions all do nothing while location is off, matching the
			// placeholder that Initialize shows then.
			if (!LocationManager.Instance.IsEnabled) return;

			var clipboardManager = (ClipboardManager)Context.GetSystemService(Context.ClipboardService);
			var clipData = ClipData.NewPlainText("RoadRef", ViewModelBase.RoadRefService.RoadReference.ToString());

			clipboardManager.PrimaryClip = clipData;

			global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, LocalizationManager.Translate("RoadRefCopiedToClipboard"), global::Android.Widget.ToastLength.Short).Show();
		}

		void SendSmsWithRoadRef_Click(object sender, EventArgs e)
		{
			if (!LocationManager.Instance.IsEnabled) return;

			// If starting the SMS activity throws, the user sees a generic error toast instead.
			try
			{
				var intent = new Intent(Intent.ActionView);
				intent.SetData(global::Android.Net.Uri.Parse("sms:"));
				intent.PutExtra("sms_body", ViewModelBase.RoadRefService.RoadReference.ToString());
				StartActivity(intent);
			}
			catch (Exception)
			{
				var message = ViewModelBase.StringService.UnexpectedError;
				global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, message, global::Android.Widget.ToastLength.Short).Show();
			}
		}

		async void SubmitPhotoWithRoadRef_Click(object sender, EventArgs e)
		{
			if (!LocationManager.Instance.IsEnabled) return;

			var viewModel = ProjectsViewModel.Instance;

			ProgressManager.Message(LocalizationManager.Translate("Loading"));

			// Projects are initialized before a photo bucket is created. A failure at either step
			// ends progress, shows the result and stops before any navigation.
			var baseResult = await viewModel.GetInitializeAsync();
			if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.ShowFromNavigation(baseResult);
				return;
			}

			baseResult = await viewModel.CreatePhotoBucketAsync();
			if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.ShowFromNavigation(baseResult);
				return;
			}

			// The static flag is set before forwarding so that it is in place when the photo page
			// starts.
			ProjectSubmitPhotosPage.InitialStart = true;
			NavigationManager.Forward(typeof(ProjectSubmitPhotosPage));
		}
	}
}
