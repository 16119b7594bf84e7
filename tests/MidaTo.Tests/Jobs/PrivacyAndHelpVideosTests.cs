namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Read the privacy policy (user menu, item 11100): the web view loads the address the server gives for the
    /// app's language (GET /User/GetPrivacyPolicy?language=…). Watch the help videos (item 11300): the browser is
    /// sent to the videos of the region the app's server belongs to.
    /// </summary>
    [Collection("Device")]
    public sealed class PrivacyAndHelpVideosTests : MenuJobTests
    {
        [Fact]
        public void ThePrivacyPolicyOpensTheServersAddressAndTheHelpVideosGoToTheBrowser()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Privacy policy");
                Assert.Contains("WebView url=\"https://www.midato.example/privacy\"", app.Screen());

                Assert.Equal(string.Empty, app.Execute("intents"));
                OpenUserMenuItem(app, "Help videos");
                Assert.Equal("intent android.intent.action.VIEW https://www.docs-no.example/hjelpevideo\n", app.Execute("intents"));
            }
        }
    }
}
