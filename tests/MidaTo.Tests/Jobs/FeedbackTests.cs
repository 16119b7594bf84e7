namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Send feedback to the vendor (user menu, item 11000): an empty text is refused with the app's message and
    /// not sent; a written text reaches the server (POST /Feedback) with the user it comes from, and the page clears.
    /// </summary>
    [Collection("Device")]
    public sealed class FeedbackTests : MenuJobTests
    {
        [Fact]
        public void AnEmptyFeedbackIsRefusedAndAWrittenOneIsSent()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Feedback");

                app.Execute("tap button_send_feedback");
                Assert.Contains("#message \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Feedback")) + "\"", app.Screen());
                app.Execute("tap button1");
                Assert.Null(Server.Stored("/Feedback"));

                app.Execute("type feedback_section The week view should show the project name.");
                app.Execute("tap button_send_feedback");

                WaitFor(app, "#message \"" + AppOnDevice.Text("FeedbackSent") + "\"");
                var sent = Server.Stored("/Feedback").OfType<JsonObject>().Single();
                Assert.Equal("The week view should show the project name.", sent["Feedback"].ToString());
                Assert.Equal("demo", sent["Username"].ToString());
                Assert.Contains("#feedback_section\n", app.Screen().Replace("\r", string.Empty));
            }
        }
    }
}
