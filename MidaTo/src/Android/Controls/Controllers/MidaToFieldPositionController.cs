/*
 * Keeps a position field in step with a location model. The field shows the model's coordinates,
 * or is erased when there are none. Its set-position button opens a GPS page, and a point chosen
 * on the map there is written back to the model. While events are assigned, LocationPointChanged
 * refreshes the field.
 */
using System;
using global::Android.App;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.ControlDataModels;

namespace MidaTo.Android.Controls.Controllers
{
    public class MidaToFieldPositionController : BaseControlController
    {
        MidaToFieldPositionView _field;
        ILocationPointControlDataModel _model;

        public MidaToFieldPositionController(MidaToFieldPositionView field, ILocationPointControlDataModel model)
        {
            _field = field;
            _model = model;
            if (String.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }
            UpdateField();
        }

        public override void AssignEvents()
        {
            _field.SetPositionClicked += SetPositionClicked;
            _model.LocationPointChanged += UpdateField;
        }

        public override void UnAssignEvents()
        {
            _field.SetPositionClicked -= SetPositionClicked;
            _model.LocationPointChanged -= UpdateField;
        }

        private void UpdateField()
        {
            // Editability is refreshed on every update, not only at construction.
            _field.CanEdit = _model.IsEnabled;
            LocationPoint location = _model.LocationPoint;
            if (location != null)
            {
                _field.SetCoordinates(location.Lat, location.Lon);
            }
            else
            {
                _field.Erase();
            }
        }

        private void SetPositionClicked(object sender, EventArgs e)
        {
            // The page receives the current point and whether editing is allowed. A result is
            // stored only when selectedFromMap is true, and one that is not a LocationPoint
            // becomes null through the as cast.
            NavigationManager.ForwardToUniversalGPSPage(new OnUniversalMapCallback((LocationBase result, bool selectedFromMap) =>
            {
                if (selectedFromMap)
                {
                    _model.LocationPoint = result as LocationPoint;
                }
            }), _model.LocationPoint, _model.IsEnabled);
        }
    }
}
