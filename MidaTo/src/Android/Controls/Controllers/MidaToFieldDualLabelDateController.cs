/*
 * Binds a date-time model to a two-value row, with the date in the first value and the time in the
 * second, and forwards row clicks to an optional caller-supplied action. Model alarms become an
 * alarm toast whose action highlights the field and asks the host to scroll to it.
 */
using System;
using MidaTo.Android.Controls.Fields;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldDualLabelDateController : BaseControlController
    {
        IDateTimeControlDataModel _model;
        MidaToFieldDualLabelView _field;
        Action _clickEventAction;

        public MidaToFieldDualLabelDateController(IDateTimeControlDataModel model, MidaToFieldDualLabelView field, Action clickEventAction = null)
        {
            _model = model;
            _field = field;
            _clickEventAction = clickEventAction;

            if (String.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }
            _field.Enabled = _model.IsEnabled;
            // Hidden models use Gone rather than Invisible, so the row takes no layout space.
            _field.Visibility = _model.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            UpdateText();
        }

        private void UpdateText()
        {
            _field.Value1 = _model.DisplayDateValue;
            _field.Value2 = _model.DisplayTimeValue;
        }

        private void Field_RowClicked(object sender, EventArgs e)
        {
            _clickEventAction?.Invoke();
        }

        public override void AssignEvents()
        {
            _field.RowClicked += Field_RowClicked;
            _model.Alarm += Model_Alarm;
        }

        private void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            // With enforceFormatting the message is a format string whose {0} receives the
            // translated key; for example "{0} is required" with key "Date" gives the translated
            // word for Date followed by " is required". Otherwise the message is shown unchanged.
            var alarmMessage = enforceFormatting ? string.Format(message, LocalizationManager.Translate(key)) : message;
            ToasterManager.Show(ToasterType.Alarm, alarmMessage, () =>
            {
                _field.Alarm(true);
                InvokeViewScrollRequested(_field);
            }, 2000);
        }

        public override void UnAssignEvents()
        {
            _field.RowClicked -= Field_RowClicked;
            _model.Alarm -= Model_Alarm;
        }
    }
}
