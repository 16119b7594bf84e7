/*
 * Connects a multi-lookup model to a select row. The row shows the model's display value, a click
 * opens a searchable multi-select page over the model's items, and an erase button clears the
 * selection. The model owns the selection: the page only reports positions, reselect requests and
 * search terms back through callbacks, and SelectionChanged keeps the row text current. Model
 * alarms are shown as toasts that highlight the field and request a scroll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.App;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using MidaTo.Android.Adapters;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Android.Controls.Fields.Dynamic.V2.Adapters;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldMultiSelectViewController : BaseControlController
    {
        private readonly MidaToFieldSelectView _field;
        private readonly IMultiLookupControlDataModel _model;
        List<int> selectedIds = new List<int>();

        public MidaToFieldMultiSelectViewController(MidaToFieldSelectView field, IMultiLookupControlDataModel model)
        {
            _field = field;
            _model = model;

            // The model starts marked dirty and not retaining its selection; the erase handler
            // returns it to this same state.
            _model.CollectionDirty = true;
            _model.RetainSelection = false;

            var count = _model.Items.Count;

            if (String.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }
            // Erasing is offered only for an optional, enabled field; a required field gets the
            // translated "Select" hint instead.
            _field.IsErasable = !_model.IsRequired && _model.IsEnabled;
            _field.Value = model.DisplayValue;
            _field.Enabled = _model.IsEnabled;
            _field.ValueHint = _model.IsRequired ? LocalizationManager.Translate("Select") : null;
        }

        public override void AssignEvents()
        {
            _field.RowClicked += Field_RowClicked;
            _model.Alarm += Model_Alarm;
            _field.EraseClicked += Field_EraseClicked;
            _model.SelectionChanged += Model_SelectionChanged;
        }

        private void Model_SelectionChanged()
        {
            _field.Value = _model.DisplayValue;
        }

        private void Field_EraseClicked(object sender, EventArgs e)
        {
            // Clears the selection through the model, then leaves CollectionDirty and
            // RetainSelection as the constructor set them.
            _model.Select(-1);
            _model.Flush();
            _model.RetainSelection = false;
            _model.CollectionDirty = true;
        }

        private void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            var alarmMessage = enforceFormatting ? string.Format(message, LocalizationManager.Translate(key)) : message;
            ToasterManager.Show(ToasterType.Alarm, alarmMessage, () => {
                _field.Alarm(true);
                InvokeViewScrollRequested(_field);
            }, 2000);
        }

        public override void UnAssignEvents()
        {
            _field.RowClicked -= Field_RowClicked;
            _model.Alarm -= Model_Alarm;
            _field.EraseClicked -= Field_EraseClicked;
            _model.SelectionChanged -= Model_SelectionChanged;
        }

        private void Field_RowClicked(object sender, EventArgs e)
        {
            // With no items there is nothing to pick, so the page is not opened.
            if (_model.Items.Count == 0)
            {
                return;
            }

            Action<int> onSelect = (position) =>
            {
                _model.Select(position);
            };

            // Reselect empties the model's selection with Flush and clears its search term.
            Action onReselect = () =>
            {
                _model.Flush();
                _model.SearchTerm = string.Empty;
            };


            // Each new search term is stored on the model before its Items are returned, so the
            // page shows whatever Items the model exposes after the term is set.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                _model.SearchTerm = searchTerm;
                return _model.Items;
            };

            var adapter = new UniversalMultiSelectAdapter(BaseManager.CurrentActivity, _model.Items);
            NavigationManager.ForwardToUniversalMultiSelectPage(onSelect, onReselect, adapter, searchTermCallback, okButtonText: LocalizationManager.Translate("Save"));
        }
    }
}
