namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Set my default working hours (user menu, item 12600): a working day, copied to the other
    /// weekdays as the app offers (the foreman's week starts empty), the weekend filled too, and a standard wage picked (SelectWagePage, GET /Wages);
    /// the server keeps the week (PUT /WorkhourSuggestion) and the next hour registration starts from it.
    /// </summary>
    [Collection("Device")]
    public sealed class DefaultWorkingHoursTests : MenuJobTests
    {
        [Fact]
        public void TheSavedWeekFillsTheNextHourRegistration()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("type usernameEditText foreman");
                app.Execute("type passwordEditText foreman123");
                app.Execute("tap loginButton");
                OpenUserMenuItem(app, "Default working hours");
                Assert.Contains("#simpleTextView \"Monday  -- : --  -  -- : --  (-- : --)\"", app.Screen());

                // The weekdays open empty; the last of them (Friday) is filled, and the app offers to copy it.
                FillOpenDay(app);
                Assert.Contains("#message \"" + AppOnDevice.Text("WouldYouCopyThisToOther") + "\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("tap WorkhourDaysPanel 6");
                FillOpenDay(app);
                app.Execute("tap button2");
                app.Execute("tap WorkhourDaysPanel 6");
                app.Execute("tap WorkhourDaysPanel 5");
                FillOpenDay(app);

                app.Execute("tap WageSection");
                app.Execute("tap wageListView " + Row(app, "wageListView", "Normal hours"));
                var page = app.Screen();
                Assert.Contains("#simpleTextView \"Wednesday 07:00 - 15:30 (-- : --)\"", page);
                Assert.Contains("#WageTextView \"Normal hours\"", page);
                app.Execute("tap SaveButton");

                var week = Server.Stored("/WorkhourSuggestion").OfType<JsonObject>().Single();
                Assert.Equal("Normal hours", week["StandardWage"]["Name"].ToString());
                Assert.All(week["Details"].AsArray(), day => Assert.Equal("07:00:00", day["TimeFrom"].ToString()));

                OpenMenuItem(app, "Work hours", "Register hours");
                var registration = app.Screen();
                Assert.Contains("#fromTextView \"07:00\"", registration);
                Assert.Contains("#toTextView \"15:30\"", registration);
            }
        }

        /// <summary>
        /// Sets 07:00 - 15:30 on the open day (the last one shown open).
        /// </summary>
        private static void FillOpenDay(AppOnDevice app)
        {
            app.Execute("tap fromSection");
            app.Execute("time 07:00");
            app.Execute("tap button1");
            app.Execute("tap toSection");
            app.Execute("time 15:30");
            app.Execute("tap button1");
        }
    }
}
