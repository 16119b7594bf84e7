/*
 * Drives the status page of the app on a device and checks both what it shows and what the test
 * server keeps under /Status. The first test saves a Holiday of three days, then starts the app
 * again and checks that the status and its end date still show. The other two tests choose
 * statuses and check either which form fields appear or that a save without days is refused.
 * OpenStatusPage and ChooseStatus are the steps every test shares, and ChooseStatus confirms each
 * choice on screen before the test goes on.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Change my presence status (menu 105): a status chosen in the page is stored by the server (POST /Status) and
    /// shown as the current one (GET /Status). Then the rules the page rests on: an absence needs a number of
    /// days, and the form asks for days for an absence, for a time for other statuses and for neither when free.
    /// </summary>
    [Collection("Device")]
    public sealed class PresenceStatusTests : MenuJobTests
    {
        [Fact]
        public void AChosenStatusIsStoredByTheServerAndShownAsTheCurrentOne()
        {
            // The page proposes the first project the server lists.
            var project = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "Projects.json"))).AsArray()[0];
            using (var app = SignedIn())
            {
                OpenStatusPage(app);
                // Before any status has been saved, the previous status shows the localized None
                // text.
                Assert.Contains("#changeStatusPage_txtBoxPreviousStatus \"" + AppOnDevice.Text("None") + "\"", app.Screen());
                Assert.Contains("#field_value_tv \"" + project["Name"] + "\"", app.Screen());

                ChooseStatus(app, "Holiday");
                app.Execute("type changeStatusPage_NumberOfDays/valueEditText 3");
                app.Execute("type changeStatusPage_Comment/midatoedittext_value Back on Monday");
                app.Execute("tap changeStatusPage_SaveButton");

                // WaitFor returns the screen it matched, so the previous status is checked on the
                // same screen that shows the Updated toaster.
                var screen = WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Updated") + "\"");
                Assert.Contains("#changeStatusPage_txtBoxPreviousStatus \"Holiday\"", screen);
                var status = Server.Stored("/Status").OfType<JsonObject>().Single();
                // Holiday is expected to be sent as StatusId 3, with the proposed project's id and
                // the days typed.
                Assert.Equal(3, (int)status["StatusId"]);
                Assert.Equal((int)project["Id"], (int)status["ProjectId"]);
                Assert.Equal(3, (int)status["NumberOfDays"]);
                Assert.Equal("Back on Monday", status["Comment"].ToString());
                // ValidUntil is today plus the three days typed, so a save made on day D must end
                // on D + 3. Only the date part is compared, so the time of day sent does not
                // matter.
                Assert.Equal(DateTime.Today.AddDays(3), DateTime.Parse(status["ValidUntil"].ToString()).Date);
            }

            // In a second start of the app, without the login steps, the page must still show the
            // Holiday and its end date.
            using (var app = Start())
            {
                OpenStatusPage(app);
                var screen = app.Screen();
                Assert.Contains("#changeStatusPage_txtBoxPreviousStatus \"Holiday\"", screen);
                // The end date follows the localized ValidUntil label as day.month.year. No
                // closing quote is matched, so text after the date is allowed.
                Assert.Contains("#changeStatusPage_txtBoxPreviousValidUntil \"" + AppOnDevice.Text("ValidUntil") + " " + DateTime.Today.AddDays(3).ToString("dd.MM.yyyy"), screen);
            }
        }

        [Fact]
        public void AnAbsenceWithoutDaysIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenStatusPage(app);
                ChooseStatus(app, "Sick");
                // Sick is chosen as an absence, and no days are typed before the save.
                app.Execute("tap changeStatusPage_SaveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("StatusError3") + "\"");
                // The refused save shows StatusError3, and no status reaches the server.
                Assert.Null(Server.Stored("/Status"));
            }
        }

        [Fact]
        public void TheFormAsksForDaysForAnAbsenceATimeOtherwiseAndNeitherWhenFree()
        {
            using (var app = SignedIn())
            {
                OpenStatusPage(app);
                // With no status chosen, the form shows ValidUntil and hides NumberOfDays.
                Assert.True(app.Shows("changeStatusPage_ValidUntil"));
                Assert.False(app.Shows("changeStatusPage_NumberOfDays"));

                ChooseStatus(app, "Leave");
                Assert.False(app.Shows("changeStatusPage_ValidUntil"));
                Assert.True(app.Shows("changeStatusPage_NumberOfDays"));

                ChooseStatus(app, "Free");
                Assert.False(app.Shows("changeStatusPage_ValidUntil"));
                Assert.False(app.Shows("changeStatusPage_NumberOfDays"));
            }
        }

        private static void OpenStatusPage(AppOnDevice app)
        {
            OpenMenuItem(app, "Work hours", "Change status");
            Assert.True(app.Shows("changeStatusPage_SaveButton"));
        }

        private static void ChooseStatus(AppOnDevice app, string name)
        {
            app.Execute("tap changeStatusPage_NewStatus/stack_row_view");
            // Row finds the list index of the status by its name.
            app.Execute("tap listView " + Row(app, "listView", name));
            Assert.Contains("#field_value_tv \"" + name + "\"", app.Screen());
        }
    }
}
