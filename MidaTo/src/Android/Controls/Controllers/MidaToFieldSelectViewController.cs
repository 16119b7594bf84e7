/*
 * Connects a lookup field view to its lookup data model so that the field shows and edits the
 * model's selection. The constructor copies the model's visibility, label, display value, enabled
 * state, erase rule and hint into the view once. AssignEvents and UnAssignEvents add and remove
 * matching handlers, so they are meant to be called in pairs. A row click opens the universal
 * select page with callbacks that write the chosen position, search term and refreshed items back
 * through the model. When the model reports a new selected index, the field's shown value is
 * refreshed from DisplayValue.
 */
using System;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Controls;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldSelectViewController : BaseControlController
    {
        private MidaToFieldSelectView _field;
        private ILookupControlDataModel _model;

        /// <summary>
        /// allowErase can only switch erasing off; it cannot make a required or disabled field
        /// erasable.
        /// </summary>
        public MidaToFieldSelectViewController(MidaToFieldSelectView field, ILookupControlDataModel model, bool allowErase = true)
        {
            _field = field;
            _model = model;

            if (_model.IsVisible == false)
            {
                _field.Visibility = global::Android.Views.ViewStates.Gone;
            }
            else
            {
                _field.Visibility = global::Android.Views.ViewStates.Visible;
            }

            // A label already set on the view is kept, and only an empty one is filled from the
            // model's translated LabelKey.
            if (string.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }

            _field.Value = model.DisplayValue;

            _field.Enabled = _model.IsEnabled;

            // Example: allowErase true, IsRequired false and IsEnabled true give an erasable
            // field, while a required field never gets the erase button.
            _field.IsErasable = allowErase && _model.IsRequired == false && _model.IsEnabled;
            
            // Only required fields get a hint: the model's own HintValue when AllowedHintChange is
            // set, otherwise the translated "Select" text.
            if (_model.IsRequired)
            {
                _field.ValueHint = _model.AllowedHintChange ? _model.HintValue : LocalizationManager.Translate("Select");
            }
            else
            {
                _field.ValueHint = string.Empty;
            }
        }

        private void Model_ListChanged()
        {
        }

        void Field_RowClicked(object sender, EventArgs e)
        {
            // With no items the select page is not opened and the click does nothing.
            if (_model.Items.Count == 0)
            {
                return;
            }

            // Marks the model's collection dirty before handing back its current items.
            var pulser = new PulseUpdateCallback(() =>
            {
                _model.CollectionDirty = true;
                return _model.Items;
            });

            // Awaits the model's refresh and shows an alert with the result's title and error on
            // any status other than OK, but returns the model's items in both cases.
            var updateCallback = new RefreshCallback(async () =>
            {
                var result = await _model.RefreshAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null); //Notify
                }

                return _model.Items;
            });

            // The position picked on the select page becomes the model's SelectedIndex.
            var selectionCallback = new Action<int>((position) => {
                _model.SelectedIndex = position;
            });

            var searchableCallback = new SearchTermCallback(searchTerm => {
                _model.SearchTerm = searchTerm;
                return _model.Items;
            });

            // The adapter gets its own list of the items as INamed, plus SelectedId so the current
            // choice can be marked.
            IUpdateAll adapter = new UniversalSelectAdapter(BaseManager.CurrentActivity, new System.Collections.Generic.List<Shared.Models.INamed>(_model.Items), Resource.Layout.universal_region_select) { SelectedId = _model.SelectedId };
            NavigationManager.ForwardToUniversalSelectPage(
                selectionCallback,
                adapter,
                searchableCallback,
                updateCallback, null, _model.PushListener, pulser, "");
        }

        void Model_EnabledChanged()
        {
            _field.Enabled = _model.IsEnabled;
        }

        /// <summary>
        /// With enforceFormatting the message is a format string and the translated key fills its
        /// first placeholder, for example "{0} is required" with key "Name"; the toast's action
        /// flags the field and asks for it to be scrolled into view.
        /// </summary>
        private void Model_Alarm(string message = "", string key = "", bool enforceFormatting = false)
        {
            string outputMessage = enforceFormatting ? string.Format(message, LocalizationManager.Translate(key)) : message;
            ToasterManager.Show(ToasterType.Alarm, outputMessage, () => {
                _field.Alarm();
                InvokeViewScrollRequested(_field);
            });
        }

        /// <summary>
        /// Every handler added here is removed in UnAssignEvents; calling this twice without
        /// removing them would run each handler twice.
        /// </summary>
        public override void AssignEvents()
        {
            _field.RowClicked += Field_RowClicked;
            _model.ListChanged += Model_ListChanged;
            _model.EnabledChanged += Model_EnabledChanged;
            _model.Alarm += Model_Alarm;
            _field.EraseClicked += _field_EraseClicked;
            _model.SelectedIndexChanged += _model_SelectedIndexChanged;
        }

        private void _model_SelectedIndexChanged()
        {
            _field.Value = _model.DisplayValue;
        }

        private void _field_EraseClicked(object sender, EventArgs e)
        {
            // Index -1 clears the selection.
            _model.SelectedIndex = -1;
        }

        public override void UnAssignEvents()
        {
            _field.RowClicked -= Field_RowClicked;
            _model.ListChanged -= Model_ListChanged;
            _model.EnabledChanged -= Model_EnabledChanged;
            _model.Alarm -= Model_Alarm;
            _field.EraseClicked -= _field_EraseClicked;
            _model.SelectedIndexChanged -= _model_SelectedIndexChanged;
        }
    }
}
