/*
 * Two-way binding between a check field and a boolean data model. The constructor copies the
 * label, enabled state and value from the model into the field. Once AssignEvents has run, every
 * checked change is written back to the model.
 */
using System;
using global::Android.App;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldCheckViewController : BaseControlController
    {
        MidaToFieldCheckView _field;
        IBooleanControlDataModel _model;

        public MidaToFieldCheckViewController(MidaToFieldCheckView field, IBooleanControlDataModel model)
        {
            _field = field;
            _model = model;
            UpdateField();
        }

        private void UpdateField()
        {
            // A label already set on the field is kept; only an empty one is filled from the
            // model's translated key.
            if (String.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }

            _field.Enabled = _model.IsEnabled;
            _field.Value = _model.Value;
        }

        public override void AssignEvents()
        {
            _field.ValueChanged += Field_ValueChanged;
        }

        public override void UnAssignEvents()
        {
            _field.ValueChanged -= Field_ValueChanged;
        }

        private void Field_ValueChanged(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            _model.Value = _field.Value;
        }
    }
}
