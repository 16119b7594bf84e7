/*
 * Runs three jobs that each go wrong within one signed-in session, and checks the screen dump and
 * what the test server stored. Each test sends tap, type and time commands by element id, then
 * reads the result with Screen, Activity or Server.Stored. DayRow turns a day of the current month
 * into the grid index the absence test taps.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Runs of jobs that already work which went wrong within one session: hours saved are known to the
    /// next registration's rules, a log-in follows a log-out, an absence period is sent as a period.
    /// </summary>
    [Collection("Device")]
    public sealed class FaultsTests : MenuJobTests
    {
        [Fact]
        public void HoursJustSavedAreKnownToTheOverlapRuleOfTheNextRegistration()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Road works"));
                app.Execute("tap toSection");
                // Only the end is typed, so the start stays at whatever the page offers.
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap activitySection");
                app.Execute("tap listView " + app.RowOf("listView", "Concrete work"));
                app.Execute("tap saveButton");
                WaitFor(app, "#buttonsSection");
                // Counts the navigation entries in the screen dump and taps the last one by its
                // zero-based index. With three matches, for example, it taps buttonsSection 2.
                app.Execute("tap buttonsSection " + (Regex.Matches(app.Screen(), "#navigationTextView").Count - 1));
                // Waits until the button section is gone, so the second registration starts on the
                // registration page.
                WaitFor(app, s => !s.Contains("#buttonsSection"));

                // 10:00-12:00 overlaps the 08:00-16:00 just saved.
                app.Execute("tap fromSection");
                app.Execute("type FromTextView 10:00");
                app.Execute("type ToTextView 12:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error21") + "\"", app.Screen());
                // Exactly one stored work hour shows that the overlapping registration was refused
                // before anything was sent.
                Assert.Single(Server.Stored("/WorkHour"));
            }
        }

        [Fact]
        public void ALogInAfterALogOutReachesTheServer()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");
                app.Execute("type passwordEditText demo123");
                // Only the password is typed, so the test relies on the login page still holding
                // the user name of the session that logged off.
                app.Execute("tap loginButton");

                Assert.Equal("MainPage", app.Activity());
            }
        }

        [Fact]
        public void AThreeDayAbsenceIsSentAsAPeriod()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register absence");
                app.Execute("tap page_absenceRegistration_fromToSection");
                app.Execute("tap periodRadio");
                // DayRow turns days 15 and 17 into cells of this month's grid, so the expected
                // dates are always in the current month.
                app.Execute("tap MonthDaysGridView " + DayRow(15));
                app.Execute("tap MonthDaysGridView " + DayRow(17));
                app.Execute("tap hoursPerDayAmountTextView");
                app.Execute("time 07:30");
                app.Execute("tap button1");
                app.Execute("tap saveButton");
                app.Execute("tap page_absenceRegistration_saveButton");

                // The predicate ignores the screen and polls the server until an absence period
                // arrives.
                WaitFor(app, s => Server.Stored("/AbsencePeriod") != null);
                var period = Assert.Single(Server.Stored("/AbsencePeriod")).AsObject();
                Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15), DateTime.Parse((string)period["DateFrom"]));
                Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 17), DateTime.Parse((string)period["DateTo"]));
                Assert.Equal("07:30:00", (string)period["HoursPrDay"]);
            }
        }

        /// <summary>
        /// The row of this month's day <paramref name="day"/> in the calendar's grid of the month: a Monday-first grid
        /// led by one to seven days of the month before.
        /// </summary>
        private static int DayRow(int day)
        {
            // DayOfWeek counts Sunday as 0, so the weekday of the previous month's last day gives
            // the number of that month's days in a Monday-first first week.
            var lead = (int)new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1).DayOfWeek;
            // A Sunday becomes 7, a whole leading row, because the month then starts on a Monday.
            // Example: the previous month ends on a Wednesday, so lead is 3 and day 15 sits at
            // index 3 + 15 - 1 = 17 of the zero-based grid.
            return (lead == 0 ? 7 : lead) + day - 1;
        }
    }
}
