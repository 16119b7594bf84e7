/*
 * Binds a single-line text view to a text data model in both directions. The constructor pushes
 * label, visibility, enabled state, hint, maximum length and current text into the view. After
 * AssignEvents, edits in the view are copied into the model's Text and the model's TextChanged
 * copies its Text back into the view; model alarms show a toast that flags the field and scrolls
 * to it.
 */
using global::Android.Text;
using MidaTo.Android.Controls;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldSinglelineEditController : BaseControlController
    {
        private MidaToFieldSingleLineEditView _field;
        private ITextControlDataModel _model;

        public MidaToFieldSinglelineEditController(MidaToFieldSingleLineEditView field, ITextControlDataModel model)
        {
            _field = field;
            _model = model;

            // A label already set on the view is kept.
            if (string.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }

            _field.Visibility = _model.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            _field.Enabled = _model.IsEnabled;
            // Optional fields get no hint at all.
            _field.ValueHint = _model.IsRequired ? LocalizationManager.Translate("Enter") : null;
            _field.MaxLength = model.MaxLength;
            UpdateText();
        }

        /// <summary>
        /// Used both at construction and whenever the model raises TextChanged.
        /// </summary>
        private void UpdateText()
        {
            _field.Value = _model.Text;
        }

        public override void AssignEvents()
        {
            _field.ValueChanged += Field_ValueChanged;
            _model.TextChanged += UpdateText;
            _model.Alarm += Model_Alarm;
        }

        /// <summary>
        /// With enforceFormatting the translated key is inserted into message as its first format
        /// argument.
        /// </summary>
        void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            string outputMessage = enforceFormatting ?  string.Format(message, LocalizationManager.Translate(key)) : message;

            ToasterManager.Show(ToasterType.Alarm, outputMessage, () => {
                _field.Alarm();
                InvokeViewScrollRequested(_field);
            });
        }

        /// <summary>
        /// Each change copies the view's whole value into the model.
        /// </summary>
        void Field_ValueChanged(object sender, TextChangedEventArgs e)
        {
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
