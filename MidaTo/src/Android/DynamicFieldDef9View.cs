/*
 * Edits a machine model's hours-used and odometer readings in two numeric text boxes, writing each
 * edit back to the model as a string. InitializeContainer finds the two labels and two edit boxes
 * and gives both boxes a NumberBoundFilter(0, int.MaxValue) and numeric input. It also hooks their
 * TextChanged events and sets a translated title. SetSource hides the top section, fills the
 * labels and current readings from the model, then installs the callbacks that store new text in
 * source.Hours and source.Km. This class does not implement IValidationField and has no Alarm.
 */
using System;
using System.Linq;

using global::Android.Content;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using MidaTo.Shared.Models.Forms.Controls;
using global::Android.Widget;
using MidaTo.Android.Controls.Filters;

namespace MidaTo.Android
{
    public class DynamicFieldDef9View : Controls.Fields.Dynamic.V2.FormControlBaseView
    {
        /// <summary>
        /// These receive the box's raw text, not a parsed number, and it is passed to the model
        /// unchanged.
        /// </summary>
        public System.Action<string> InputHoursUsedValueCallback;
        public System.Action<string> InputOdometerValueCallback;

        MidaToTextView hoursUsedValueTextView;
        MidaToTextView odometerValueTextView;
        MidaToEditText hoursUsedValueEditText;
        MidaToEditText odometerValueEditText;

        public string HoursUsedValue
        {
            get { return hoursUsedValueEditText.Text; }
            set { hoursUsedValueEditText.Text = value; }
        }

        public string OdometerValue
        {
            get { return odometerValueEditText.Text; }
            set { odometerValueEditText.Text = value; }
        }

		public DynamicFieldDef9View(Context context, SDMachine source) : base(context)
		{
            SetSource(source);
		}

		public DynamicFieldDef9View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){}
		public DynamicFieldDef9View(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public DynamicFieldDef9View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.dynamic_field_def9);

            hoursUsedValueTextView = FindViewById<MidaToTextView>(Resource.Id.hoursUsedValueTextView);
            odometerValueTextView = FindViewById<MidaToTextView>(Resource.Id.odometerValueTextView);
            hoursUsedValueEditText = FindViewById<MidaToEditText>(Resource.Id.hoursUsedValueEditText);
            odometerValueEditText = FindViewById<MidaToEditText>(Resource.Id.odometerValueEditText);

            // Both boxes get the same setup: a bound filter over 0..int.MaxValue, a numeric input
            // class and a NumericKeyboardTransformationMethod.
            hoursUsedValueEditText.AddInputFilter(new NumberBoundFilter(0, int.MaxValue));
            hoursUsedValueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
            hoursUsedValueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

            odometerValueEditText.AddInputFilter(new NumberBoundFilter(0, int.MaxValue));
            odometerValueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
            odometerValueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();

            // Each box reports to its own handler, so hours and odometer edits never cross over.
            hoursUsedValueEditText.TextChanged += HoursUsedValueEditText_TextChanged;
            odometerValueEditText.TextChanged += OdometerValueEditText_TextChanged;

            var filters = titleTextView.GetFilters().ToList();
            if(filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            // Appends a 250-character limit to the title's existing filters.
            filters.Add(new InputFilterLengthFilter(250));
            titleTextView.SetFilters(filters.ToArray());

            // The title comes from a fixed localization key, not from the model; SetSource never
            // assigns Title.
            Title = LocalizationManager.Translate("UpdateMachine");

        }

        protected virtual void OnInputHoursUsedValueCallback(string result)
        {
            InputHoursUsedValueCallback?.Invoke(result);
        }

        protected virtual void OnInputOdometerValueCallback(string result)
        {
            InputOdometerValueCallback?.Invoke(result);
        }

        void HoursUsedValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnInputHoursUsedValueCallback(hoursUsedValueEditText.Text);
        }

        void OdometerValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnInputOdometerValueCallback(odometerValueEditText.Text);
        }

        void SetSource(SDMachine source)
        {
            // HideTopSection runs before any field is filled, and no title, pictures or info text
            // are taken from this model.
            HideTopSection();

            FieldId = source.Id;
            // The labels come from the model, so the captions for the two readings vary with the
            // source.
            hoursUsedValueTextView.Text = source.LabelHours;
            odometerValueTextView.Text = source.LabelKm;
            // The readings are loaded before the callbacks exist, so the TextChanged raised by
            // these assignments reaches a null callback and does not rewrite source.
            HoursUsedValue = source.Hours;
            OdometerValue = source.Km;

            // Each closure writes the text unchanged into the same model object that was passed to
            // the constructor.
            InputHoursUsedValueCallback = new System.Action<string>((result) =>
            {
                source.Hours = result;
            });

            InputOdometerValueCallback = new System.Action<string>((result) =>
            {
                source.Km = result;
            });
		}
	}
}
