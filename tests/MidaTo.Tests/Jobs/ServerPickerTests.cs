namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// The server picker (seven taps on the login page's logo): the developer portal's environments (a setting
    /// points it at the backend replacement) fill the addresses, which the log-in and the next starts then use; an empty address is
    /// refused with the page's message. The console output switch shows the console on the login page.
    /// </summary>
    [Collection("Device")]
    public sealed class ServerPickerTests : MenuJobTests
    {
        [Fact]
        public void AnEnvironmentPickedFromThePortalIsTheServerSignedInTo()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                OpenPicker(app);
                app.Execute("type mobileApiUrlEditText/midatoedittext_value");
                app.Execute("tap saveButton");
                Assert.Contains("\"MobileAPI url does not seem to be valid\"", app.Screen());
                app.Execute("tap button1");

                app.Execute("type mobileApiUrlEditText/midatoedittext_value http://127.0.0.1:9");
                app.Execute("tap saveButton");
                app.Execute("type usernameEditText demo");
                app.Execute("type passwordEditText demo123");
                app.Execute("tap loginButton");
                Assert.Equal("LoginPage", app.Activity());
                Assert.Empty(Server.SignedInUsers);
                app.Execute("tap button1");

                OpenPicker(app);
                app.Execute("tap serversDropdown");
                app.Execute("tap list " + Row(app, "list", "Backend replacement"));
                Assert.Contains("#midatoedittext_value \"" + Server.Url + "/graphql\"", app.Screen());
                app.Execute("tap consoleCheckbox/midatocheckbox_value");
                app.Execute("tap button1");
                app.Execute("tap saveButton");
                Assert.True(app.Shows("ConsoleHost"));

                app.Execute("tap loginButton");
                Assert.Equal("MainPage", app.Activity());
                Assert.Contains("demo", Server.SignedInUsers);
            }

            // The next start keeps the server picked, whatever server the device offers.
            using (var app = AppOnDevice.Start(DeviceFolder, "http://127.0.0.1:9"))
            {
                OpenUserMenuItem(app, "My profile");
                Assert.Contains("#Name_Edit \"Demo User\"", app.Screen());
            }
        }

        /// <summary>
        /// Taps the logo seven times, which opens the server picker.
        /// </summary>
        private static void OpenPicker(AppOnDevice app)
        {
            for (var tap = 0; tap < 7; tap++)
            {
                app.Execute("tap logo_image");
            }

            Assert.Equal("PreLoginServerChangeActivity", app.Activity());
        }
    }
}
