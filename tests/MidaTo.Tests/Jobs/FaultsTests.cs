namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Runs of jobs that already work which went wrong within one session (issue 12): hours saved are known to the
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
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap activitySection");
                app.Execute("tap listView " + app.RowOf("listView", "Concrete work"));
                app.Execute("tap saveButton");
                WaitFor(app, "#buttonsSection");
                app.Execute("tap buttonsSection " + app.RowOf("buttonsSection", AppOnDevice.Text("Close")));

                // 10:00-12:00 overlaps the 08:00-16:00 just saved.
                app.Execute("tap fromSection");
                app.Execute("type FromTextView 10:00");
                app.Execute("type ToTextView 12:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error21") + "\"", app.Screen());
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
                app.Execute("tap loginButton");

                Assert.Equal("MainPage", app.Activity());
            }
        }
    }
}
