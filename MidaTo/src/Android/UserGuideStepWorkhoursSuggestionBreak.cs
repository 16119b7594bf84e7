/*
 * Lets the user pick a break length from the view model's Breaks list and a break start time
 * through a time picker, writing both straight into the shared UserGuideViewModel. The break start
 * section is shown only while the chosen length is above zero minutes. The fragment acts as the
 * picker's time-set listener, and its next arrow advances the hosting UserGuidePage.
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
using global::Android.Content;
using global::Android.App;

namespace MidaTo.Android
{
    public class UserGuideStepWorkhoursSuggestionBreak : AndroidX.Fragment.App.Fragment, TimePickerDialog.IOnTimeSetListener
    {
        private MidaToTextView breakStartTextView;
        private MidaToTextView breakLengthTextView;
        /// <summary>
        /// Created once per view with the fragment itself as listener, so OnTimeSet receives the
        /// picked time.
        /// </summary>
        private MidaToTimePickerDialog timePicker;
        private LinearLayout breakStartSection;
        /// <summary>
        /// Built on the first click and reused afterwards, so the adapter and item handler are set
        /// up only once.
        /// </summary>
        private AlertDialog breakLengthDialog;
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
            var view = inflater.Inflate(Resource.Layout.fragment_user_guide_workhours_suggestion_break, null);

            breakLengthTextView = view.FindViewById<MidaToTextView>(Resource.Id.suggestionBreakLengthTextView);
            breakStartTextView = view.FindViewById<MidaToTextView>(Resource.Id.suggestionBreakStartTextView);
            breakStartSection = view.FindViewById<LinearLayout>(Resource.Id.suggestionBreakSectionLinearLayout);

            timePicker = new MidaToTimePickerDialog(this.Activity, TimePickerDialog.ThemeHoloLight, this, 0, 0, true);

            breakLengthTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.BreakLength);
            // Example: a 30-minute length shows the start row; a zero length hides it, and Gone
            // also removes it from the layout.
            if (ViewModel.BreakLength.TotalMinutes > 0)
            {
                breakStartSection.Visibility = ViewStates.Visible;
            }
            else
            {
                breakStartSection.Visibility = ViewStates.Gone;
            }


            breakStartTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.BreakFrom);

            nextImageView = view.FindViewById<SvgImageView>(Resource.Id.next);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on resume and detached on pause, so one click never runs a
            // handler twice after repeated resumes.
            breakStartTextView.Click += BreakStartTextView_Click;
            breakLengthTextView.Click += BreakLengthTextView_Click;
            nextImageView.Click += NextImageView_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            breakStartTextView.Click -= BreakStartTextView_Click;
            breakLengthTextView.Click -= BreakLengthTextView_Click;
            nextImageView.Click -= NextImageView_Click;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Seconds are always zero; picking 12:30 stores a TimeSpan of 12 hours 30 minutes as
            // BreakFrom and redisplays it.
            var ts = new TimeSpan(hourOfDay, minute, 0);
            ViewModel.BreakFrom = ts;
            breakStartTextView.Text = TimeHelper.DisplayTimeFormat(ViewModel.BreakFrom);
        }

        protected void BreakStartTextView_Click(object sender, EventArgs e)
        {
            TimeSpan ts = ViewModel.BreakLength;
            // When the displayed start text parses as a TimeSpan, the picker opens at the time
            // currently shown.
            TimeSpan.TryParse(breakStartTextView.Text, out ts);
            timePicker.UpdateTime(ts.Hours, ts.Minutes);
            // The same dialog instance is reused; UpdateTime resets its time before each Show.
            timePicker.SetTitle(String.Empty);
            timePicker.Show();
        }

        protected void BreakLengthTextView_Click(object sender, EventArgs e)
        {
            if (breakLengthDialog == null)
            {
                var builder = new AlertDialog.Builder(this.Activity, TimePickerDialog.ThemeHoloLight);
                builder.SetAdapter(new BreakLengthAdapter(base.Activity, ViewModel.Breaks), (obj, arg) =>
                {
                    // arg.Which is the tapped row position, used as an index into the same Breaks
                    // list the adapter was built from.
                    var wb = ViewModel.Breaks[arg.Which];
                    ViewModel.BreakLength = wb.Value;
                    breakLengthTextView.Text = TimeHelper.DisplayTimeRegistrationFormat(wb.Value);
                    // Same visibility rule as in OnCreateView, applied again because the length
                    // just changed.
                    if (ViewModel.BreakLength.TotalMinutes > 0)
                    {
                        breakStartSection.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        breakStartSection.Visibility = ViewStates.Gone;
                    }
                });
                builder.SetNegativeButton(LocalizationManager.Translate("Cancel"), delegate { });
                breakLengthDialog = builder.Show();
                // Width wraps the content while height is fixed at 288 dp, converted to pixels for
                // the current screen density.
                breakLengthDialog.Window.SetLayout(global::Android.Widget.RelativeLayout.LayoutParams.WrapContent, ValueConverterManager.DpToPx(288));
            }
            else
            {
                // On later clicks the stored dialog is shown again unless it is already visible.
                if (!breakLengthDialog.IsShowing)
                {
                    breakLengthDialog.Show();
                }
            }
        }

        protected void NextImageView_Click(object sender, EventArgs e)
        {
            // Advances through UserGuidePage.Current, which must still be set while this fragment
            // is on screen.
            UserGuidePage.Current.NextStep();
        }
    }
}
