namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// The user guide and default working hours: a plain user's first log-in opens the guide; its slides end
    /// in the working-hours steps, whose times and break the server keeps as the user's week; the guide then opens
    /// the main page and the next start skips it. Help in the user menu opens it again, without the hours steps
    /// once the week is set.
    /// </summary>
    [Collection("Device")]
    public sealed class UserGuideTests : MenuJobTests
    {
        [Fact]
        public void TheGuideKeepsTheChosenWorkingHoursAndIsShownOnce()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("type usernameEditText ulla");
                app.Execute("type passwordEditText ulla123");
                app.Execute("tap loginButton");
                Assert.Equal("UserGuidePage", app.Activity());
                for (var slide = 0; slide < 10 && !app.Shows("suggestionFromTextView"); slide++)
                {
                    app.Execute("swipe userGuideViewPager");
                }

                app.Execute("tap suggestionFromTextView");
                app.Execute("time 07:30");
                app.Execute("tap button1");
                app.Execute("tap next");
                app.Execute("tap suggestionBreakLengthTextView");
                app.Execute("tap list " + Row(app, "list", "45 min"));
                app.Execute("tap next");
                app.Execute("tap suggestionEndTextView");
                app.Execute("time 15:45");
                app.Execute("tap button1");
                app.Execute("tap next");
                app.Execute("tap okButton");

                Assert.Equal("MainPage", app.Activity());
                var monday = Server.Stored("/WorkhourSuggestion").OfType<JsonObject>().Single()["Details"].AsArray().First(d => (int)d["DayOfWeek"] == 1);
                Assert.Equal("07:30:00", monday["TimeFrom"].ToString());
                Assert.Equal("15:45:00", monday["TimeTo"].ToString());
                Assert.Equal("00:45:00", monday["BreakLength"].ToString());
            }

            using (var app = Start())
            {
                Assert.Equal("MainPage", app.Activity());
                OpenUserMenuItem(app, "Help");
                Assert.Equal("UserGuidePage", app.Activity());
                Assert.Contains("#pageIndicatorTextView \"1/7\"", app.Screen());
            }
        }
    }
}
