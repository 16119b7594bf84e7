/*
 * Edits a date, a time or both for a form control, showing each part as a tappable row that the
 * picker option can hide. SetSource stores the model, fills both rows, then subscribes the row and
 * erase handlers. The date row opens a calendar page through NavigationManager. The time row opens
 * a dialog whose result comes back in OnTimeSet, which this view implements. Each pick or erase
 * writes straight into the model with Set and updates the row text; once the parent form is
 * submitted, both rows are disabled and not erasable.
 */
using System;
using global::Android.Widget;
using global::Android.App;
using global::Android.Views;
using MidaTo.Android.Managers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms.ControlsV2;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class DateTimePickerFormControlView : FormControlBaseView, TimePickerDialog.IOnTimeSetListener
    {
        DateTimePickerFormControl currentItem;
        MidaToFieldSelectView dateSection, timeSection;
        MidaToTimePickerDialog timePicker;
        MidaToFrameLayout mainFrameLayout;
        FrameLayout timeContainer;

        public DateTimePickerFormControlView(global::Android.Content.Context context, DateTimePickerFormControl data) : base(context)
        {
            SetSource(data);
        }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.MidaToFormControlDateTimePicker);

            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.MainFrameLayout);

            dateSection = FindViewById<MidaToFieldSelectView>(Resource.Id.dateSectionTextView);
            timeSection = FindViewById<MidaToFieldSelectView>(Resource.Id.timeSectionTextView);
            // One dialog is created per view and reused for every tap; this view is passed as its
            // time-set listener, so picks return through OnTimeSet.
            timePicker = new MidaToTimePickerDialog(Context, 3, this, 0, 0, true);
            timeContainer = FindViewById<FrameLayout>(Resource.Id.timeContainer);
        }

        void SetSource(DateTimePickerFormControl data)
        {
            this.currentItem = data;

            SetModel(currentItem);

            DateSection();
            TimeSection();

            dateSection.RowClicked += DateSection_RowClicked;
            dateSection.EraseClicked += DateSection_EraseClicked;
            timeSection.RowClicked += TimeSection_RowClicked;
            timeSection.EraseClicked += TimeSection_EraseClicked;

            this.SetControlsHeightAndPadding(this.dateSection);
            this.SetControlsHeightAndPadding(this.timeSection);
        }

        protected void DateSection_RowClicked(object sender, EventArgs e)
        {
            // The calendar opens on the stored date, or on today when none is set, and the
            // callback both stores and displays the chosen date.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(currentItem.DateValue?.Date ?? DateTime.Now.Date, async result =>
            {
                this.currentItem.Set(result.Date);
                dateSection.Value = TimeHelper.DisplayDateFormat(result.Date);
            });
        }

        protected void DateSection_EraseClicked(object sender, EventArgs e)
        {
            // DateTime.MinValue is the value this view hands the model when the date is cleared.
            currentItem.Set(DateTime.MinValue);
            dateSection.Value = null;
        }

        protected void TimeSection_RowClicked(object sender, EventArgs e)
        {
            // Preloads the dialog with the stored time, or with the current time of day when none
            // is stored; a stored 14:30 opens at hour 14, minute 30.
            var time = (currentItem.TimeValue.HasValue) ? currentItem.TimeValue.Value : DateTime.Now.TimeOfDay;
            timePicker.UpdateTime(time.Hours, time.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // The callback acts only while the picker view is on screen.
            if (view.IsShown)
            {
                TimeSpan time = new TimeSpan(hourOfDay, minute, 0);
                timeSection.Value = TimeHelper.DisplayTimeFormat(time);

                currentItem.Set(time);

                // Erasability is recomputed after a pick, using the same rule as TimeSection: the
                // field is not required and the parent is not submitted.
                timeSection.IsErasable = !currentItem.Required && !currentItem.IsParentSubmitted;
            }
        }

        protected void TimeSection_EraseClicked(object sender, EventArgs e)
        {
            // A negative one-second span is the value this view hands the model when the time is
            // cleared.
            currentItem.Set(TimeSpan.FromSeconds(-1));
            timeSection.Value = null;
        }

        protected void DateSection()
        {
            // The date row shows for the Date and DateTime options and is hidden for any other
            // option.
            ChangeState((currentItem.PickerOption == DateTimeOption.Date || currentItem.PickerOption == DateTimeOption.DateTime), dateSection);
            // The Select hint appears only on required fields of an unsubmitted form; optional or
            // submitted fields show no hint.
            dateSection.ValueHint = (currentItem.Required && !currentItem.IsParentSubmitted) ? LocalizationManager.Translate("Select") : string.Empty;
            dateSection.Value = (currentItem.DateValue.HasValue) ? TimeHelper.DisplayDateFormat(currentItem.DateValue.Value) : string.Empty;
            dateSection.IsErasable = !currentItem.Required && !currentItem.IsParentSubmitted;
            dateSection.ValueColor = this.Resources.GetColor(Resource.Color.primaryTextColor);
            dateSection.Enabled = !currentItem.IsParentSubmitted;
        }

        protected void TimeSection()
        {
            // Hides the whole time container, not just the row, when the option is neither Time
            // nor DateTime.
            ChangeState((currentItem.PickerOption == DateTimeOption.Time || currentItem.PickerOption == DateTimeOption.DateTime), timeContainer);
            timeSection.ValueHint = (currentItem.Required && !currentItem.IsParentSubmitted) ? LocalizationManager.Translate("Select") : string.Empty;
            timeSection.Value = (currentItem.TimeValue.HasValue) ? TimeHelper.DisplayTimeFormat(currentItem.TimeValue.Value) : string.Empty;
            timeSection.IsErasable = !currentItem.Required && !currentItem.IsParentSubmitted;
            timeSection.ValueColor = this.Resources.GetColor(Resource.Color.primaryTextColor);
            timeSection.Enabled = !currentItem.IsParentSubmitted;
        }

        protected void ChangeState(bool isAvailable, View section)
        {
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetControlsHeightAndPadding(MidaToFieldSelectView fieldSelectSection)
        {
            // Both the row and its inner input stack row are forced to 44dp high, and the input
            // part gets 8dp of left padding.
            var height = ValueConverterManager.DpToPx(44);
            fieldSelectSection.LayoutParameters.Height = height;

            var inputContainer = (View)fieldSelectSection.FindViewById<MidaToStackRowView>(Resource.Id.inputFieldStackRowView);
            inputContainer.LayoutParameters.Height = ValueConverterManager.DpToPx(44);

            var padding = ValueConverterManager.DpToPx(8);
            inputContainer.SetPadding(padding, 0, 0 , 0);
        }
    }
}
