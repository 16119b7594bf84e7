/*
 * Shows a comment list model as a single select-style row with an Add button. Clicking either the
 * row or the button opens the comments page, and while events are assigned, list changes in the
 * model refresh the displayed text.
 */
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Android.Pages.Mobile.RUH;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldCommentController : BaseControlController
    {
        MidaToFieldSelectViewWithButton _field;
        ICommentControlDataModel _model;

        public MidaToFieldCommentController(MidaToFieldSelectViewWithButton field, ICommentControlDataModel model)
        {
            _field = field;
            _model = model;

            if (string.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }

            _field.SetButtonTitleLocalizationKey("Add");
            // The button appears only when the model allows adding and Items is non-null and
            // empty; a null Items compares as not equal to zero, so the button stays hidden.
            _field.IsShownFieldButton = _model.Items?.Count == 0 && _model.AllowAddComment;
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            _field.Value = _model.DisplayValue;
        }

        public override void AssignEvents()
        {
            _field.RowClicked += Field_RowClicked;
            _field.ButtonClicked += Field_RowClicked;
            _model.ListChanged += _model_ListChanged;
        }

        private void _model_ListChanged()
        {
            UpdateDisplay();
        }

        public override void UnAssignEvents()
        {
            _field.RowClicked -= Field_RowClicked;
            _field.ButtonClicked -= Field_RowClicked;
            _model.ListChanged -= _model_ListChanged;
        }

        private void Field_RowClicked(object sender, System.EventArgs e)
        {
            NavigationManager.Forward(typeof(RUHCommentsPage));
        }
    }
}
