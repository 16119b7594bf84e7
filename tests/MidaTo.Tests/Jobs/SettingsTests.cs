namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Change the app settings (user menu, item 10500): a larger text and the geofence reminders (the monitored
    /// geofences through the geopositioning library) are saved and the next start shows them again; a subcontractor
    /// (role 7) is offered no registration reminder. A foreman's registration reminder is kept by the server
    /// (PUT /User/ReminderState) and read from it when the page opens again.
    /// </summary>
    [Collection("Device")]
    public sealed class SettingsTests : MenuJobTests
    {
        [Fact]
        public void ALargerTextAndGeofenceRemindersSurviveARestart()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Settings");
                var page = app.Screen();
                Assert.Contains("#font_size_normal_radio_button \"" + AppOnDevice.Text("FontSizeNormal") + "\" [x]", page);
                Assert.DoesNotContain("#registrationReminderSwitchButton", page);
                Assert.DoesNotContain("#settings_notifications_switch_button", page);

                app.Execute("gps 59.91 10.75");
                app.Execute("tap font_size_large_radio_button");
                app.Execute("tap geofencingEnableSwitchButton");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SettingsSaved") + "\"");
            }

            using (var app = Start())
            {
                OpenUserMenuItem(app, "Settings");
                var page = app.Screen();
                Assert.Contains("#font_size_large_radio_button \"" + AppOnDevice.Text("FontSizeLarge") + "\" [x]", page);
                Assert.Contains("#geofencingEnableSwitchButton [x]", page);
            }
        }

        [Fact]
        public void AForemansRegistrationReminderIsKeptByTheServer()
        {
            using (var app = Start())
            {
                app.Execute("tap loginButton");
                app.Execute("type usernameEditText foreman");
                app.Execute("type passwordEditText foreman123");
                app.Execute("tap loginButton");

                // The log-in brings the user's default working hours, which the reminder is for.
                OpenUserMenuItem(app, "Settings");
                Assert.Contains("#registrationReminderSwitchButton [ ]", app.Screen());

                app.Execute("tap registrationReminderSwitchButton");
                app.Execute("tap saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SettingsSaved") + "\"");
                var reminder = Server.Stored("/User/ReminderState").OfType<JsonObject>().Single();
                Assert.Equal("foreman", reminder["User"].ToString());
                Assert.True(reminder["IsEnabled"].GetValue<bool>());
                WaitForToasterToClose(app);

                OpenUserMenuItem(app, "Company news");
                OpenUserMenuItem(app, "Settings");
                Assert.Contains("#registrationReminderSwitchButton [x]", app.Screen());
            }
        }
    }
}
