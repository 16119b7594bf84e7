/*
 * Extends IControlDataModel with a DateTime value, date, time and combined display strings, and
 * settable MinValue and MaxValue bounds.
 */
using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface IDateTimeControlDataModel : IControlDataModel
    {
        DateTime DateTime { get; set; }

        string DisplayDateValue { get; }

        string DisplayTimeValue { get; }

        string DisplayDateTimeValue { get; }

        DateTime MinValue { get; set; }
        DateTime MaxValue { get; set; }
    }
}
