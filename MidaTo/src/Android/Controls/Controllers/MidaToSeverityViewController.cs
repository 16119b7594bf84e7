/*
 * Binds a severity view to an integer data model. The constructor sets the enabled state and then
 * the label and value from the model. After AssignEvents, each value chosen in the view is written
 * to the model's Value, and model alarms show a toast whose action flags the field and asks for it
 * to be scrolled into view; UnAssignEvents removes both handlers.
 */
using MidaTo.Android.Controls;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToSeverityViewController : BaseControlController
    {
        private MidaToFieldSeverityView _field;
        private IIntegerControlDataModel _model;

        public MidaToSeverityViewController(MidaToFieldSeverityView field, IIntegerControlDataModel model)
        {
            _field = field;
            _model = model;

            _field.Enabled = _model.IsEnabled;

            UpdateField();
        }

        /// <summary>
        /// The label is always replaced by the translated LabelKey, even if the view already has
        /// one.
        /// </summary>
        private void UpdateField()
        {
            _field.LabelText = LocalizationManager.Translate(_model.LabelKey);

            _field.Value = _model.Value;
        }

        public override void AssignEvents()
        {
            _field.ValueChanged += Field_ValueChanged;
            _model.Alarm += Model_Alarm;
        }

        /// <summary>
        /// With enforceFormatting the message is a format string whose first placeholder receives
        /// the translated key.
        /// </summary>
        void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            string outputMessage = enforceFormatting ? string.Format(message, LocalizationManager.Translate(key)) : message;

            ToasterManager.Show(ToasterType.Alarm, outputMessage, () => {
                _field.Alarm();
                InvokeViewScrollRequested(_field);
            });
        }

        /// <summary>
        /// The view's new value goes straight into the model.
        /// </summary>
        void Field_ValueChanged(int value)
        {
            _model.Value = value;
        }

        void Model_Alarm(string message)
        {
            ToasterManager.Show(ToasterType.Alarm, message, () => {
                _field.Alarm();
                InvokeViewScrollRequested(_field);
            });
        }

        public override void UnAssignEvents()
        {
            _field.ValueChanged -= Field_ValueChanged;
            _model.Alarm -= Model_Alarm;
        }
    }
}
