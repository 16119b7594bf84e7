/*
 * Lets the user edit the weekly workhours suggestion held by the shared ProfileViewModel
 * singleton, as one sub page of the tablet profile screen. It fills a days panel from the
 * suggestion's Days, serves as that panel's row builder and time listener, and writes every edited
 * time straight back into the WorkhourDay objects. After each change the total is read again from
 * the view model, so the page itself never sums hours. A day-filled handler is registered on the
 * view model when the view is created and again after a successful save, and all view-model events
 * are removed when a save starts or the page is left.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Popups;

namespace MidaTo.Android
{
    /// <summary>
    /// Implementing both interfaces for WorkhourDay lets the days panel call back into this page to
    /// build each day row (ItemInitialize), report edited times (Changed) and request a break
    /// length (RequestBreakLength).
    /// </summary>
    public class TabletEditWorkhoursSuggestionsPage : BasePage, IBuilder<WorkhourDay>, IWeekdayTimeListener<WorkhourDay>
    {
        private MidaToWorkhourDaysPanel workhourDaysPanel;

        private MidaToTextView totalHoursTextView;
        private FrameLayout wageSection;
        private MidaToTextView wageTextView;

        private MidaToButton cancelButton;
        private MidaToButton saveButton;

        /// <summary>
        /// Created on the first break-length request and then reused, so its item handler must read
        /// the target row from fields rather than from the request's parameters.
        /// </summary>
        private AlertDialog breakLengthDialog;
        private View wageSeparator;

        private System.Globalization.CultureInfo culture;
        private SelectWagePopup selectWagePopup;

        /// <summary>
        /// Together with SelectedDayView, holds the day that most recently asked for a break
        /// length; the reused dialog applies the picked value to whichever day these point at when
        /// it is tapped.
        /// </summary>
        private WorkhourDay selectedDaySource;

        private ProfileViewModel ViewModel { get { return ProfileViewModel.Instance; } }

        public MidaToWeekdayWorkhourItem<WorkhourDay> SelectedDayView { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TabletEditWorkhoursSuggestions, null);

            workhourDaysPanel = view.FindViewById<MidaToWorkhourDaysPanel>(Resource.Id.TabletEditWorkhoursSuggestions_WorkhourDays);
            totalHoursTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletEditWorkhoursSuggestions_TotalHours);
            wageSection = view.FindViewById<FrameLayout>(Resource.Id.TabletEditWorkhoursSuggestions_WageSection);
            wageTextView = view.FindViewById<MidaToTextView>(Resource.Id.TabletEditWorkhoursSuggestions_Wage);
            wageSeparator = view.FindViewById<View>(Resource.Id.TabletEditWorkhoursSuggestions_WageSeparator);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.TabletEditWorkhoursSuggestions_CancelButton);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.TabletEditWorkhoursSuggestions_SaveButton);

            // Must run after every FindViewById above, because Initialize writes straight into
            // those views.
            Initialize();

            // Events are removed first and then the handler is set, so after this the day-filled
            // handler on the view model is this page's OnDayFilledUpDelegate.
            ViewModel.RemoveAllEvents();
            ViewModel.SetDayFilledHandler(OnDayFilledUpDelegate);

            return view;
        }

        protected void Initialize()
        {
            culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ",";

            // Using wages
            if (ViewModel.WorkhoursSuggestion.IsCompanyHideWage)
            {
                // Gone collapses the wage row and its separator so they take no space; the else
                // branch restores both and shows the suggestion's Wage string.
                wageSection.Visibility = ViewStates.Gone;
                wageSeparator.Visibility = ViewStates.Gone;
            }
            else
            {
                wageTextView.Text = ViewModel.WorkhoursSuggestion.Wage;
                wageSection.Visibility = ViewStates.Visible;
                wageSeparator.Visibility = ViewStates.Visible;
            }

            totalHoursTextView.Text = ViewModel.WorkhoursSuggestion.TotalWeekHoursString;

            // Set before SetSource so that rows built from this source see the right value;
            // ItemInitialize reads IsNoBreak to decide whether the title carries the break length.
            workhourDaysPanel.IsNoBreak = ViewModel.WorkhoursSuggestion.IsCompanyNotUseBreak;
            workhourDaysPanel.SetSource<WorkhourDay>(this, ViewModel.WorkhoursSuggestion.Days);
        }

        /// <summary>
        /// Builds one day row. With breaks in use the title is DisplayDayOfWeek, DisplayWorkhour
        /// and DisplayBreakLength joined by single spaces; with IsNoBreak the last part is left
        /// out. The four time fields are then filled with TimeHelper.DisplayFormat.
        /// </summary>
        public void ItemInitialize(MidaToWeekdayWorkhourItem<WorkhourDay> view, WorkhourDay source)
        {
            if (workhourDaysPanel.IsNoBreak)
            {
                view.Title = String.Format("{0} {1}", source.DisplayDayOfWeek, source.DisplayWorkhour);
            }
            else
            {
                view.Title = String.Format("{0} {1} {2}", source.DisplayDayOfWeek, source.DisplayWorkhour, source.DisplayBreakLength);
            }

            // Only expanded days set Selected; for any other day the row keeps whatever Selected
            // state it already had.
            if (source.IsExpanded)
            {
                view.Selected = true;
            }

            view.From = TimeHelper.DisplayFormat(source.StartTime);
            view.To = TimeHelper.DisplayFormat(source.EndTime);
            view.BreakLength = TimeHelper.DisplayFormat(source.BreakLength);
            view.BreakTime = TimeHelper.DisplayFormat(source.BreakTime);
        }

        /// <summary>
        /// Called by a row when one of its time fields changes. The matching WorkhourDay property
        /// receives the new TimeSpan and the field shows it again through DisplayFormat, so the row
        /// always displays the stored value. A FieldType outside the four cases stores nothing, but
        /// the title and total are still refreshed.
        /// </summary>
        public void Changed(MidaToWeekdayWorkhourItem<WorkhourDay> view, FieldType type, TimeSpan time, WorkhourDay source)
        {
            switch (type)
            {
                case FieldType.From:
                    source.StartTime = time;
                    view.From = TimeHelper.DisplayFormat(source.StartTime);
                    break;

                case FieldType.To:
                    source.EndTime = time;
                    view.To = TimeHelper.DisplayFormat(source.EndTime);
                    break;

                case FieldType.BreakTime:
                    source.BreakTime = time;
                    view.BreakTime = TimeHelper.DisplayFormat(source.BreakTime);
                    break;

                case FieldType.BreakLength:
                    source.BreakLength = time;
                    view.BreakLength = TimeHelper.DisplayFormat(source.BreakLength);
                    break;
            }

            view.Title = String.Format("{0} {1} {2}", source.DisplayDayOfWeek, source.DisplayWorkhour, source.DisplayBreakLength);

            // The week total depends on every day's times, so it is refreshed after any single
            // field changes.
            UpdateTotalHours();
        }

        public void RequestBreakLength(MidaToWeekdayWorkhourItem<WorkhourDay> item, WorkhourDay source)
        {
            // Stored before the dialog is created or shown, because the dialog's item handler
            // reads these fields when the user taps.
            SelectedDayView = item;
            selectedDaySource = source;

            if (breakLengthDialog == null)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity, AlertDialog.ThemeHoloLight);

                // The adapter and the handler both work from ViewModel.Breaks, so arg.Which, the
                // tapped position, selects the same break that was shown at that row.
                builder.SetAdapter(new BreakLengthAdapter(Activity, ViewModel.Breaks), (obj, arg) =>
                {
                    WorkhourDayBreak breakModel = ViewModel.Breaks[arg.Which];

                    selectedDaySource.BreakLength = breakModel.Value;
                    SelectedDayView.BreakLength = TimeHelper.DisplayFormat(breakModel.Value);
                    SelectedDayView.Title = String.Format("{0} {1} {2}", selectedDaySource.DisplayDayOfWeek, selectedDaySource.DisplayWorkhour, selectedDaySource.DisplayBreakLength);

                    UpdateTotalHours();
                });

                // A null listener means Cancel only closes the dialog and changes nothing.
                builder.SetNegativeButton(LocalizationManager.Translate("Cancel"), (IDialogInterfaceOnClickListener) null);

                breakLengthDialog = builder.Show();
                // Called on the window of the dialog that Show returned: width wraps the list,
                // height is fixed at 288 dp converted to pixels.
                breakLengthDialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ValueConverterManager.DpToPx(288));
            }
            else
            {
                // Later requests show the existing dialog again unless it is already on screen.
                if (!breakLengthDialog.IsShowing)
                {
                    breakLengthDialog.Show();
                }
            }
        }

        /// <summary>
        /// Runs when the view model reports that a day was filled. The prompt appears only while
        /// the suggestion still has empty days. Yes copies e.Day to the others through
        /// AutoFillWorkhourDays and then rebuilds every row with Update so the copied times appear;
        /// both answers refresh the total.
        /// </summary>
        protected void OnDayFilledUpDelegate(FilledUpEventArgs e)
        {
            if (ViewModel.IsWorkhourSuggestionHasEmptyDays)
            {
                AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("WouldYouCopyThisToOther"), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), () =>
                {
                    ViewModel.AutoFillWorkhourDays(e.Day);
                    workhourDaysPanel.Update<WorkhourDay>(this);
                    UpdateTotalHours();
                }, () =>
                {
                    UpdateTotalHours();
                });
            }
        }

        /// <summary>
        /// Events are removed before the request, so the day-filled prompt cannot be raised while
        /// saving. On a non-OK status the progress message is closed and the server's title and
        /// error are shown; only the successful path registers the handler again.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            ViewModel.RemoveAllEvents();

            ProgressManager.Message(LocalizationManager.Translate("Saving"), false);

            var result = await ViewModel.SaveWorkhoursSuggestionAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                // The null-conditional skips the summary refresh when no profile page instance
                // exists.
                TabletProfilePage.Current?.UpdateWorkhoursSuggestion();

                // Reset event after first time save, then FilledUpDelegate handling will continue to work every time it called
                ViewModel.SetDayFilledHandler(OnDayFilledUpDelegate);
                ProgressManager.End();
            }
        }

        protected void WageSection_Click(object sender, EventArgs e)
        {
            // Called before the popup is created on every click, so each new popup starts from a
            // freshly prepared wage list.
            ViewModel.PrepareWageCollection();

            selectWagePopup = new SelectWagePopup(Activity);
            // On dismiss the wage row is read again from the view model, including collapsing it
            // if wages are now hidden.
            selectWagePopup.DismissEvent += (obj, args) =>
            {
                if (ViewModel.WorkhoursSuggestion.IsCompanyHideWage)
                {
                    wageSection.Visibility = ViewStates.Gone;
                    wageSeparator.Visibility = ViewStates.Gone;
                }
                else
                {
                    wageTextView.Text = ViewModel.WorkhoursSuggestion.Wage;
                    wageSection.Visibility = ViewStates.Visible;
                    wageSeparator.Visibility = ViewStates.Visible;
                }
            };

            if (!selectWagePopup.IsShowing)
            {
                // Anchored under MainPage.MenuView with no offset.
                selectWagePopup.ShowAsDropDown(MainPage.MenuView, 0, 0);
            }
        }

        protected void CancelButton_Click(object sender, EventArgs e)
        {
            ViewModel.CancelWorkhoursSuggestionAsync();

            // Reloads the wage row, total and day rows from ViewModel.WorkhoursSuggestion after
            // the view model's cancel call.
            Initialize();
        }

        public void UpdateTotalHours()
        {
            // The displayed total always comes from the view model's TotalWeekHoursString.
            totalHoursTextView.Text = ViewModel.WorkhoursSuggestion.TotalWeekHoursString;
        }

        /// <summary>
        /// Cancels the suggestion edits and removes the day-filled handler before base navigation;
        /// TabletProfilePage.SubNavigate calls this on the previous sub page when it switches
        /// sections.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            ViewModel.CancelWorkhoursSuggestionAsync();
            ViewModel.RemoveAllEvents(); // remove DelegateHandler for "workhourDays.FilledUp"

            return base.Backward(showCancelDialog);
        }

        protected override void AssignEvents()
        {
            // Must stay paired with UnassignEvents so that no click handler is attached twice.
            wageSection.Click += WageSection_Click;
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            wageSection.Click -= WageSection_Click;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
        }
    }

}
