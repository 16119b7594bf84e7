/*
 * Provides a closing guide step with only an OK button: tapping it shows a loading message and
 * asks the shared view model to finish the guide; on a non-OK HTTP status it shows the returned
 * title and error instead of leaving.
 */
using System;
using Android;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using Plugin.Connectivity;
using XamSvg;
using MidaTo.Shared.Helpers;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class UserGuideStepWorkhoursSuggestionFinished : Fragment
    {
        public MidaToButton okButton;

        public MidaTo.Shared.ViewModels.UserGuideViewModel ViewModel
        {
            get
            {
                return MidaTo.Shared.ViewModels.UserGuideViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_user_guide_workhours_suggestion_finished, null);

            okButton = view.FindViewById<MidaToButton>(Resource.Id.okButton);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed on resume and unsubscribed on pause so each click runs the handler once.
            okButton.Click += OkButton_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            okButton.Click -= OkButton_Click;
        }

        protected async void OkButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            // The handler is async void because it is an event handler; the progress message stays
            // up until one of the End calls below.
            var result = await ViewModel.FinishGuideAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                return;
            }

            ProgressManager.End();

            // On success MainPage is started with ClearTop and this activity is finished, so the
            // guide is closed.
            var intent = new global::Android.Content.Intent(Activity, typeof(MainPage));
            intent.AddFlags(global::Android.Content.ActivityFlags.ClearTop);
            Activity.StartActivity(intent);
            Activity.Finish();
        }
    }
}
