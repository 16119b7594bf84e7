namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Deviation reports, as a user does them from the left menu after logging in (menu 812): a report typed
    /// in the page is sent to the server; then the rules the job rests on.
    /// </summary>
    [Collection("Device")]
    public sealed class DeviationTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-deviation-" + Guid.NewGuid().ToString("N"));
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
        public void ADeviationTypedInThePageLandsInTheServer()
        {
            using (var app = LoggedIn())
            {
                OpenMenu(app);
                Assert.True(app.Shows("saveButton"));

                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Bridge repair"));
                app.Execute("tap reasonSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Execution error"));
                app.Execute("tap relationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Subcontractor"));
                app.Execute("type topicSection/valueEditText Cracked railing");
                app.Execute("type descriptionSection/midatoedittext_value The railing on the east side is cracked");
                app.Execute("tap severitySection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "High"));
                var screen = app.Screen();
                Assert.Contains("#field_value_tv \"Bridge repair\"", screen);
                Assert.Contains("#field_value_tv \"Execution error\"", screen);
                Assert.Contains("#field_value_tv \"Subcontractor\"", screen);
                Assert.Contains("#field_value_tv \"High\"", screen);

                app.Execute("tap saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("DeviationSaved") + "\"");
                var kept = Assert.Single(server.Stored("/Deviations")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                Assert.Equal(2, (int)kept["ReasonId"]);
                Assert.Equal(3, (int)kept["RelationId"]);
                Assert.Equal(3, (int)kept["SeverityId"]);
                Assert.Equal("Cracked railing", (string)kept["Topic"]);
                Assert.Equal("The railing on the east side is cracked", (string)kept["Description"]);
            }
        }

        [Fact]
        public void ADeviationWithoutAProjectIsNotSent()
        {
            using (var app = LoggedIn())
            {
                OpenMenu(app);
                app.Execute("type topicSection/valueEditText Cracked railing");
                app.Execute("tap saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Deviationerror1") + "\"");
                Assert.True(app.Shows("saveButton"));
                Assert.Null(server.Stored("/Deviations"));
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
        /// Opens the left menu, its "Deviations" group and the "Report a deviation" row.
        /// </summary>
        private static void OpenMenu(AppOnDevice app)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Deviations"));
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Report a deviation"));
        }

        /// <summary>
        /// Waits, as a user does, until the screen shows <paramref name="text"/> (a toaster comes a moment after a save).
        /// </summary>
        private static void WaitFor(AppOnDevice app, string text)
        {
            for (var waited = 0; !app.Screen().Contains(text) && waited < 5000; waited += 100)
            {
                Thread.Sleep(100);
            }

            Assert.Contains(text, app.Screen());
        }
    }
}
