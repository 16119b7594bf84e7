/*
 * Edits the time and distance values of a MachineTimeDistanceFormControl through two numeric text
 * fields. InitializeContainer finds the views, sets numeric input and filters, and hooks each
 * field's TextChanged. SetSource needs those views: it fills labels and text from the model, then
 * installs callbacks that parse the text back into the model. Typing runs TextChanged, then the
 * protected On...Callback method, then the callback, which writes ValueTime or ValueDistance.
 * double.MinValue marks "no value" both when the fields are filled and when they are parsed.
 */
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class MachineTimeDistanceFormControlView : FormControlBaseView
    {
        /// <summary>
        /// These are public fields, so SetSource's assignment replaces any earlier callback rather
        /// than adding to it. Either one may be null.
        /// </summary>
        public Action<string> InputHoursUsedValueCallback;
        public Action<string> InputOdometerValueCallback;

        MidaToTextView hoursUsedValueTextView;
        MidaToTextView odometerValueTextView;
        MidaToEditText hoursUsedValueEditText;
        MidaToEditText odometerValueEditText;
        MidaToStackTableView stackTableView;
        MidaToFrameLayout mainFrameLayout;

        /// <summary>
        /// Both read and write the edit text directly. Setting either one raises TextChanged and so
        /// runs the matching callback.
        /// </summary>
        public string HoursUsedValue { get => this.hoursUsedValueEditText.Text; set => this.hoursUsedValueEditText.Text = value; }
        public string OdometerValue { get => this.odometerValueEditText.Text; set => this.odometerValueEditText.Text = value; }

        public MachineTimeDistanceFormControlView(Context context, MachineTimeDistanceFormControl source) : base(context)
        {
            this.SetSource(source);
        }

        protected override void InitializeContainer(int id)
        {
            // The id argument is not used; this view always loads its own layout.
            base.InitializeContainer(Resource.Layout.Fields_Dynamic_V2_MachineTimeDistanceFormControlView);

            this.stackTableView = base.FindViewById<MidaToStackTableView>(Resource.Id.MidaToStackTableView);
            this.mainFrameLayout = base.FindViewById<MidaToFrameLayout>(Resource.Id.mainFrame);
            this.hoursUsedValueTextView = base.FindViewById<MidaToTextView>(Resource.Id.HoursUsedValueTextView);
            this.odometerValueTextView = base.FindViewById<MidaToTextView>(Resource.Id.OdometerValueTextView);
            this.hoursUsedValueEditText = base.FindViewById<MidaToEditText>(Resource.Id.HoursUsedValueEditText);
            this.odometerValueEditText = base.FindViewById<MidaToEditText>(Resource.Id.OdometerValueEditText);

            this.hoursUsedValueEditText.AddInputFilter(new DecimalDigitsInputFilter(9, 2, true));
            this.hoursUsedValueEditText.InputType = InputTypes.ClassNumber;
            this.hoursUsedValueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
            this.odometerValueEditText.AddInputFilter(new DecimalDigitsInputFilter(9, 2, true));
            this.odometerValueEditText.InputType = InputTypes.ClassNumber;
            this.odometerValueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

            this.hoursUsedValueEditText.TextChanged += HoursUsedValueEditText_TextChanged;
            this.odometerValueEditText.TextChanged += OdometerValueEditText_TextChanged;

            // The title's existing filters are copied so that the 250-character length limit is
            // added alongside them rather than replacing them.
            var titleFilters = this.titleTextView.GetFilters().ToList();
            if (titleFilters == null)
            {
                titleFilters = new List<IInputFilter>();
            }
            titleFilters.Add(new InputFilterLengthFilter(250));
            this.titleTextView.SetFilters(titleFilters.ToArray());
        }

        protected virtual void OnInputHoursUsedValueCallback(string result)
        {
            // The delegate is copied to a local before the null check, so the value that was
            // checked is the one invoked.
            Action<string> target = this.InputHoursUsedValueCallback;
            if (target != null)
            {
                target(result);
            }
        }
        protected virtual void OnInputOdometerValueCallback(string result)
        {
            Action<string> target = this.InputOdometerValueCallback;
            if (target != null)
            {
                target(result);
            }
        }

        private void HoursUsedValueEditText_TextChanged(object sender, TextChangedEventArgs e) => this.OnInputHoursUsedValueCallback(this.hoursUsedValueEditText.Text);
        private void OdometerValueEditText_TextChanged(object sender, TextChangedEventArgs e) => this.OnInputOdometerValueCallback(this.odometerValueEditText.Text);

        void SetSource(MachineTimeDistanceFormControl source)
        {
            base.SetModel(source);

            HideIcons();
            DecorateTitle();

            this.FieldId = source.Id;

            this.hoursUsedValueTextView.Text = source.LabelTime;
            this.odometerValueTextView.Text = source.LabelDistance;
            // double.MinValue shows as empty text; any other value is shown with double.ToString
            // in the current culture. On the first call the callbacks are still null, so filling
            // the fields here does not write back to the model.
            this.HoursUsedValue = source.ValueTime == double.MinValue ? string.Empty : source.ValueTime.ToString();
            this.OdometerValue = source.ValueDistance == double.MinValue ? string.Empty : source.ValueDistance.ToString();

            this.InputHoursUsedValueCallback = (result) => {
                // Text that TryParse rejects, including empty text, is stored as double.MinValue,
                // so clearing the field clears the value. For example, typing 12 stores 12.0.
                var timeDouble = double.TryParse(result, out var tintVal) ? tintVal : double.MinValue;
                source.ValueTime = timeDouble;
            };
            this.InputOdometerValueCallback = (result) =>
            {
                var odometerDouble = double.TryParse(result, out var tintVal) ? tintVal : double.MinValue;
                source.ValueDistance = odometerDouble;
            };
        }

        void DecorateTitle()
        {
            // Applies the same background and 8 dp top padding as the headline control, on the
            // base view's top section.
            this.topSection.SetBackgroundResource(Resource.Color.machinetimienoodometer_content_background);
            this.topSection.SetPadding(0, ValueConverterManager.DpToPx(8), 0, 0);
        }
    }
}
