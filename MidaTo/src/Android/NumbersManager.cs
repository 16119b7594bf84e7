/*
 * Converts numbers to and from strings. Formatting uses the app's configured culture, while
 * parsing reads int and double text in the invariant culture and treats a comma as a decimal point
 * for doubles.
 */
using System;
using System.Globalization;
using MidaTo.Shared;

namespace MidaTo.Android
{
    public static class NumbersManager
    {
        /// <summary>
        /// An en-US culture whose decimal separator is a comma, built once by the static
        /// constructor.
        /// </summary>
        public static CultureInfo CultureNumberDecimalSeparatorComma { get; set; }

        static NumbersManager()
        {
            var customCulture = CultureInfo.CreateSpecificCulture("en-US");
            customCulture.NumberFormat.NumberDecimalSeparator = ",";
            NumbersManager.CultureNumberDecimalSeparatorComma = customCulture;
        }

        public static string Convert<T>(T value) where T : IFormattable
        {
			return System.Convert.ToString(value, Settings.Instance.Culture);
        }

        public static T Convert<T>(this string value) where T : struct
        {
            // Only int and double are supported; any other type, or text that fails to parse,
            // yields default(T), so "abc" gives 0 just as "0" does.
            if (typeof(T) == typeof(int))
            {
                int intValue;
                if (Int32.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
                {
                    return (T)((object)intValue);
                }
            }
            else if (typeof(T) == typeof(double))
            {
                // Every comma becomes a dot, so "3,5" parses as 3.5, but "1,000" becomes 1.0 here
                // while the int branch reads it as 1000.
                if (!string.IsNullOrEmpty(value)) value = value.Replace(',', '.');

                double doubleValue;
                if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue))
                {
                    return (T)((object)doubleValue);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Uses the same parsing rules as Convert, but a failed parse or an unsupported type
        /// returns null instead of zero.
        /// </summary>
        public static T? ConvertToNullable<T>(this string value) where T : struct
        {
            if (typeof(T) == typeof(int))
            {
                int intVal;
                if (Int32.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out intVal))
                {
                    return (T)((object)intVal);
                }
                return null;
            }
            else if (typeof(T) == typeof(double))
            {
                if (!string.IsNullOrEmpty(value)) value = value.Replace(',', '.');

                double doubleVal;
                if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleVal))
                {
                    return (T)((object)doubleVal);
                }
                return null;
            }
            return null;
        }
    }
}
