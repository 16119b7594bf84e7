/*
 * Shows one checkbox row and a read-only instruction text for a form field, and copies the
 * checkbox state back into the SDCheckboxWithExtraDescription it was built from.
 * InitializeContainer inflates the layout, finds both subviews and hooks the checkbox's change
 * event. SetSource relies on those subview fields being set already: it loads the labels, value
 * and instruction, and only then installs the write-back callback. At run time a toggle goes from
 * ValueChanged through OnInputValueCallback to InputValueCallback, which sets
 * source.CheckBoxValue.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Text;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared.Models.Forms.Controls;
using System.Linq;

namespace MidaTo.Android
{
    /// <summary>
    /// Checkbox with a read-only instruction text, bound to an SDCheckboxWithExtraDescription. It
    /// does not implement IValidationField, so it offers no Alarm.
    /// </summary>
    public class DynamicFieldDef7View : Controls.Fields.Dynamic.V2.FormControlBaseView
    {
        /// <summary>
        /// Stays null until SetSource assigns it, and the null-conditional invoke then drops any
        /// change, so nothing is stored before that point.
        /// </summary>
        public System.Action<bool> InputValueCallback;

        MidaToFieldCheckSubView valueCheckSubView;
        MidaToTextView descriptionValueTextView;

        public string ValueTitle
        {
            get { return valueCheckSubView.ValueText; }
            set { valueCheckSubView.ValueText = value; }
        }

        public bool Value
        {
            get { return valueCheckSubView.Value; }
            set { valueCheckSubView.Value = value; }
        }

        public string DescriptionValue
        {
            get { return descriptionValueTextView.Text; }
            // An empty or null instruction hides the text view entirely, so no blank gap is left.
            set { descriptionValueTextView.Text = value; descriptionValueTextView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible; }
        }

        public DynamicFieldDef7View(Context context, SDCheckboxWithExtraDescription source) : base(context)
        {
            SetSource(source);
        }

        /// <summary>
        /// These constructors never call SetSource, so InputValueCallback stays null and toggles
        /// are not stored unless a caller assigns it.
        /// </summary>
        public DynamicFieldDef7View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public DynamicFieldDef7View(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DynamicFieldDef7View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.dynamic_field_def7);

            valueCheckSubView = FindViewById<MidaToFieldCheckSubView>(Resource.Id.valueCheckSubView);
            // The instruction text view is looked up under the descriptionCheckSubView id of the
            // layout.
            descriptionValueTextView = FindViewById<MidaToTextView>(Resource.Id.descriptionCheckSubView);

            // The handler is attached before SetSource sets Value. Any ValueChanged raised during
            // loading finds the callback still null and writes nothing back.
            valueCheckSubView.ValueChanged += ValueCheckSubView_ValueChanged;

            var filters = titleTextView.GetFilters().ToList();
            if(filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            // Existing title filters are kept and a 250 character length limit is added.
            filters.Add(new InputFilterLengthFilter(250));
            titleTextView.SetFilters(filters.ToArray());
        }

        void ValueCheckSubView_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Reads the subview's Value instead of the event arguments, so the callback gets
            // whatever state the subview reports after the change.
            OnInputValueCallback(valueCheckSubView.Value);
        }

        /// <summary>
        /// Protected and virtual, so a subclass can intercept or replace the write-back to the
        /// source.
        /// </summary>
        protected virtual void OnInputValueCallback(bool result)
        {
            InputValueCallback?.Invoke(result);
        }

        void SetSource(SDCheckboxWithExtraDescription source)
        {
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;
            InfoMessage = source.Information;

            ValueTitle = source.CheckBoxLabel;
            Value = source.CheckBoxValue;

            DescriptionValue = source.Instruction;

            // Only the checkbox state is written back. The instruction is display only.
            InputValueCallback = new System.Action<bool>((result) =>
            {
                source.CheckBoxValue = result;
            });
        }
    }
}
