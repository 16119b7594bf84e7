/*
 * Lets the user set the start of the suggested working day: its time text opens a time picker,
 * OnTimeSet stores the picked time as TimeFrom in the shared view model and refreshes the text,
 * and the next arrow tells UserGuidePage to show the following slide.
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
    public class UserGuideStepWorkhoursSuggestionStart : AndroidX.Fragment.App.Fragment, TimePickerDialog.IOnTimeSetListener
    {
        private MidaToTextView fromTextView;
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
            var view = inflater.Inflate(Resource.Layout.fragment_user_guide_workhours_suggestion_start, null);

            this.fromTextView = view.FindViewById<MidaToTextView>(Resource.Id.suggestionFromTextView);
            // The hour and minute given here are overwritten through UpdateTime before every
            // showing.
            timePicker = new MidaToTimePickerDialog(this.Activity, TimePickerDialog.ThemeHoloLight, this, 0, 0, true);

            // The text starts from TimeFrom, which the shared view model holds across slides.
            fromTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.TimeFrom);

            nextImageView = view.FindViewById<SvgImageView>(Resource.Id.next);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Attached in OnResume and detached in OnPause, keeping one subscription per resumed
            // period.
            fromTextView.Click += FromTextView_Click;
            nextImageView.Click += NextImageView_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            fromTextView.Click -= FromTextView_Click;
            nextImageView.Click -= NextImageView_Click;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Example: picking 8:15 stores 8 h 15 min with zero seconds in TimeFrom.
            var ts = new TimeSpan(hourOfDay, minute, 0);
            ViewModel.TimeFrom = ts;
            fromTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.TimeFrom);
        }

        protected void FromTextView_Click(object sender, EventArgs e)
        {
            TimeSpan ts = ViewModel.TimeFrom;
            // If the displayed text parses as a TimeSpan such as 08:15, the picker opens on that
            // hour and minute.
            TimeSpan.TryParse(fromTextView.Text, out ts);
            timePicker.UpdateTime(ts.Hours, ts.Minutes);
            timePicker.SetTitle(String.Empty);
            timePicker.Show();
        }

        protected void NextImageView_Click(object sender, EventArgs e)
        {
            UserGuidePage.Current.NextStep();
        }
    }
}
