using System;

using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.Models.ControlDataModels
{
    /// <summary>
    /// Base contract for every form control model. It covers visibility, required state, order,
    /// label, alarms and validation.
    /// </summary>
    public interface IControlDataModel
    {
        string Tag { get; set; }
        bool IsRequired { get; set; }
        bool IsVisible { get; set; }
        bool IsVisibleRequired { get; set; }
        bool IsEnabled { get; set; }

        int Order { get; set; }

        string Label { get; set; }
        string LabelKey { get; set; }

        RUHControlType Type { get; set; }

        event Action EnabledChanged;
        event Action VisibleChanged;
        event OnAlarm Alarm;

        /// <summary>
        /// Parameters match OnAlarm, so the arguments can be passed on to the Alarm event
        /// unchanged.
        /// </summary>
        void SetAlarm(string message = "", string key = "", bool forceFormat = false);

        /// <summary>
        /// Value will never be invalid if IsVisibleRequired is false. There the additional validation
        /// is used, and the result will always be true.
        /// 
        /// For better control on the behavior of the platform dependant ControlDataModel, use the event solution
        /// on the firing model.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="labelKey"></param>
        /// <returns></returns>
        bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false);
    }

    /// <summary>
    /// Every parameter has a default, so handlers can be invoked with no arguments at all.
    /// </summary>
    public delegate void OnAlarm(string message = "", string key = "", bool enforceFormatting = false);
}
