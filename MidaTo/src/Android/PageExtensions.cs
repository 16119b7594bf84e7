using System;
using System.Collections.Generic;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android
{
    /// <summary>
    /// Helpers that the pages call on sequences, strings, views, dates and times.
    /// </summary>
    public static class PageExtensions
    {
        #region Sequences and strings

        /// <summary>
        /// Runs the action on every item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Whether the string is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The number of items of the array.
        /// </summary>
        public static int Count(this Array array)
        {
            return array.Length;
        }

        /// <summary>
        /// The item of the array at the given index.
        /// </summary>
        public static object ElementAt(this Array array, int index)
        {
            return array.GetValue(index);
        }

        #endregion

        #region Views

        /// <summary>
        /// Every text view in the view's tree; see <see cref="UIHelper.GetAllTextViewsWithoutButtons"/>.
        /// </summary>
        public static List<TextView> GetAllTextViewsWithoutButtons(this View view)
        {
            return UIHelper.GetAllTextViewsWithoutButtons(view);
        }

        /// <summary>
        /// Every view of the given type in the view's tree.
        /// </summary>
        public static List<T> GetAllViewsByType<T>(this View view) where T : View
        {
            return UIHelper.GetAllViewsByType<T>(view);
        }

        #endregion

        #region Dates and times

        /// <summary>
        /// The date in the app's display format.
        /// </summary>
        public static string DisplayDateFormat(this DateTime time)
        {
            return TimeHelper.DisplayDateFormat(time);
        }

        /// <summary>
        /// The date and time in the app's display format.
        /// </summary>
        public static string DisplayDateFormatWithTime(this DateTime time)
        {
            return TimeHelper.DisplayDateFormatWithTime(time);
        }

        /// <summary>
        /// The date as total hours, in the app's display format.
        /// </summary>
        public static string DisplayDateFormatTotalHours(this DateTime time)
        {
            return TimeHelper.DisplayDateFormatTotalHours(time);
        }

        /// <summary>
        /// The time in the app's display format.
        /// </summary>
        public static string DisplayTimeFormat(this TimeSpan time)
        {
            return TimeHelper.DisplayTimeFormat(time);
        }

        /// <summary>
        /// The time as total hours, in the app's display format.
        /// </summary>
        public static string DisplayTimeFormatTotalHours(this TimeSpan time)
        {
            return TimeHelper.DisplayTimeFormatTotalHours(time);
        }

        /// <summary>
        /// The time in the format of registrations.
        /// </summary>
        public static string DisplayTimeRegistrationFormat(this TimeSpan time)
        {
            return TimeHelper.DisplayTimeRegistrationFormat(time);
        }

        #endregion
    }
}
