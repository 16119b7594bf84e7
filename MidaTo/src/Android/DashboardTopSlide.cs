/*
 * Builds the step 5 guide slide, choosing the tablet or phone layout by DeviceManager.IsTablet,
 * then translating its title and three messages after InjectViews has bound and blanked the views.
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
    public class DashboardTopSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_5_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_5, null);

            InjectViews(view);

            // UserGuidePage lists this slide only on phones, between the step 4 and step 6 slides.
            _titleTextView.Text = LocalizationManager.Translate("Guide5Title");
            _message1TextView.Text = LocalizationManager.Translate("Guide5Message1");
            _message2TextView.Text = LocalizationManager.Translate("Guide5Message2");
            _message3TextView.Text = LocalizationManager.Translate("Guide5Message3");
            return view;
        }
    }
}
