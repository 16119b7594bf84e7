namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Absence, as a user registers it from the left menu after logging in (menu 102 under Work hours).
    /// </summary>
    [Collection("Device")]
    public sealed class AbsenceTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-absence-" + Guid.NewGuid().ToString("N"));
        private BackendServer server;

        public async Task InitializeAsync()
        {
            server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(folder, "backend"));
            await server.StartAsync(0);
        }

        public async Task DisposeAsync()
        {
            await server.StopAsync();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AnAbsenceRegisteredInThePageLandsInTheServer()
        {
            using (var app = LoggedIn())
            {
                OpenMenu(app, "Register absence");
                Assert.Contains("\"" + AppOnDevice.Text("AbsenceRegistrationNew") + "\"", app.Screen());

                app.Execute("tap page_absenceRegistration_salaryTypeSection");
                app.Execute("tap listView " + app.RowOf("listView", "Holiday"));
                app.Execute("tap page_absenceRegistration_fromToSection");
                app.Execute("type hoursToEditText 16:00");
                app.Execute("tap saveButton");
                Assert.Contains("#page_absenceRegistration_salaryTypeTextView \"Holiday\"", app.Screen());
                Assert.Contains("#page_absenceRegistration_fromToTextView \"08:00 - 16:00\"", app.Screen());

                app.Execute("tap page_absenceRegistration_saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("AbsenceSaved") + "\"");
                var kept = Assert.Single(server.Stored("/WorkHour")).AsObject();
                Assert.True((bool)kept["IsAbsence"]);
                Assert.Equal(42, (int)kept["Wage"]["Id"]);
                Assert.Equal("08:00:00", (string)kept["TimeFrom"]);
                Assert.Equal("16:00:00", (string)kept["TimeTo"]);
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), (string)kept["Date"]);
            }
        }

        [Fact]
        public void AnAbsenceWithoutItsEndTimeStaysOnThePhoneWithTheRulesMessage()
        {
            using (var app = LoggedIn())
            {
                OpenMenu(app, "Register absence");
                Assert.Contains("#page_absenceRegistration_fromToTextView \"08:00 - " + AppOnDevice.Text("NotSet") + "\"", app.Screen());

                // No end time yet (RegistrationRules: TimeTo below zero).
                app.Execute("tap page_absenceRegistration_saveButton");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error34") + "\"", app.Screen());
                Assert.Contains("\"" + AppOnDevice.Text("AbsenceRegistrationNew") + "\"", app.Screen());
                Assert.Null(server.Stored("/WorkHour"));
            }
        }

        /// <summary>
        /// Starts the app on a fresh data folder and logs in as the demo user.
        /// </summary>
        private AppOnDevice LoggedIn()
        {
            var app = AppOnDevice.Start(Path.Combine(folder, "device"), server.Url);
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText demo");
            app.Execute("type passwordEditText demo123");
            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
            return app;
        }

        /// <summary>
        /// Opens the left menu, the "Work hours" group, and its item <paramref name="item"/>.
        /// </summary>
        private static void OpenMenu(AppOnDevice app, string item)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Work hours"));
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", item));
        }

        /// <summary>
        /// Waits until the screen shows <paramref name="text"/> (the answer of the server may take a moment).
        /// </summary>
        private static void WaitFor(AppOnDevice app, string text)
        {
            for (var waited = 0; !app.Screen().Contains(text) && waited < 5000; waited += 100)
            {
                System.Threading.Thread.Sleep(100);
            }

            Assert.Contains(text, app.Screen());
        }
    }
}
