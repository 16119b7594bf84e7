namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Projects (left menu, group Projects): the project overview (806) lists what the server holds and opens
    /// a project's details; a new project (807) is saved to the server. Then the rule the save rests on: a
    /// project needs a name and a number.
    /// </summary>
    [Collection("Device")]
    public sealed class ProjectsTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-projects-" + Guid.NewGuid().ToString("N"));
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
        public void AProjectTheServerHoldsIsListedAndOpensWithItsDetails()
        {
            using (var app = SignedIn())
            {
                OpenProjectsMenuItem(app, 3);

                var list = app.Screen();
                Assert.Contains("#theView_text \"Harbour road\"", list);
                Assert.Contains("#theView_text_line2 \"P-100\"", list);
                Assert.Contains("#theView_text \"School extension\"", list);

                app.Execute("tap listView 1");

                var details = app.Screen();
                Assert.Contains("#HeaderTextView \"ProjectDetails\"", details);
                Assert.Contains("#valueEditText \"Harbour road\"", details);
                Assert.Contains("#ValueEditText \"P-100\"", details);
            }
        }

        [Fact]
        public void ANewProjectIsStoredByTheServerAndListed()
        {
            using (var app = SignedIn())
            {
                OpenProjectsMenuItem(app, 4);
                Assert.Contains("#HeaderTextView \"ProjectNew\"", app.Screen());
                Assert.Contains("#ValueEditText \"P-201\"", app.Screen());

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                app.Execute("tap SaveButton");

                // The notice follows the save after a short delay.
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"ProjectSaved\""));
                var saved = server.Stored("/Projects").OfType<JsonObject>().Single(p => p["Name"]?.ToString() == "Canal bridge");
                Assert.Equal("P-201", saved["Number"].ToString());
                Assert.True(saved["IsActive"].GetValue<bool>());

                // The form is emptied for the next project, which gets the next number.
                WaitFor(app, s => s.Contains("#ValueEditText \"P-202\""));

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer 3");
                Assert.Contains("#theView_text \"Canal bridge\"", app.Screen());
            }
        }

        [Fact]
        public void AProjectWithoutNameOrNumberIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenProjectsMenuItem(app, 4);

                app.Execute("tap SaveButton");
                Assert.Contains("#layoutToasterTxtHeader \"Projecterror2\"", app.Screen());
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                app.Execute("type ProjectNumberSection/ValueEditText  ");
                app.Execute("tap SaveButton");
                Assert.Contains("#layoutToasterTxtHeader \"Projecterror3\"", app.Screen());

                Assert.Null(server.Stored("/Projects"));
            }
        }

        /// <summary>
        /// Opens the left menu, the Projects group and its item at row <paramref name="row"/> (3 overview, 4 new project).
        /// </summary>
        private static void OpenProjectsMenuItem(AppOnDevice app, int row)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer 2");
            app.Execute("tap leftDrawer " + row);
        }

        private AppOnDevice SignedIn()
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
        /// Waits (up to ten seconds) for something that follows a delay on the device, such as a notice that closes itself.
        /// </summary>
        private static void WaitFor(AppOnDevice app, Func<string, bool> shown)
        {
            var clock = Stopwatch.StartNew();
            while (!shown(app.Screen()))
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "not shown in time:\n" + app.Screen());
                Thread.Sleep(100);
            }
        }
    }
}
