/*
 * Shows the user's profile and weekly working-hours suggestion, read from the shared
 * ProfileViewModel singleton. OnCreateView looks up every view and then calls Initialize, which
 * copies UserProfile and WorkhoursSuggestion into them; the page starts no data load of its own.
 * Initialize runs only from OnCreateView, so the page shows the view model as it stands when the
 * view is created, and later edits appear once the view is created again. AssignEvents hooks the
 * two tappable blocks to handlers that navigate forward to the editor pages, and UnassignEvents
 * removes the same handlers.
 */
using System;
using System.Globalization;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    /// <summary>
    /// Read-only profile summary; tapping a block opens the profile or working-hours editor.
    /// </summary>
    public class ProfilePage : BasePage
    {
        #region Fields

        /// <summary>
        /// Found once in OnCreateView and tied to the view inflated there; Initialize writes into
        /// these and into nothing else.
        /// </summary>
        private MidaToTextView titleTextView;
        private MidaToTextView suggestionTotalHoursTextView;
        private MidaToTextView wageTextView;
        private TableLayout daysTableLayout;
        private MidaToTextView phoneNumberTextView;
        private MidaToTextView companyNameTextView;
        private MidaToTextView emailTextView;
        private MidaToTextView missingInformationTextView;
        private LinearLayout workhoursSuggestionBlock;
        private LinearLayout userProfileBlock;

        /// <summary>
        /// Reads the singleton on each access, so this page and EditWorkhoursSuggestionsPage work
        /// on the same profile and suggestion objects.
        /// </summary>
        private ProfileViewModel ViewModel => ProfileViewModel.Instance;

        #endregion Fields

        #region Life cycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.ProfilePage, null);

            titleTextView = result.FindViewById<MidaToTextView>(Resource.Id.TitleTextView);
            phoneNumberTextView = result.FindViewById<MidaToTextView>(Resource.Id.PhoneNumberTextView);
            companyNameTextView = result.FindViewById<MidaToTextView>(Resource.Id.CompanyNameTextView);
            emailTextView = result.FindViewById<MidaToTextView>(Resource.Id.EmailTextView);
            missingInformationTextView = result.FindViewById<MidaToTextView>(Resource.Id.MissingInformationTextView);
            workhoursSuggestionBlock = result.FindViewById<LinearLayout>(Resource.Id.WorkhoursSuggestionBlock);
            suggestionTotalHoursTextView = result.FindViewById<MidaToTextView>(Resource.Id.SuggestionTotalHours);
            wageTextView = result.FindViewById<MidaToTextView>(Resource.Id.WageTextView);
            daysTableLayout = result.FindViewById<TableLayout>(Resource.Id.DaysTableLayout);
            userProfileBlock = result.FindViewById<LinearLayout>(Resource.Id.UserProfileBlock);

            // Runs after all lookups because it writes to every field above; an id missing from
            // the layout would leave a field null and fail here.
            Initialize();

            return result;
        }

        /// <summary>
        /// These three overrides only call the base implementation and add no behaviour of their
        /// own.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion Life cycle

        #region General

        protected void UserProfileBlock_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(UserProfilePage));
        }

        /// <summary>
        /// The editor changes the same WorkhoursSuggestion that Initialize reads, so the edits show
        /// here once this view is created again.
        /// </summary>
        protected void WorkhoursSuggestionBlock_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(EditWorkhoursSuggestionsPage));
        }

        /// <summary>
        /// Writes every visible value from the view model; the profile part and the suggestion part
        /// are checked separately, so either can be filled while the other is skipped.
        /// </summary>
        protected void Initialize()
        {
            // Changes the decimal separator of a throwaway culture object that is never kept or
            // used afterwards.
            CultureInfo.CreateSpecificCulture("en-US").NumberFormat.NumberDecimalSeparator = ",";

            var profile = ViewModel.UserProfile;
            // With no profile loaded, the fields keep their layout defaults.
            if (profile != null)
            {
                titleTextView.Text = profile.Name;

                string phoneNumber = profile.PhoneDisplay;
                // Null or empty numbers hide the row instead of leaving a blank line.
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    phoneNumberTextView.Text = phoneNumber;
                    phoneNumberTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    phoneNumberTextView.Visibility = ViewStates.Gone;
                }

                // Set as given with no empty check, unlike the phone row, so these rows stay
                // visible even when the values are blank.
                companyNameTextView.Text = profile.CompanyName;
                emailTextView.Text = profile.Email;

                // Only toggles a notice; which fields are missing is not shown here.
                if (profile.NeedMoreInfo)
                {
                    missingInformationTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    missingInformationTextView.Visibility = ViewStates.Gone;
                }
            }

            // The block is shown whenever the company uses working hours, even with no suggestion;
            // it then shows its layout defaults.
            if (ViewModel.IsCompanyUsedWorkhoursRegistration)
            {
                var suggestion = ViewModel.WorkhoursSuggestion;
                if (suggestion != null)
                {
                    // Only the wage text is hidden; the total hours and day rows still show.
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

                    // Cleared first so re-running Initialize on re-creation does not add duplicate
                    // day rows.
                    daysTableLayout.RemoveAllViews();

                    // One table row per entry in Days, in list order; an empty list leaves the
                    // table with no rows.
                    foreach (WorkhourDay day in suggestion.Days)
                    {
                        // Inflated without a parent, so the row's root layout parameters from XML
                        // are dropped and the table's defaults apply.
                        View view = Activity.LayoutInflater.Inflate(Resource.Layout.ProfilePageDayRow, null);

                        view.FindViewById<MidaToTextView>(Resource.Id.DayNameTextView).Text = day.DisplayDayOfWeek;
                        view.FindViewById<MidaToTextView>(Resource.Id.DayHoursTextView).Text = day.DisplayWorkhour;
                        if (suggestion.IsCompanyNotUseBreak)
                        {
                            // The break cell is blanked rather than removed, so the columns stay
                            // aligned across rows.
                            view.FindViewById<MidaToTextView>(Resource.Id.DayBreakTextView).Text = string.Empty;
                        }
                        else
                        {
                            view.FindViewById<MidaToTextView>(Resource.Id.DayBreakTextView).Text = day.DisplayBreakLength;
                        }

                        daysTableLayout.AddView(view);
                    }
                }

                workhoursSuggestionBlock.Visibility = ViewStates.Visible;
            }
            else
            {
                workhoursSuggestionBlock.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The two blocks are the page's only inputs, and UnassignEvents removes exactly these
        /// handlers, so a later reattach does not double them.
        /// </summary>
        protected override void AssignEvents()
        {
            workhoursSuggestionBlock.Click += WorkhoursSuggestionBlock_Click;
            userProfileBlock.Click += UserProfileBlock_Click;
        }

        protected override void UnassignEvents()
        {
            workhoursSuggestionBlock.Click -= WorkhoursSuggestionBlock_Click;
            userProfileBlock.Click -= UserProfileBlock_Click;
        }

        #endregion General
    }
}
