/*
 * Drives the signed-in app through the absence page with typed taps and reads back what the
 * backend received under /WorkHour. The first test saves a single day and then a two-day period,
 * checking the posted records after each save. The second test saves without an end time and
 * checks that nothing is posted. Sign-in, menu navigation, waiting and the server come from the
 * base class.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Absence, as a user registers it from the left menu after logging in (menu 102 under Work hours): one day, and
    /// a period (POST /AbsencePeriod) whose days each take its hours a day.
    /// </summary>
    [Collection("Device")]
    public sealed class AbsenceTests : MenuJobTests
    {
        [Fact]
        public void AnAbsenceRegisteredInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register absence");
                Assert.Contains("\"" + AppOnDevice.Text("AbsenceRegistrationNew") + "\"", app.Screen());

                app.Execute("tap page_absenceRegistration_salaryTypeSection");
                // The Holiday row is found by its text on the current screen, so the tap does not
                // depend on the list's order.
                app.Execute("tap listView " + app.RowOf("listView", "Holiday"));
                app.Execute("tap page_absenceRegistration_fromToSection");
                // Only the end time is typed; the start keeps its 08:00 default, which gives
                // "08:00 - 16:00".
                app.Execute("type hoursToEditText 16:00");
                app.Execute("tap saveButton");
                Assert.Contains("#page_absenceRegistration_salaryTypeTextView \"Holiday\"", app.Screen());
                Assert.Contains("#page_absenceRegistration_fromToTextView \"08:00 - 16:00\"", app.Screen());

                app.Execute("tap page_absenceRegistration_saveButton");

                // The server is read only once the saved toaster shows. Single requires exactly
                // one WorkHour posted so far, which is why the period's days are read later with
                // Skip(1).
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("AbsenceSaved") + "\"");
                var kept = Assert.Single(Server.Stored("/WorkHour")).AsObject();
                Assert.True((bool)kept["IsAbsence"]);
                Assert.Equal(42, (int)kept["Wage"]["Id"]);
                Assert.Equal("08:00:00", (string)kept["TimeFrom"]);
                Assert.Equal("16:00:00", (string)kept["TimeTo"]);
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), (string)kept["Date"]);
                // The period's save waits for the same toaster text, so the first toaster must
                // close or that wait would match it at once.
                WaitForToasterToClose(app);

                // A period of two days of this month before today (after it early in the month), weekends included,
                // 7h 30m a day: each day is kept with those hours from the absence's 08:00.
                var first = DateTime.Today.Day > 2 ? DateTime.Today.AddDays(-2) : DateTime.Today.AddDays(1);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Register absence"));
                app.Execute("tap page_absenceRegistration_salaryTypeSection");
                app.Execute("tap listView " + app.RowOf("listView", "Holiday"));
                app.Execute("tap page_absenceRegistration_fromToSection");
                app.Execute("tap periodRadio");
                // Quoting "1" matches only the cell whose text is exactly 1, not 10 or 21. Adding
                // first.Day - 1 to that cell's number gives first's cell: if the 1st is cell 5,
                // the 12th is cell 16.
                var day = app.RowOf("MonthDaysGridView", "1") + first.Day - 1;
                app.Execute("tap MonthDaysGridView " + day);
                app.Execute("tap MonthDaysGridView " + (day + 1));
                // Weekends are included because the two days may fall on a Saturday or Sunday.
                app.Execute("tap includeWeekendsCheckBox");
                app.Execute("tap hoursPerDayLayout");
                // The time dialog is set to 07:30 and confirmed with button1, then saveButton
                // closes the from-to section.
                app.Execute("time 07:30");
                app.Execute("tap button1");
                app.Execute("tap saveButton");
                Assert.Contains("#page_absenceRegistration_hourPerDayTextView \"7h 30m\"", app.Screen());
                app.Execute("tap page_absenceRegistration_saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("AbsenceSaved") + "\"");
                var days = Server.Stored("/WorkHour").Skip(1).ToList();
                Assert.Equal(new[] { first.ToString("yyyy-MM-dd"), first.AddDays(1).ToString("yyyy-MM-dd") }, days.Select(d => ((string)d["Date"]).Substring(0, 10)));
                // Each day starts at 08:00 and runs 7h 30m, so it ends at 15:30.
                Assert.All(days, d => Assert.Equal("08:00:00-15:30:00", (string)d["TimeFrom"] + "-" + (string)d["TimeTo"]));
            }
        }

        [Fact]
        public void AnAbsenceWithoutItsEndTimeStaysOnThePhoneWithTheRulesMessage()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register absence");
                Assert.Contains("#page_absenceRegistration_fromToTextView \"08:00 - " + AppOnDevice.Text("NotSet") + "\"", app.Screen());

                // No end time yet (RegistrationRules: TimeTo below zero).
                app.Execute("tap page_absenceRegistration_saveButton");

                // Without an end time the save is rejected: the error toaster shows, the page
                // stays open, and Server.Stored returns null because nothing was posted.
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error34") + "\"", app.Screen());
                Assert.Contains("\"" + AppOnDevice.Text("AbsenceRegistrationNew") + "\"", app.Screen());
                Assert.Null(Server.Stored("/WorkHour"));
            }
        }
    }
}
