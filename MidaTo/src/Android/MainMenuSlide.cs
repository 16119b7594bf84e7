/*
 * Builds the step 2 guide slide from the tablet or phone layout and fills its title and two
 * messages from the Guide2 keys once InjectViews has bound and cleared the views.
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
    public class MainMenuSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_2_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_2, null);
            InjectViews(view);

            // UserGuidePage places this slide second in both the tablet and the phone slide lists.
            _titleTextView.Text = LocalizationManager.Translate("Guide2Title");
            _message1TextView.Text = LocalizationManager.Translate("Guide2Message1");
            _message2TextView.Text = LocalizationManager.Translate("Guide2Message2");

            return view;
        }
    }
}
