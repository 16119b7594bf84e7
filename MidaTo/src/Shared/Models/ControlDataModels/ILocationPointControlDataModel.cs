/*
 * Extends IControlDataModel with a settable LocationPoint and a LocationPointChanged event.
 */
using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface ILocationPointControlDataModel : IControlDataModel
    {
        LocationPoint LocationPoint { get; set; }

        event Action LocationPointChanged;
    }
}
