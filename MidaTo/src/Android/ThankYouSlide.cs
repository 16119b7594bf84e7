/*
 * Ends the guide: the slide shows translated closing text and an OK button whose handler asks the
 * shared view model to finish the guide, then either reports the failure or opens MainPage and
 * closes the guide activity.
 */
using System;
using Android;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class ThankYouSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_7_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_7, null);

            InjectViews(view);

            _titleTextView.Text = LocalizationManager.Translate("GuideLastTitle");
            _message1TextView.Text = LocalizationManager.Translate("GuideLastMessage1");
            _okButton.Text = LocalizationManager.Translate("GuideLastButton");

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Attached on resume and removed on pause so repeated resumes never stack duplicate
            // handlers on the button.
            _okButton.Click += OkButton_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            _okButton.Click -= OkButton_Click;
        }

        protected async void OkButton_Click(object sender, EventArgs e)
        {
            // The progress display stays up across the await; each exit path below calls End
            // before showing an alert or leaving.
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await ViewModel.FinishGuideAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                return;
            }

            ProgressManager.End();

            var intent = new global::Android.Content.Intent(Activity, typeof(MainPage));
            // ClearTop together with Finish leaves MainPage showing without the guide activity
            // behind it.
            intent.AddFlags(global::Android.Content.ActivityFlags.ClearTop);
            Activity.StartActivity(intent);
            Activity.Finish();
        }
    }
}
