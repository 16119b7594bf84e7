/*
 * Lets the user set the end of the suggested working day: the shown end time opens a time picker,
 * the picked hour and minute are stored as TimeTo on the shared view model and redisplayed, and
 * the next arrow moves the guide forward.
 */
using System;
using Android;
using global::Android.App;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using Plugin.Connectivity;
using XamSvg;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android
{
    public class UserGuideStepWorkhoursSuggestionEnd : AndroidX.Fragment.App.Fragment, TimePickerDialog.IOnTimeSetListener
    {
        private MidaToTextView toTextView;
        private MidaToTimePickerDialog timePicker;
        private SvgImageView nextImageView;

        public MidaTo.Shared.ViewModels.UserGuideViewModel ViewModel
        {
            get
            {
                return MidaTo.Shared.ViewModels.UserGuideViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_user_guide_workhours_suggestion_end, null);

            toTextView = view.FindViewById<MidaToTextView>(Resource.Id.suggestionEndTextView);
            // The fragment itself is the listener, so the picker's result arrives in OnTimeSet.
            timePicker = new MidaToTimePickerDialog(this.Activity, TimePickerDialog.ThemeHoloLight, this, 0, 0, true);

            toTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.TimeTo);

            nextImageView = view.FindViewById<SvgImageView>(Resource.Id.next);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // FromTextView_Click is wired to toTextView here; it is attached on resume and removed
            // on pause to avoid duplicate subscriptions.
            toTextView.Click += FromTextView_Click;
            nextImageView.Click += NextImageView_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            toTextView.Click -= FromTextView_Click;
            nextImageView.Click -= NextImageView_Click;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Example: choosing 17:45 stores 17 h 45 min with zero seconds.
            var ts = new TimeSpan(hourOfDay, minute, 0);
            ViewModel.TimeTo = ts;
            toTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.TimeTo);
        }

        protected void FromTextView_Click(object sender, EventArgs e)
        {
            TimeSpan ts = ViewModel.TimeTo;
            // When the shown text parses as a TimeSpan, the picker opens at that hour and minute.
            TimeSpan.TryParse(toTextView.Text, out ts);
            timePicker.UpdateTime(ts.Hours, ts.Minutes);
            timePicker.SetTitle(String.Empty);
            timePicker.Show();
        }

        protected void NextImageView_Click(object sender, EventArgs e)
        {
            // Relies on the static UserGuidePage.Current set by the hosting activity.
            UserGuidePage.Current.NextStep();
        }
    }
}
