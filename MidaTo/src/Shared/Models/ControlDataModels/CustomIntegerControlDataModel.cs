/*
 * Integer control for a severity value held elsewhere through delegates, with a range fixed by the
 * severity scale at construction and checked in Validate.
 */
using System;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomIntegerControlDataModel : BaseIntegerControlDataModel
    {
        int minValue;
        int maxValue;
        public SeverityType SeverityType { get; set; }

        Action<int> _setValue;
        Func<int> _getValue;

        public CustomIntegerControlDataModel(Action<int> setValue, Func<int> getValue, SeverityType type = SeverityType.ThreeStage)
        {
            _setValue = setValue;
            _getValue = getValue;
            minValue = 1;
            SeverityType = type;
            // The range is 1..5 for the five-stage scale and 1..3 for any other; both bounds stay
            // settable afterwards.
            maxValue = SeverityType == SeverityType.FiveStage ? 5 : 3;


        }

        public override int Value
        {
            get => _getValue();
            set => _setValue(value);
        }

        public override int MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public override int MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        /// <summary>
        /// Fails when the value lies outside MinValue..MaxValue inclusive: on the three-stage scale
        /// 3 passes while 0 and 4 fail. The message is set in every case.
        /// </summary>
        public override bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            message = ViewModelBase.StringService.DoesNotSeemToBeValid;

            if (Value < MinValue || Value > MaxValue)
            {
                return false;
            }
            else
                return true;
        }
    }
}
