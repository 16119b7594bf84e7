/*
 * Builds the first guide slide from the tablet or phone layout and picks its text set by whether
 * the user has seen the guide before.
 */
using Android;
using global::Android.App;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Android
{
    public class WellcomeSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_1_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_1, null);

            InjectViews(view);

            // A first visit (BeenHereBefore false) uses the Guide1.1 keys and a returning user
            // gets the Guide1 keys; both branches set a title and two messages, leaving any third
            // message empty from InjectViews.
            if (!ViewModel.BeenHereBefore)
            {
                _titleTextView.Text = LocalizationManager.Translate("Guide1.1Title");
                _message1TextView.Text = LocalizationManager.Translate("Guide1.1Message1");
                _message2TextView.Text = LocalizationManager.Translate("Guide1.1Message2");
            }
            else
            {
                _titleTextView.Text = LocalizationManager.Translate("Guide1Title");
                _message1TextView.Text = LocalizationManager.Translate("Guide1Message1");
                _message2TextView.Text = LocalizationManager.Translate("Guide1Message2");
            }

            return view;
        }
    }
}
