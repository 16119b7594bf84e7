/*
 * Hosts a swipeable review of the current safe job analysis, taken from the shared SJAViewModel.
 * The review uses a view pager fed by SJAReviewAndSignFragmentAdapter, a dots indicator, an "N of
 * M" title and back and next buttons. OnCreate binds the views and calls Initialize, which builds
 * the adapter from the current item's subtasks and applies its view-only flag. Handlers are
 * attached in OnResume and detached in OnPause, so each is registered once while the activity is
 * in the foreground. Page changes update the title, dots and buttons, and the item's phase changes
 * re-apply the view-only flag, which toggles swipe locking on pager and adapter.
 */
using global::Android.App;
using global::Android.Content.PM;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.ViewPager.Widget;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using System;
using static AndroidX.ViewPager.Widget.ViewPager;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    /// <summary>
    /// Orientation and screen-size changes are handled in OnConfigurationChanged rather than by
    /// recreating the activity, so the pager and its adapter survive rotation.
    /// </summary>
    [Activity(Label = "SJAReviewPage", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SJAReviewPage : MidaToFragmentActivityBase
    {
        public const int SJA_REVIEW_REQUEST_CODE = 2137;

        private MidaToTextView titleTextView;
        private FrameLayout crossImageContainer;

        private MidaToViewPager viewPager;
        private MidaToDotsIndicator dotsIndicator;

        private FrameLayout backButton;
        private MidaToButton nextButton;

        private SJAReviewAndSignFragmentAdapter adapter;
        /// <summary>
        /// The dots count is the subtask count plus this offset: with 3 subtasks the indicator
        /// shows 5 dots.
        /// </summary>
        private const int ITEMS_OFFSET = 2;
        private const int VIEW_ONLY_ITEMS_OFFSET = 1;

        private bool viewOnly = false;
        /// <summary>
        /// Setting this stores the flag and, once both adapter and pager exist, sets their
        /// LockSwipes to the opposite value and rebuilds the pages. View-only true unlocks swiping
        /// and false locks it. If it is set before Initialize creates the adapter, only the field
        /// changes.
        /// </summary>
        public bool ViewOnly
        {
            get { return viewOnly; }
            set
            {
                viewOnly = value;

                if (adapter != null && viewPager != null)
                {
                    adapter.LockSwipes = !ViewOnly;
                    viewPager.LockSwipes = !ViewOnly;

                    adapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// This is a shared singleton, so each method reads whatever item the view model holds as
        /// current at the moment it runs.
        /// </summary>
        public SJAViewModel ViewModel => SJAViewModel.Instance;
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Phones are pinned to portrait, while tablets keep free rotation.
            if (!DeviceManager.IsTablet)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            SetContentView(MidaTo.Android.Resource.Layout.sja_review_page);

            titleTextView = FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.titleTextView);
            crossImageContainer = FindViewById<FrameLayout>(MidaTo.Android.Resource.Id.crossContainer);
            viewPager = FindViewById<MidaToViewPager>(MidaTo.Android.Resource.Id.viewPager);
            dotsIndicator = FindViewById<MidaToDotsIndicator>(MidaTo.Android.Resource.Id.dotsIndicator);
            backButton = FindViewById<FrameLayout>(MidaTo.Android.Resource.Id.backButton);
            nextButton = FindViewById<MidaToButton>(MidaTo.Android.Resource.Id.nextButton);
            // Initialize runs after all FindViewById calls because it and InitTitle use the pager,
            // indicator and buttons.
            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnassignEvents();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The activity is not recreated on rotation, so the adapter is told to rebuild its
            // pages for the new configuration.
            adapter?.NotifyDataSetChanged();
        }

        private void AssignEvents()
        {
            crossImageContainer.Click += CrossImageOnClick;
            viewPager.PageSelected += ViewPagerOnPageSelected;
            viewPager.CanGoNextChanged += CanGoNextChanged;
            backButton.Click += BackButtonOnClick;
            nextButton.Click += NextButtonClick;
            // PhaseChanged is wired only when an item is current; its handler keeps ViewOnly in
            // step with the item's ReviewViewOnly.
            if (ViewModel.CurrentItem != null)
                ViewModel.CurrentItem.PhaseChanged += CurrentItemOnPhaseChanged;
        }

        private void UnassignEvents()
        {
            crossImageContainer.Click -= CrossImageOnClick;
            viewPager.PageSelected -= ViewPagerOnPageSelected;
            viewPager.CanGoNextChanged -= CanGoNextChanged;
            backButton.Click -= BackButtonOnClick;
            nextButton.Click -= NextButtonClick;
            if (ViewModel.CurrentItem != null)
                ViewModel.CurrentItem.PhaseChanged -= CurrentItemOnPhaseChanged;
        }

        private void Initialize()
        {
            if (adapter == null)
            {
                // The adapter is built once and reused, and it receives the current item's
                // Subtasks list.
                adapter = new SJAReviewAndSignFragmentAdapter(SupportFragmentManager, ViewModel.CurrentItem.Subtasks);
            }

            viewPager.Adapter = adapter;

            if (ViewModel.CurrentItem != null)
            {
                // This is assigned after the adapter exists so that the ViewOnly setter pushes
                // swipe locking to both adapter and pager.
                ViewOnly = ViewModel.CurrentItem.ReviewViewOnly;
                dotsIndicator.ItemsCount = ViewModel.CurrentItem.Subtasks.Count + ITEMS_OFFSET;
            }

            // The pager starts on the first page, where back has nowhere to go.
            backButton.Visibility = ViewStates.Gone;

            InitTitle();
        }

        private void InitTitle()
        {
            // This builds, for example, "1 of 5" for position 0 with five adapter pages, using the
            // translated word for "of". The total comes from the adapter, not from the dots
            // indicator.
            titleTextView.Text = $"{viewPager.CurrentPosition + 1} {LocalizationManager.Translate("of")} {adapter.Count}";
        }

        private void CrossImageOnClick(object sender, EventArgs eventArgs)
        {
            Finish();
        }

        private void ViewPagerOnPageSelected(object sender, PageSelectedEventArgs pageSelectedEventArgs)
        {
            InitTitle();
            dotsIndicator.SelectedIndex = pageSelectedEventArgs.Position;
            // Back is hidden only on page 0.
            backButton.Visibility = pageSelectedEventArgs.Position == 0
                ? ViewStates.Gone
                : ViewStates.Visible;
            // On the final page (position Count - 1) the next button reads "ViewSJA" instead of
            // "Next".
            nextButton.Text = LocalizationManager.Translate(pageSelectedEventArgs.Position == adapter.Count - 1
                ? "ViewSJA"
                : "Next");
        }

        private void CanGoNextChanged(object sender, bool canGoNext)
        {
            // The button follows the pager's own CanGoNext, so it is disabled whenever the pager
            // will not advance.
            nextButton.Enabled = canGoNext;
        }

        private void BackButtonOnClick(object sender, EventArgs eventArgs)
        {
            viewPager.GoBack(true);
        }

        private void NextButtonClick(object sender, EventArgs eventArgs)
        {
            // When the pager cannot advance, the click closes the activity instead, which is how
            // the last page's button ends the review.
            if (!viewPager.CanGoNext)
            {
                Finish();
                return;
            }

            viewPager.GoNext(true);
        }

        private void CurrentItemOnPhaseChanged(MidaTo.Shared.Models.SafeJobAnalysis.SJAPhase oldState, MidaTo.Shared.Models.SafeJobAnalysis.SJAPhase newState)
        {
            if (ViewModel.CurrentItem != null)
                ViewOnly = ViewModel.CurrentItem.ReviewViewOnly;
        }

        private object locker = new object();
    }
}
