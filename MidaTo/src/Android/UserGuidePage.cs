/*
 * Hosts the user guide as a swipeable ViewPager of slide fragments with a "current/total" page
 * indicator. OnCreate builds the slide list from the device type and the shared view model's
 * suggestion flags, then hands it to UserGuidelineAdapter. The static Current reference lets slide
 * fragments call NextStep to advance. Back steps to the previous page until the first one, where
 * it leaves the activity.
 */
using global::Android.App;
using global::Android.Content.PM;
using global::Android.OS;
using AndroidX.ViewPager.Widget;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// NoHistory keeps this activity out of the history stack once the user navigates away from it.
    /// </summary>
    [Activity(Label = "User Guide", Icon = "@drawable/icon", Theme = "@style/SplashTheme", NoHistory = true)]
    public class UserGuidePage : FragmentActivity
    {
        private int previousStep = -1;
        /// <summary>
        /// Set in OnCreate and cleared in OnDestroy; slides call Current.NextStep(), so it is only
        /// usable while this activity exists.
        /// </summary>
        public static UserGuidePage Current { get; set; }

        private ViewPager viewPager;
        private MidaToTextView _pageIndicatorTextView;

        public MidaTo.Shared.ViewModels.UserGuideViewModel ViewModel
        {
            get
            {
                return MidaTo.Shared.ViewModels.UserGuideViewModel.Instance;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            UserGuidePage.Current = this;
            // Phones are locked to portrait; tablets may rotate.
            if (!DeviceManager.IsTablet)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            this.Window.SetBackgroundDrawableResource(Resource.Color.myPrimaryColor);
            SetContentView(Resource.Layout.activity_user_guide_page);

            viewPager = this.FindViewById<ViewPager>(Resource.Id.userGuideViewPager);
            _pageIndicatorTextView = this.FindViewById<MidaToTextView>(Resource.Id.pageIndicatorTextView);

            List<Type> slidesList;
            // Tablets get three introductory slides, phones six, including the three dashboard
            // slides.
            if (DeviceManager.IsTablet)
            {
                slidesList = new List<Type>
                    {
                        typeof(WellcomeSlide),
                        typeof(MainMenuSlide),
                        typeof(UserMenuSlide)
                    };
            }
            else
            {
                slidesList = new List<Type>
                    {
                        typeof(WellcomeSlide),
                        typeof(MainMenuSlide),
                        typeof(UserMenuSlide),
                        typeof(DashboardIntroSlide),
                        typeof(DashboardTopSlide),
                        typeof(DashboardBottomSlide)

                    };
            }
            // The work-hour slides are added only when SuggestTime is set, and the break slide
            // also needs SuggestBreaks; ThankYouSlide is always last. Example: a phone with both
            // flags set has 6 + 3 + 1 = 10 pages, a tablet with neither has 3 + 1 = 4.
            if (ViewModel.SuggestTime)
            {
                slidesList.Add(typeof(UserGuideStepWorkhoursSuggestionStart));
                if (ViewModel.SuggestBreaks)
                {
                    slidesList.Add(typeof(UserGuideStepWorkhoursSuggestionBreak));
                }
                slidesList.Add(typeof(UserGuideStepWorkhoursSuggestionEnd));
            }
            slidesList.Add(typeof(ThankYouSlide));

            viewPager.Adapter = new UserGuidelineAdapter(SupportFragmentManager, slidesList);

            viewPager.PageSelected += new System.EventHandler<ViewPager.PageSelectedEventArgs>(ViewPagerPageSelected);

            // CurrentItem is zero-based, so the first page reads "1/10" when there are ten slides.
            _pageIndicatorTextView.Text = (viewPager.CurrentItem + 1).ToString() + "/" + viewPager.Adapter.Count.ToString();

            this.previousStep = 0;
        }

        public void NextStep()
        {
            // On the last page (index Count - 1) the call does nothing.
            if (viewPager.CurrentItem < viewPager.Adapter.Count - 1)
            {
                viewPager.CurrentItem = viewPager.CurrentItem + 1;
            }
        }

        public override void OnBackPressed()
        {
            // Go to previous page or exit
            if (viewPager.CurrentItem == 0)
            {
                base.OnBackPressed();
                return;
            }

            viewPager.CurrentItem--;
        }

        protected void ViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            _pageIndicatorTextView.Text = (viewPager.CurrentItem + 1).ToString() + "/" + viewPager.Adapter.Count.ToString();

            this.previousStep = e.Position;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UserGuidePage.Current = null;
        }
    }
}
