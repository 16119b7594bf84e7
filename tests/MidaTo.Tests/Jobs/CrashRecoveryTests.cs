namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Crash recovery: an exception that escapes the UI thread goes through AppCrashManager and
    /// CrashSignalReceiver to the crash screen; "Yes" starts the app again from the login page (the kept session
    /// goes on to the dashboard), and the screen is armed again for a later crash.
    /// </summary>
    [Collection("Device")]
    public sealed class CrashRecoveryTests : MenuJobTests
    {
        [Fact]
        public void ACrashShowsTheCrashScreenAndYesStartsTheAppAgain()
        {
            using (var app = SignedIn())
            {
                app.Execute("crash");
                Assert.Equal("ExceptionHandlerActivity", app.Activity());

                app.Execute("tap relive_yes_button");
                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("shortcutDashboard"));

                app.Execute("crash");
                Assert.Equal("ExceptionHandlerActivity", app.Activity());
            }
        }
    }
}
