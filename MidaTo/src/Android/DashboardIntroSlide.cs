/*
 * Builds the step 4 guide slide from the tablet or phone layout and fills its title and two
 * messages from the Guide4 translation keys after InjectViews clears them.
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
    public class DashboardIntroSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_4_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_4, null);

            InjectViews(view);

            // No third message is set, so _message3TextView, if present, keeps the empty text
            // InjectViews gave it.
            _titleTextView.Text = LocalizationManager.Translate("Guide4Title");
            _message1TextView.Text = LocalizationManager.Translate("Guide4Message1");
            _message2TextView.Text = LocalizationManager.Translate("Guide4Message2");
            return view;
        }
    }
}
