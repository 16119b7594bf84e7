/*
 * Edits a weekly workhour suggestion held by the shared ProfileViewModel instance. OnCreateView
 * binds the views and then runs Initialize. Initialize fills in the wage and the weekly total, and
 * hands the days to the panel with this page passed as builder and listener. ItemInitialize fills
 * a day row, and Changed writes an edited time back into that row's WorkhourDay. Break lengths are
 * picked from one cached list dialog, which writes into whichever row last asked for it. Edits
 * change the WorkhourDay objects in place, and the total text is re-read from the view model after
 * each change.
 */
using System;
using System.Globalization;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class EditWorkhoursSuggestionsPage : BasePage, IBuilder<WorkhourDay>, IWeekdayTimeListener<WorkhourDay>
    {
        #region Fields

        private MidaToWorkhourDaysPanel workhourDaysPanel;
        private MidaToTextView totalHoursTextView;
        private FrameLayout wageSection;
        private MidaToTextView wageTextView;
        private MidaToButton cancelButton;
        private MidaToButton saveButton;

        /// <summary>
        /// Built on the first RequestBreakLength call and reused after that. Its item handler does
        /// not capture a row; it reads SelectedDayView when an item is picked.
        /// </summary>
        private AlertDialog breakLengthDialog;

        private View wageSeparator;

        private CultureInfo culture;

        /// <summary>
        /// Resolved on every access to the shared instance, so the suggestion edited here lives in
        /// the view model rather than in the page.
        /// </summary>
        private ProfileViewModel ViewModel => ProfileViewModel.Instance;
        /// <summary>
        /// Set by RequestBreakLength just before the dialog is shown. The dialog's item handler
        /// writes the chosen break into this row and its source day.
        /// </summary>
        public MidaToWeekdayWorkhourItem<WorkhourDay> SelectedDayView
        {
            get;
            set;
        }

        #endregion Fields

        #region Properties

        #endregion Properties

        #region Life cycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.EditWorkhoursSuggestionsPage, null);

            workhourDaysPanel = result.FindViewById<MidaToWorkhourDaysPanel>(Resource.Id.WorkhourDaysPanel);
            totalHoursTextView = result.FindViewById<MidaToTextView>(Resource.Id.TotalHoursTextView);
            wageSection = result.FindViewById<FrameLayout>(Resource.Id.WageSection);
            wageTextView = result.FindViewById<MidaToTextView>(Resource.Id.WageTextView);
            wageSeparator = result.FindViewById<View>(Resource.Id.WageSeparator);
            cancelButton = result.FindViewById<MidaToButton>(Resource.Id.CancelButton);
            saveButton = result.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            Initialize();

            return result;
        }

        #endregion Life cycle

        #region General

        protected void Initialize()
        {
            // A fresh en-US culture whose decimal separator is changed to a comma.
            culture = CultureInfo.CreateSpecificCulture("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ",";

            // The wage row and its separator are hidden or shown together. The wage text is only
            // assigned when it will be visible.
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

            totalHoursTextView.Text = ViewModel.WorkhoursSuggestion.TotalWeekHoursString;

            // Set before SetSource because ItemInitialize reads IsNoBreak when it builds each row
            // title.
            workhourDaysPanel.IsNoBreak = ViewModel.WorkhoursSuggestion.IsCompanyNotUseBreak;
            workhourDaysPanel.SetSource(this, ViewModel.WorkhoursSuggestion.Days);

            // The view model calls OnDayFilledUpDelegate through this handler once a day has been
            // filled in.
            ViewModel.SetDayFilledHandler(OnDayFilledUpDelegate);
        }

        public void ItemInitialize(MidaToWeekdayWorkhourItem<WorkhourDay> view, WorkhourDay source)
        {
            // Without breaks the title is day plus workhours, for example "Mon 8:00-16:00". With
            // breaks the break length is appended.
            if (workhourDaysPanel.IsNoBreak)
            {
                view.Title =
                    $"{source.DisplayDayOfWeek} {source.DisplayWorkhour}";
            }
            else
            {
                view.Title =
                    $"{source.DisplayDayOfWeek} {source.DisplayWorkhour} {source.DisplayBreakLength}";
            }
            // Only expanded days mark the row as selected. A row is never set back to unselected
            // here.
            if (source.IsExpanded)
                view.Selected = true;

            view.From = TimeHelper.DisplayFormat(source.StartTime);
            view.To = TimeHelper.DisplayFormat(source.EndTime);
            view.BreakLength = TimeHelper.DisplayFormat(source.BreakLength);
            view.BreakTime = TimeHelper.DisplayFormat(source.BreakTime);
        }

        /// <summary>
        /// Stores the picked time in the field named by type, then reformats the row field from the
        /// stored value. A type outside the four cases changes no field, but the title and the
        /// total are still refreshed.
        /// </summary>
        public void Changed(
            MidaToWeekdayWorkhourItem<WorkhourDay> view,
            FieldType type,
            TimeSpan time,
            WorkhourDay source)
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
            // Rebuilt in the with-break form, whatever the panel's IsNoBreak setting is.
            view.Title =
                $"{source.DisplayDayOfWeek} {source.DisplayWorkhour} {source.DisplayBreakLength}";

            UpdateTotalHours();
        }

        /// <summary>
        /// The first call creates the dialog, shows it, and limits its height to 288 dp. Later
        /// calls only re-show it if it is not already showing.
        /// </summary>
        public void RequestBreakLength(MidaToWeekdayWorkhourItem<WorkhourDay> item, WorkhourDay source)
        {
            SelectedDayView = item;
            if (breakLengthDialog == null)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity, AlertDialog.ThemeHoloLight);
                builder.SetAdapter(new BreakLengthAdapter(Activity, this.ViewModel.Breaks),
                    (obj, arg) =>
                    {
                        // arg.Which is the tapped position in the adapter. That adapter was built
                        // from ViewModel.Breaks, so the same index selects the matching entry.
                        var workhourDayBreak = ViewModel.Breaks[arg.Which];
                        var day = SelectedDayView?.Source;

                        if (day != null)
                        {
                            day.BreakLength = workhourDayBreak.Value;
                            SelectedDayView.Title = $"{day.DisplayDayOfWeek} {day.DisplayWorkhour} {day.DisplayBreakLength}";
                        }

                        SelectedDayView.BreakLength = TimeHelper.DisplayFormat(workhourDayBreak.Value);

                        UpdateTotalHours();
                    });
                builder.SetNegativeButton(
                    LocalizationManager.Translate("Cancel"),
                    (IDialogInterfaceOnClickListener) null);

                breakLengthDialog = builder.Show();
                breakLengthDialog.Window.SetLayout(
                    ViewGroup.LayoutParams.WrapContent,
                    ValueConverterManager.DpToPx(288));
            }
            else
            {
                if (!breakLengthDialog.IsShowing)
                {
                    breakLengthDialog.Show();
                }
            }
        }

        /// <summary>
        /// Returns silently when the suggestion has no empty days. Otherwise it asks whether to
        /// copy the filled day to the others.
        /// </summary>
        protected void OnDayFilledUpDelegate(FilledUpEventArgs e)
        {
            if (!ViewModel.IsWorkhourSuggestionHasEmptyDays)
                return;

            AlertManager.Show(
                LocalizationManager.Translate("AlertInformation"),
                LocalizationManager.Translate("WouldYouCopyThisToOther"),
                LocalizationManager.Translate("Yes"),
                LocalizationManager.Translate("No"),
                () =>
                {
                    // Yes copies e.Day into the other days, rebuilds every row through this page
                    // as builder, and refreshes the total. No only refreshes the total.
                    ViewModel.AutoFillWorkhourDays(e.Day);
                    workhourDaysPanel.Update(this);
                    UpdateTotalHours();
                },
                UpdateTotalHours);
        }

        /// <summary>
        /// Events are removed before the await. A non-OK status ends the progress, shows the
        /// result's title and error, and stays on the page. An OK status ends the progress and goes
        /// back.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            ViewModel.RemoveAllEvents();

            ProgressManager.Message(LocalizationManager.Translate("Saving"));
            BaseResult result = await ViewModel.SaveWorkhoursSuggestionAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(
                    result.Title,
                result.Error,
                    LocalizationManager.Translate("Ok"));
                return;
            }
            ProgressManager.End();
            NavigationManager.Backward(false);
        }

        protected void WageSection_Click(object sender, EventArgs e)
        {
            ViewModel.RemoveAllEvents();

            ViewModel.PrepareWageCollection();
            NavigationManager.Forward(typeof(SelectWagePage));
        }

        protected void CancelButton_Click(object sender, EventArgs e)
        {
            // The cancel call is not awaited, so navigation starts at once.
            ViewModel.CancelWorkhoursSuggestionAsync();
            NavigationManager.Backward(false);
        }

        public void UpdateTotalHours()
        {
            totalHoursTextView.Text = ViewModel.WorkhoursSuggestion.TotalWeekHoursString;
        }

        /// <summary>
        /// Going back from the page also cancels the suggestion before the base navigation runs.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            ViewModel.CancelWorkhoursSuggestionAsync();

            return base.Backward(showCancelDialog);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            ViewModel.RemoveAllEvents();
        }

        /// <summary>
        /// Must stay paired with UnassignEvents so each handler is added and removed once.
        /// </summary>
        protected override void AssignEvents()
        {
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

        #endregion General
    }
}
