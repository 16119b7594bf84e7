namespace MidaTo.Tests.Jobs
{
    using System;
    using Xunit;

    /// <summary>
    /// Absence, as a user registers it from the left menu after logging in (menu 102 under Work hours).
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
                app.Execute("tap listView " + app.RowOf("listView", "Holiday"));
                app.Execute("tap page_absenceRegistration_fromToSection");
                app.Execute("type hoursToEditText 16:00");
                app.Execute("tap saveButton");
                Assert.Contains("#page_absenceRegistration_salaryTypeTextView \"Holiday\"", app.Screen());
                Assert.Contains("#page_absenceRegistration_fromToTextView \"08:00 - 16:00\"", app.Screen());

                app.Execute("tap page_absenceRegistration_saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("AbsenceSaved") + "\"");
                var kept = Assert.Single(Server.Stored("/WorkHour")).AsObject();
                Assert.True((bool)kept["IsAbsence"]);
                Assert.Equal(42, (int)kept["Wage"]["Id"]);
                Assert.Equal("08:00:00", (string)kept["TimeFrom"]);
                Assert.Equal("16:00:00", (string)kept["TimeTo"]);
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), (string)kept["Date"]);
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

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error34") + "\"", app.Screen());
                Assert.Contains("\"" + AppOnDevice.Text("AbsenceRegistrationNew") + "\"", app.Screen());
                Assert.Null(Server.Stored("/WorkHour"));
            }
        }
    }
}
