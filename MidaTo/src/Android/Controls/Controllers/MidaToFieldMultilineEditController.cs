/*
 * Two-way text binding between a multiline edit field and a text model. The constructor copies the
 * label, visibility, enabled state, hint, length limit and text. After AssignEvents, edits flow to
 * the model and model text changes flow back to the field. Model alarms become toasts that mark
 * the field and request a scroll.
 */
using System;
using global::Android.App;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Android.Enums;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldMultilineEditController : BaseControlController
    {
        MidaToFieldMultiLineEditView _field;
        ITextControlDataModel _model;

        public MidaToFieldMultilineEditController(MidaToFieldMultiLineEditView field, ITextControlDataModel model)
        {
            _field = field;
            _model = model;

            if (String.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }
            _field.Visibility = _model.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            _field.Enabled = _model.IsEnabled;
            // Only required fields get the translated "Enter" hint; optional ones have none.
            _field.ValueHint = _model.IsRequired ? LocalizationManager.Translate("Enter") : null;
            _field.MaxLength = _model.MaxLength;
            UpdateText();
        }

        private void UpdateText()
        {
            _field.Value = _model.Text;
        }

        public override void AssignEvents()
        {
            _field.ValueChanged += Field_ValueChanged;
            // UpdateText is subscribed directly, so every TextChanged from the model overwrites
            // the field's value with the model's Text.
            _model.TextChanged += UpdateText;
            _model.Alarm += Model_Alarm;
        }

        private void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            var alarmMessage = enforceFormatting ? string.Format(message, LocalizationManager.Translate(key)) : message;
            ToasterManager.Show(ToasterType.Alarm, alarmMessage, () => {
                _field.Alarm(true);
                InvokeViewScrollRequested(_field);
            }, 2000);
        }

        private void Field_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the whole field value into the model on each change event.
            _model.Text = _field.Value;
        }

        public override void UnAssignEvents()
        {
            _field.ValueChanged -= Field_ValueChanged;
            _model.TextChanged -= UpdateText;
            _model.Alarm -= Model_Alarm;
        }
    }
}
