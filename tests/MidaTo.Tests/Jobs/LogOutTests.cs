/*
 * Signs in, logs off through the user menu and then restarts the app on the same device folder to
 * see what the session and stored credentials look like afterwards. Each test disposes its first
 * app before starting the second, so the restart reads whatever the first run left in the stored
 * preferences.
 */
namespace MidaTo.Tests.Jobs
{
    using System.IO;
    using Xunit;

    /// <summary>
    /// Log out (user menu, item 10700): after a confirmation the app drops the session and shows the login form;
    /// a restart asks to sign in again. Then the rules it rests on: answering No keeps the session, and a
    /// remembered password outlives the log-out.
    /// </summary>
    [Collection("Device")]
    public sealed class LogOutTests : MenuJobTests
    {
        [Fact]
        public void LoggingOffShowsTheLoginFormAndARestartAsksToSignInAgain()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Log off");
                Assert.Contains("\"" + AppOnDevice.Text("AreYouSureYouWantToLogOut") + "\"", app.Screen());

                // button1 is the confirmation's yes; the app then goes straight to the login page.
                app.Execute("tap button1");

                Assert.Equal("LoginPage", app.Activity());
                var screen = app.Screen();
                Assert.Contains("#usernameEditText \"demo\"", screen);
                // The password line must end right after the field name or an optional hint, so
                // the field is empty while the user name stays.
                Assert.Matches("#passwordEditText( hint=\"[^\"]*\")?\\s*\\n", screen);
            }

            // Read once the app is closed, the stored preferences must mark the session as ended.
            var preferences = File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml"));
            Assert.Contains("<boolean name=\"IsLoggedIn\" value=\"false\" />", preferences);

            using (var app = Start())
            {
                // Without a session, a restart opens on the pre-login screen, whose login button
                // leads to the login page.
                Assert.Equal("PreLoginAdActivity", app.Activity());
                app.Execute("tap loginButton");
                Assert.Equal("LoginPage", app.Activity());
                Assert.True(app.Shows("passwordEditText"));
            }
        }

        [Fact]
        public void AnsweringNoKeepsTheSession()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Log off");
                // button2 declines, leaving the dashboard in place, and a restart still opens on
                // the main page.
                app.Execute("tap button2");

                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("shortcutDashboard"));
            }

            using (var app = Start())
            {
                Assert.Equal("MainPage", app.Activity());
            }
        }

        [Fact]
        public void ARememberedPasswordOutlivesTheLogOff()
        {
            using (var app = SignedIn(rememberPassword: true))
            {
                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");

                Assert.Equal("LoginPage", app.Activity());
                // With the password remembered, the field keeps it after logging off, and a
                // restart opens the login page directly with both fields filled.
                Assert.Contains("#passwordEditText \"demo123\"", app.Screen());
            }

            using (var app = Start())
            {
                Assert.Equal("LoginPage", app.Activity());
                Assert.Contains("#usernameEditText \"demo\"", app.Screen());
                Assert.Contains("#passwordEditText \"demo123\"", app.Screen());
            }
        }
    }
}
