namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// "Remind me in 1 hour": the button of an SJA signature request push (SnoozeReceiver) takes the
    /// notification away and sets an alarm; an hour later AlarmReceiver posts it again, with the button, and a tap on it
    /// opens the analysis.
    /// </summary>
    [Collection("Device")]
    public sealed class SnoozeTests : MenuJobTests
    {
        [Fact]
        public void ASnoozedRequestComesBackAfterAnHourAndOpensTheAnalysis()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                HseTests.WriteAnAnalysis(app);
                var id = (int)Assert.Single(Server.Stored("/sja/document"))["Id"];
                WaitForToasterToClose(app);
                app.Execute("back");
                Assert.DoesNotContain("\"Lift the bridge beams\"", app.Screen());
                app.Execute("push Type=9 Ids=[" + id + "] Title=Safe job analysis Message=Please sign the SJA");
                const string Posted = "notification 0 SJA_REQUEST_SIGN_NOTIFICATION \"Safe job analysis\" \"Please sign the SJA\" [Remind me in 1 hour]\n";
                Assert.Equal(Posted, app.Execute("notifications"));

                app.Execute("tap notification 0 Remind me in 1 hour");
                Assert.Equal(string.Empty, app.Execute("notifications"));

                app.Execute("wait 59");
                Assert.Equal(string.Empty, app.Execute("notifications"));
                app.Execute("wait 1");
                Assert.Equal(Posted, app.Execute("notifications"));

                app.Execute("tap notification 0");
                WaitFor(app, s => s.Contains("#midatoedittext_value \"Lift the bridge beams\""));
            }
        }
    }
}
