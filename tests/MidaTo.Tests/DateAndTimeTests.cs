/*
 * Checks the date helpers against fixed dates: week and month-grid starts, ISO week-and-year
 * pairs, English day suffixes, the hour formats of the lists, and the grouping of work-hour items
 * into days and weeks. Each test calls static helpers directly after the constructor prepares the
 * test device. The class is in the "Device" collection, so xUnit does not run it in parallel with
 * other classes of that collection.
 */
namespace MidaTo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MidaTo.Shared;
    using MidaTo.Shared.Helpers;
    using MidaTo.Shared.Models.WorkHours;
    using Xunit;

    /// <summary>
    /// The date and hour arithmetic that the hour lists and calendars rest on: weeks start on
    /// Monday, ISO week numbers across the new year, day suffixes and hour formats (culture en-GB).
    /// </summary>
    [Collection("Device")]
    public class DateAndTimeTests
    {
        public DateAndTimeTests()
        {
            TestDevice.Prepare();
        }

        [Theory]
        [InlineData("2025-03-05", "2025-03-03", "2025-02-24")] // a Wednesday; March starts on a Saturday
        [InlineData("2025-03-09", "2025-03-03", "2025-02-24")] // a Sunday ends the week
        [InlineData("2025-09-01", "2025-09-01", "2025-09-01")] // a Monday, first of the month
        public void WeeksAndMonthGridsStartOnMonday(string date, string weekStart, string monthGridStart)
        {
            DateTime day = DateTime.Parse(date);

            // GetMonthStart gives the Monday on or before the first of the month: March 2025
            // begins on Saturday the 1st, so its grid opens on 24 February.
            Assert.Equal(DateTime.Parse(weekStart), DateTimeHelper.GetWeekStart(day));
            Assert.Equal(DateTime.Parse(monthGridStart), DateTimeHelper.GetMonthStart(day));
            DateTimeHelper.GetFirstAndLastDayOfWeek(day, out DateTime first, out DateTime last);
            // The week's last day is six days after its start, so for 5 March 2025 the pair is 3
            // to 9 March.
            Assert.Equal((DateTime.Parse(weekStart), DateTime.Parse(weekStart).AddDays(6)), (first, last));
        }

        [Theory]
        [InlineData("2020-12-31", 53, 2020)]
        [InlineData("2021-01-03", 53, 2020)]
        [InlineData("2024-12-30", 1, 2025)]
        [InlineData("2025-03-05", 10, 2025)]
        public void IsoWeeksBelongToTheYearOfTheirThursday(string date, int week, int year)
        {
            // 31 December 2020 is a Thursday, so it and Sunday 3 January 2021 fall in week 53 of
            // 2020. Monday 30 December 2024 shares its Thursday, 2 January, with week 1 of 2025.
            Assert.Equal((week, year), DateTime.Parse(date).GetIso8601WeekAndYear());
        }

        [Theory]
        [InlineData(1, "st")]
        [InlineData(2, "nd")]
        [InlineData(3, "rd")]
        [InlineData(4, "th")]
        [InlineData(11, "th")]
        [InlineData(12, "th")]
        [InlineData(13, "th")]
        [InlineData(21, "st")]
        [InlineData(22, "nd")]
        [InlineData(23, "rd")]
        [InlineData(30, "th")]
        public void DaysGetTheirEnglishSuffix(int day, string suffix)
        {
            // January has 31 days, so every case is a valid date. Days 11 to 13 take "th" although
            // they end in 1 to 3.
            Assert.Equal(suffix, DateTimeHelper.GetDateSuffix(new DateTime(2025, 1, day)));
        }

        [Theory]
        [InlineData("24", 8.5, "08:30")]
        [InlineData("24", 26 + 5 / 60d, "26:05")]
        [InlineData("total", 30 + 7 / 60d, "30:07")]
        [InlineData("decimal", 1.75, "1.75")]
        [InlineData("plain", -1, " -- : -- ")]
        public void HoursAreWrittenAsTheListsShowThem(string format, double hours, string expected)
        {
            // The hours become whole minutes first, so 26 + 5/60 gives 1565 minutes even if the
            // double product lands just below it. The 24 format shows 26:05 rather than wrapping
            // past midnight, and -1 hour gives the blank placeholder.
            TimeSpan time = TimeSpan.FromMinutes(Math.Round(hours * 60));
            string text = format switch
            {
                "24" => TimeHelper.DisplayTimeFormat24(time),
                "total" => TimeHelper.DisplayTimeFormatTotalHours(time),
                "decimal" => TimeHelper.DisplayTimeFormatAsDouble(time),
                _ => TimeHelper.DisplayFormat(time),
            };

            Assert.Equal(expected, text);
        }

        [Fact]
        public void DaysAreGroupedIntoIsoWeeksAndOnlyWeeksWithinOneYearAreFilledOut()
        {
            var items = new List<WorkhourItem>
            {
                new WorkhourItem { Date = new DateTime(2021, 1, 4) },
                new WorkhourItem { Date = new DateTime(2020, 12, 31) },
                new WorkhourItem { Date = new DateTime(2021, 1, 1) },
                new WorkhourItem { Date = new DateTime(2021, 1, 4) },
            };

            // The two items on 4 January merge into one day, and the days keep the order in which
            // their dates first appear.
            DaysHelper.GroupItemsToDaysCollection(ref items, out List<Day> days);
            DaysHelper.GroupDaysToWeeksCollection(ref days, out List<Week> weeks);

            Assert.Equal(new[] { new DateTime(2021, 1, 4), new DateTime(2020, 12, 31), new DateTime(2021, 1, 1) }, days.Select(d => d.Date));
            // Week 53 spans 2020 and 2021, starts on 28 December and holds only its two given
            // days. Week 1 of 2021 lies within one year and is filled out to seven.
            Assert.Equal(new[] { 53, 1 }, weeks.Select(w => w.WeekNumber));
            Assert.Equal(new DateTime(2020, 12, 28), weeks[0].FirstDay);
            Assert.Equal(2, weeks[0].Count);
            Assert.Equal(7, weeks[1].Count);
        }
    }
}
