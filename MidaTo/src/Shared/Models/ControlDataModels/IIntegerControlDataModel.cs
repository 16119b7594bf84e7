/*
 * Extends IIntegerControlDataModel's base with an integer value, settable min and max bounds, and
 * ValueChanged.
 */
using System;
namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface IIntegerControlDataModel : IControlDataModel
    {
        int Value { get; set; }
        int MinValue { get; set; }
        int MaxValue { get; set; }
        event Action ValueChanged;
    }
}
