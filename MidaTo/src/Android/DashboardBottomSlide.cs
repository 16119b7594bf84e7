/*
 * Builds the guide slide for step 6 by picking the tablet or phone layout, blanking its views
 * through InjectViews, and then setting the title and three messages from the Guide6 translation
 * keys.
 */
using Android;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Android
{
    public class DashboardBottomSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_6_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_6, null);

            InjectViews(view);

            // These assignments skip null checks, so both layouts must define all four text views.
            _titleTextView.Text = LocalizationManager.Translate("Guide6Title");
            _message1TextView.Text = LocalizationManager.Translate("Guide6Message1");
            _message2TextView.Text = LocalizationManager.Translate("Guide6Message2");
            _message3TextView.Text = LocalizationManager.Translate("Guide6Message3");
            return view;
        }
    }
}
