/*
 * Shows the UserGuidelineManager.UserGuidelineStep3 drawable as the entire view of this guide
 * fragment.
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
    public class GuideStep3 : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Created directly on the hosting activity; no layout resource or container is
            // involved here.
            var view = new ImageView(this.Activity);
            view.SetImageDrawable(UserGuidelineManager.UserGuidelineStep3);
            return view;
        }
    }
}
