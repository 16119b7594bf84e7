/*
 * Fills the third guide slide by choosing the tablet or phone layout, binding its views, and
 * setting a title and three messages from one of two sets of translation keys, chosen by whether
 * the view model reports several companies.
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
    /// <summary>
    /// Third slide; the user-menu text changes when the user belongs to several companies.
    /// </summary>
    public class UserMenuSlide : BaseSlide
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflating with a null root gives the layout no parent, so container does not apply
            // the layout parameters on its root element; the tablet flag only chooses between the
            // two step 3 layouts.
            var view = DeviceManager.IsTablet ? inflater.Inflate(Resource.Layout.fragment_guide_step_3_tablet, null) : inflater.Inflate(Resource.Layout.fragment_guide_step_3, null);
            // Must run before the assignments below, which write to the _titleTextView and
            // _message1TextView to _message3TextView fields.
            InjectViews(view);

            // Both branches set message3, so the step 3 layouts must include all four text views.
            if (ViewModel.MultipleCompanies)
            {
                // The multi-company set uses the Guide3.1 key prefix and the single-company set
                // uses Guide3; both sets share the same Title and Message1 to Message3 suffixes.
                _titleTextView.Text = LocalizationManager.Translate("Guide3.1Title");
                _message1TextView.Text = LocalizationManager.Translate("Guide3.1Message1");
                _message2TextView.Text = LocalizationManager.Translate("Guide3.1Message2");
                _message3TextView.Text = LocalizationManager.Translate("Guide3.1Message3");
            }
            else
            {

                _titleTextView.Text = LocalizationManager.Translate("Guide3Title");
                _message1TextView.Text = LocalizationManager.Translate("Guide3Message1");
                _message2TextView.Text = LocalizationManager.Translate("Guide3Message2");
                _message3TextView.Text = LocalizationManager.Translate("Guide3Message3");
            }

            return view;
        }
    }
}
