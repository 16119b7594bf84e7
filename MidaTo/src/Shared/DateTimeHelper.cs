/*
 * Calendar helpers for Monday-first week and month grids, ordinal suffixes and week numbers. Month
 * and day names, GetFirstAndLastDayOfWeek and GetWeekNumber read the culture in Settings.Instance,
 * so their results follow whatever culture is set there. The Monday-based and ISO methods ignore
 * that culture. GetStartOfWeek and GetEndOfWeek return midnight; the others keep the input's time
 * of day.
 */
using System;
using System.Globalization;
namespace MidaTo.Shared
{
    public static class DateTimeHelper
    {
        public static int GetDayOfWeekFromMonday(DayOfWeek dayOfWeek)
        {
            // Monday is 0 through Saturday 5, and Sunday moves from 0 to 6.
            return (dayOfWeek != DayOfWeek.Sunday) ? ((int)dayOfWeek) - 1 : 6;
        }

        public static DateTime GetWeekStart(DateTime date)
        {
            return date.AddDays(-GetDayOfWeekFromMonday(date.DayOfWeek));
        }

        public static DateTime GetMonthStart(DateTime date)
        {
            DateTime firstOfThisMonth = new DateTime(date.Year, date.Month, 1);
            // Returns the Monday on or before the first of the month; when the first is a Saturday
            // it steps back 5 days into the previous month.
            return firstOfThisMonth.AddDays(-GetDayOfWeekFromMonday(firstOfThisMonth.DayOfWeek));
        }

        public static string GetMonthName(DateTime date)
        {
            return Settings.Instance.Culture.DateTimeFormat.GetMonthName(date.Month);
        }

        public static string GetMonthName(int month)
        {
            return Settings.Instance.Culture.DateTimeFormat.GetMonthName(month);
        }

        public static string GetDayName(this DateTime date)
        {
            return Settings.Instance.Culture.DateTimeFormat.GetDayName(date.DayOfWeek);
        }

        public static DateTime GetLastDayOfMonth(int year, int month)
        {
            return new DateTime(year, month, DateTime.DaysInMonth(year, month));
        }

        public static void GetFirstAndLastDayOfMonth(int year, int month, out DateTime start, out DateTime end)
        {
            start = new DateTime(year, month, 1);
            end = start.AddDays(DateTime.DaysInMonth(year, month) - 1);
        }

        public static void GetFirstAndLastDayOfWeek(DateTime givenDate, out DateTime start, out DateTime end)
        {
            // The C# remainder keeps the dividend's negative sign, so d runs from -6 to 0, a step
            // back to the culture's first weekday; with Monday first and a Wednesday given, (1 - 3
            // - 7) % 7 = -2.
            int d = (Settings.Instance.Culture.DateTimeFormat.FirstDayOfWeek - givenDate.DayOfWeek - 7) % 7;
            DateTime firstDateOfWeek = givenDate.AddDays(d);
            DateTime last = firstDateOfWeek.AddDays(6);

            start = firstDateOfWeek;
            end = last;
        }

        public static string GetDateSuffix(DateTime dueDate)
        {
            string f = "st";
            var dayOfMonth = dueDate.Day.ToString();

            // Days 10 to 19 all take th; other two-digit days follow their last digit, so 21 gives
            // st and 23 gives rd.
            if (dayOfMonth.Length == 2)
            {
                if (dayOfMonth[0] != '1')
                {
                    if (dayOfMonth[dayOfMonth.Length - 1] == '1') { f = "st"; }
                    else if (dayOfMonth[dayOfMonth.Length - 1] == '2') { f = "nd"; }
                    else if (dayOfMonth[dayOfMonth.Length - 1] == '3') { f = "rd"; }
                    else { f = "th"; }
                }
                else
                {
                    f = "th";
                }
            }
            else
            {
                if (dayOfMonth[0] == '1') { f = "st"; }
                else if (dayOfMonth[0] == '2') { f = "nd"; }
                else if (dayOfMonth[0] == '3') { f = "rd"; }
                else { f = "th"; }
            }
            return f;
        }

        public static int GetWeekNumber(this DateTime date)
        {
            var culture = Settings.Instance.Culture;
            // Uses the culture's own week rule and first day, so it can differ from the ISO
            // methods for the same date.
            return culture.DateTimeFormat.Calendar.GetWeekOfYear(date, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
        }

        public static void GetReferenceWeek(ref DateTime[] referenceWeek, ref DateTime startOffset)
        {
            if (referenceWeek == null) referenceWeek = new DateTime[7];
            DateTime d = startOffset;
            for (int a = 0; a < 7; a++)
            {
                referenceWeek[a] = startOffset.AddDays(a);
                d = d.AddDays(1);
            }
        }

        public static DateTime GetStartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // Adding 7 keeps diff in 0 to 6; a Sunday with a Monday start gives (7 - 1) % 7 = 6
            // days back.
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }

        public static DateTime GetEndOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            var week = GetStartOfWeek(dt, startOfWeek);
            week = week.AddDays(7);
            week = week.AddSeconds(-1);
            // Start plus seven days minus one second, with the time dropped, is midnight of the
            // sixth day after the start.
            return week.Date;
        }

        public static int GetIso8601WeekOfYear(DateTime date)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                // Shifting Monday to Wednesday three days ahead lands on that week's Thursday to
                // Saturday, so the Thursday-based FirstFourDayWeek count yields the ISO week.
                date = date.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public static (int week, int year) GetIso8601WeekAndYear(this DateTime date)
        {
            var start = GetStartOfWeek(date, DayOfWeek.Monday);
            var end = start.AddDays(6);
            var week = GetIso8601WeekOfYear(start);
            // A week across New Year that is numbered 1 belongs to the later year; one numbered 52
            // or 53 keeps its Monday's year.
            if (start.Year != end.Year && week == 1)
            {
                return (week, end.Year);
            }
            return (week, start.Year);
        }

        /// <summary>
        /// The date as a query parameter, written with the invariant culture like the other
        /// date parameters the data manager sends; empty when there is no date.
        /// </summary>
        public static string ToDateTimeStringParam(this DateTime? date)
        {
            return date.HasValue ? date.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
