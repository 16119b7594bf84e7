/*
 * Location control that keeps no point of its own: reads and writes of LocationPoint go straight
 * to the getter and setter delegates given to the constructor.
 */
using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomLocationPointControlDataModel : BaseLocationPointControlDataModel
    {
        readonly Func<LocationPoint> _getPoint;
        readonly Action<LocationPoint> _setPoint;

        public CustomLocationPointControlDataModel(Func<LocationPoint> getPoint, Action<LocationPoint> setPoint)
        {
            _getPoint = getPoint;
            _setPoint = setPoint;
        }

        public override LocationPoint LocationPoint
        {
            get => _getPoint();
            set => _setPoint(value);
        }
    }
}
