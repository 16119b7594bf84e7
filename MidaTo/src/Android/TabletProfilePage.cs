/*
 * Hosts the tablet profile screen: a column of summaries for the user profile, the weekly
 * workhours suggestion and the settings, all read from the ProfileViewModel singleton, plus a
 * content frame that holds one sub page at a time. Clicking a summary block swaps the matching sub
 * page into the frame through SubNavigate. The static CurrenSection records the open section, so a
 * newly created profile page opens it again. The static Current points at the most recently
 * created instance, which lets sub pages such as the workhours editor refresh its summary after
 * they save.
 */
using System;
using AndroidX.Fragment.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using global::Android.Content.Res;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using System.Globalization;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class TabletProfilePage : BasePage
    {
        private MidaToTextView usernameTextView;
        private MidaToTextView suggestionTotalHoursTextView;
        private MidaToTextView wageTextView;
        private TableLayout daysTableLayout;
        private MidaToTextView phoneNumberTextView;
        private MidaToTextView companyNameTextView;
        private MidaToTextView emailTextView;
        private MidaToTextView missingInformationTextView;
        private MidaToTextView settingsFontTextView;
        private MidaToTextView settingsReminderTextView;

        private LinearLayout workhoursSuggestionBlock;
        private LinearLayout settingsBlock;
        private LinearLayout userProfileBlock;
        private View workhoursSuggestionBlockSeparator;

        /// <summary>
        /// Static, so it outlives any one page instance and is read when a new view is created; the
        /// switch in OnCreateView has no default branch, so a value outside the three cases leaves
        /// the frame empty.
        /// </summary>
        public static ProfileSection CurrenSection { get; set; }
        /// <summary>
        /// Tracked so that navigation can call Backward on the page being replaced and can skip
        /// opening the same type again.
        /// </summary>
        private BasePage CurrenSubPage { get; set; }
        /// <summary>
        /// Static and assigned in OnCreateView, so it refers to the latest instance whose view was
        /// created.
        /// </summary>
        public static TabletProfilePage Current { get; set; }

        private ProfileViewModel ViewModel { get { return ProfileViewModel.Instance; } }

        public TabletProfilePage()
        {
            CurrenSubPage = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TabletProfile, null);

            usernameTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_Username);

            phoneNumberTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_PhoneNumber);
            companyNameTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_CompanyName);
            emailTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_Email);
            missingInformationTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_MissingInformation);

            workhoursSuggestionBlock = view.FindViewById<LinearLayout>(Resource.Id.TabletProfile_WorkhoursSuggestionBlock);
            settingsBlock = view.FindViewById<LinearLayout>(Resource.Id.TabletProfile_SettingsBlock);

            suggestionTotalHoursTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_WorkhourSuggestionTotalHours);
            wageTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_WorkhourSuggestionWage);
            daysTableLayout = view.FindViewById<TableLayout>(Resource.Id.TabletProfile_WorkhourSuggestionDays);

            userProfileBlock = view.FindViewById<LinearLayout>(Resource.Id.TabletProfile_UserProfileBlock);
            workhoursSuggestionBlockSeparator = view.FindViewById<View>(Resource.Id.TabletProfile_WorkhoursSuggestionBlockSeparator);

            settingsFontTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_SettingsFont);
            settingsReminderTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_SettingsReminder);

            Initialize();
            // Assigned after the summaries are filled and before the sub page is opened.
            Current = this;

            // Opens the remembered section again without animation.
            switch (CurrenSection)
            {
                case ProfileSection.UserProfile:
                    SubNavigate(typeof(TabletUserProfilePage), true);
                    break;

                case ProfileSection.EditWorkhoursSuggestion:
                    SubNavigate(typeof(TabletEditWorkhoursSuggestionsPage), true);
                    break;

                case ProfileSection.Settings:
                    SubNavigate(typeof(TabletSettingsPage), true);
                    break;
            }

            return view;
        }

        protected void Initialize()
        {
            UpdateUserProfile();
            UpdateWorkhoursSuggestion();
            UpdateSettings();
        }

        /// <summary>
        /// Leaves every field unchanged when UserProfile is null. The phone row collapses when the
        /// number is null or empty, and the missing-information notice shows only when NeedMoreInfo
        /// is set.
        /// </summary>
        public void UpdateUserProfile()
        {
            var userProfile = ViewModel.UserProfile;

            if (userProfile != null)
            {
                usernameTextView.Text = userProfile.Name;

                string phoneNumber = userProfile.PhoneDisplay;
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    phoneNumberTextView.Text = phoneNumber;
                    phoneNumberTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    phoneNumberTextView.Visibility = ViewStates.Gone;
                }

                companyNameTextView.Text = userProfile.CompanyName;
                emailTextView.Text = userProfile.Email;

                if (userProfile.NeedMoreInfo)
                {
                    missingInformationTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    missingInformationTextView.Visibility = ViewStates.Gone;
                }
            }
        }

        public void UpdateWorkhoursSuggestion()
        {
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ",";

            // When the company does not use workhours registration, the whole block and its
            // separator collapse; when it does but the suggestion is null, the block is shown with
            // whatever it held before.
            if (ViewModel.IsCompanyUsedWorkhoursRegistration)
            {
                var suggestion = ViewModel.WorkhoursSuggestion;

                if (suggestion != null)
                {
                    if (suggestion.IsCompanyHideWage)
                    {
                        wageTextView.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        wageTextView.Visibility = ViewStates.Visible;
                        wageTextView.Text = suggestion.Wage;
                    }

                    suggestionTotalHoursTextView.Text = suggestion.TotalWeekHoursString;

                    // Rows are rebuilt on each call, so calling it again after a save replaces the
                    // day list rather than appending to it.
                    daysTableLayout.RemoveAllViews();

                    foreach (var day in suggestion.Days)
                    {
                        View dayItemView = Activity.LayoutInflater.Inflate(Resource.Layout.TabletProfileSuggestionItem, null);

                        dayItemView.FindViewById<MidaToTextView>(Resource.Id.TabletProfileSuggestionItem_DayOfWeek).Text = day.DisplayDayOfWeek;

                        string displayInfo = day.DisplayWorkhour;
                        // Each row shows DisplayWorkhour, followed by a space and
                        // DisplayBreakLength unless the company does not use breaks.
                        if (!suggestion.IsCompanyNotUseBreak)
                        {
                            displayInfo += " " + day.DisplayBreakLength;
                        }

                        dayItemView.FindViewById<MidaToTextView>(Resource.Id.TabletProfile_SuggestionItemText).Text = displayInfo;

                        daysTableLayout.AddView(dayItemView);
                    }
                }

                workhoursSuggestionBlock.Visibility = ViewStates.Visible;
                workhoursSuggestionBlockSeparator.Visibility = ViewStates.Visible;
            }
            else
            {
                workhoursSuggestionBlock.Visibility = ViewStates.Gone;
                workhoursSuggestionBlockSeparator.Visibility = ViewStates.Gone;
            }
        }

        public void UpdateSettings()
        {
            var settings = ViewModel.Settings;

            // Leaves both labels unchanged when Settings is null.
            if (settings != null)
            {
                settingsFontTextView.Text = settings.FontSizeDisplay;
                settingsReminderTextView.Text = settings.RegistrationReminderDisplay;
            }
        }

        /// <summary>
        /// Creates a new page of the given type through reflection, so the type must derive from
        /// BasePage and have a parameterless constructor, or the creation or cast throws. The slide
        /// animation is used only when withoutAnimation is false. Backward is called on the
        /// outgoing page before the commit, which for the workhours editor cancels its edits and
        /// removes its handlers. CommitAllowingStateLoss lets the switch go ahead even after the
        /// activity has saved its state.
        /// </summary>
        public void SubNavigate(Type type, bool withoutAnimation = false)
        {
            FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
            if (!withoutAnimation)
            {
                transaction.SetCustomAnimations(Resource.Animation.tablet_page_slide_in_on, Resource.Animation.tablet_page_slide_out_off);
            }

            BasePage basePage = (BasePage)Activator.CreateInstance(type);
            transaction.Replace(Resource.Id.ProfilePageContentFrame, basePage);

            if (CurrenSubPage != null)
            {
                CurrenSubPage.Backward();
            }

            transaction.CommitAllowingStateLoss();
            CurrenSubPage = basePage;
            // The sub page, not this host, becomes the current page for NavigationManager.
            NavigationManager.CurrentPage = CurrenSubPage;
        }

        protected void UserProfileBlock_Click(object sender, EventArgs e)
        {
            // Hides the keyboard left open by a field on the previous sub page before switching
            // sections.
            KeyboardManager.HideSoftKeyboard(View.WindowToken);

            // Clicking the block of the section already open does nothing, so the open sub page
            // and its edits are kept.
            if (!(CurrenSubPage is TabletUserProfilePage))
            {
                SubNavigate(typeof(TabletUserProfilePage));
                // Recorded after navigating so that a newly created profile page opens this
                // section again.
                CurrenSection = ProfileSection.UserProfile;
            }
        }

        protected void WorkhoursSuggestionBlock_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(View.WindowToken);

            if (!(CurrenSubPage is TabletEditWorkhoursSuggestionsPage))
            {
                SubNavigate(typeof(TabletEditWorkhoursSuggestionsPage));
                // Recorded so that a newly created profile page reopens the workhours editor.
                CurrenSection = ProfileSection.EditWorkhoursSuggestion;
            }
        }

        protected void SettingsBlock_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(View.WindowToken);

            if (!(CurrenSubPage is TabletSettingsPage))
            {
                SubNavigate(typeof(TabletSettingsPage));
                // Recorded so that a newly created profile page reopens the settings section.
                CurrenSection = ProfileSection.Settings;
            }
        }

        protected override void AssignEvents()
        {
            // Must stay paired with UnassignEvents so that each block has exactly one click
            // handler.
            workhoursSuggestionBlock.Click += WorkhoursSuggestionBlock_Click;
            userProfileBlock.Click += UserProfileBlock_Click;
            settingsBlock.Click += SettingsBlock_Click;
        }

        protected override void UnassignEvents()
        {
            workhoursSuggestionBlock.Click -= WorkhoursSuggestionBlock_Click;
            userProfileBlock.Click -= UserProfileBlock_Click;
            settingsBlock.Click -= SettingsBlock_Click;
        }
    }
}
