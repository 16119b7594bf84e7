namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Update prompt: when the user comes back to the app, a server that names a newer version of the app
    /// (the user's AppVersionControl) has it offer the update; "Later" puts the prompt off for a day.
    /// </summary>
    [Collection("Device")]
    public sealed class UpdatePromptTests : MenuJobTests
    {
        [Fact]
        public void ANewerVersionIsOfferedOnReturnAndLaterPutsItOff()
        {
            using (var app = SignedIn(user: "outdated", password: "outdated123"))
            {
                app.Execute("home");
                Assert.Contains("\"" + AppOnDevice.Text("WeHaveUpdateCaption") + "\"", app.Screen());

                app.Execute("tap appUpdatePopup_BtnGetUpdate");
                Assert.Contains("market://details?id=no.midato", app.Execute("intents"));

                app.Execute("tap appUpdatePopup_BtnGetLater");
                Assert.False(app.Shows("appUpdatePopup_BtnGetLater"));
                app.Execute("home");
                Assert.False(app.Shows("appUpdatePopup_BtnGetLater"));
            }
        }

        [Fact]
        public void TheCurrentVersionIsNotPrompted()
        {
            using (var app = SignedIn())
            {
                app.Execute("home");
                Assert.False(app.Shows("appUpdatePopup_BtnGetLater"));
                Assert.Equal("MainPage", app.Activity());
            }
        }
    }
}
