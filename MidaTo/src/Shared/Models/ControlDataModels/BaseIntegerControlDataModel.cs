/*
 * Abstract base for integer controls: subclasses store Value and its MinValue and MaxValue bounds,
 * and listeners get a ValueChanged event.
 */
using System;
using System.Runtime.CompilerServices;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseIntegerControlDataModel : BaseControlDataModel, IIntegerControlDataModel
    {
        public abstract int Value { get; set; }
        public abstract int MinValue { get; set; }
        public abstract int MaxValue { get; set; }

        public event Action ValueChanged;
    }
}
