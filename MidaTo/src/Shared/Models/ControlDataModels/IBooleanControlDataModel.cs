using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface IBooleanControlDataModel : IControlDataModel
    {
        /// <summary>
        /// Raised when Value changes, so listeners can react to the new state.
        /// </summary>
        event Action ValueChanged;

        /// <summary>
        /// Is property value is true or false
        /// </summary>
        bool Value { get; set; }
    }
}
