/*
 * Date-time control that reads and writes its value through delegates and keeps only the required
 * flag and the allowed range locally. DateTime.MinValue serves as the unset value: the three
 * display strings come out empty for it, and Validate treats it as missing when the field is
 * required.
 */
using System;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomDateTimeControlDataModel : BaseDateTimeControlDataModel
    {
        readonly Func<DateTime> _getDate;
        readonly Action<DateTime> _setDate;
        readonly Func<TimeSpan> _getTime;
        readonly Action<TimeSpan> _setTime;

        /// <summary>
        /// Scratch copy of the last value read by a display getter; nothing else reads it.
        /// </summary>
        DateTime dateTime;

        bool isRequired;
        DateTime minValue;
        DateTime maxValue;

        public CustomDateTimeControlDataModel(Func<DateTime> getDate, Action<DateTime> setDate, Func<TimeSpan> getTime, Action<TimeSpan> setTime)
        {
            _getDate = getDate;
            _setDate = setDate;
            _getTime = getTime;
            _setTime = setTime;
        }

        public override DateTime DateTime
        {
            get => _getDate();
            set => _setDate(value);
        }
        public override bool IsRequired
        {
            get => isRequired;
            set => isRequired = value;
        }

        public override string DisplayDateValue
        {
            get
            {
                dateTime = _getDate();

                // An unset date shows as empty text rather than as the earliest representable
                // date.
                if (dateTime != DateTime.MinValue)
                {
                    return TimeHelper.DisplayDateFormat(dateTime);
                }
                else
                    return string.Empty;
            }
        }

        public override string DisplayTimeValue
        {
            get
            {
                dateTime = _getDate();

                if (dateTime != DateTime.MinValue)
                {
                    return TimeHelper.DisplayTimeFormat24(dateTime);
                }
                else
                    return string.Empty;
            }
        }

        public override string DisplayDateTimeValue
        {
            get
            {
                dateTime = _getDate();

                if (dateTime != DateTime.MinValue)
                {
                    return TimeHelper.DisplayDateFormatWithTime(dateTime);
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// MinValue and MaxValue both start at default(DateTime), which equals DateTime.MinValue,
        /// so until MaxValue is raised any set date lies above it and fails Validate.
        /// </summary>
        public override DateTime MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }


        public override DateTime MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        /// <summary>
        /// Fails when required and unset, or when the value lies outside MinValue..MaxValue
        /// inclusive: a value equal to MaxValue passes, one tick later fails. The message is filled
        /// in whether or not validation fails.
        /// </summary>
        public override bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            message = ViewModelBase.StringService.DoesNotSeemToBeValid;

            if ((IsRequired && DateTime == DateTime.MinValue) || DateTime.CompareTo(MinValue) < 0 || DateTime.CompareTo(MaxValue) > 0)
            {
                return false;
            }
            else
                return true;
        }
    }
}
