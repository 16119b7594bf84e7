/*
 * Abstract contract for date-time controls: a settable DateTime bounded by MinValue and MaxValue,
 * plus read-only date, time and combined strings that subclasses format for display.
 */
using System;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseDateTimeControlDataModel : BaseControlDataModel, IDateTimeControlDataModel
    {
        public abstract DateTime DateTime { get; set; }

        public abstract DateTime MinValue {get;set;}
        public abstract DateTime MaxValue { get; set;}

        public abstract string DisplayDateValue { get; }

        public abstract string DisplayTimeValue { get; }

        public abstract string DisplayDateTimeValue { get; }
    }
}
