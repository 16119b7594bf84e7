/*
 * Drives the app as a user does, through its promo screen, log-in form and dashboard, against a
 * local backend replacement. xUnit makes a new instance for each test, so each gets its own
 * temporary folder; InitializeAsync starts a BackendServer on the build output's data before the
 * test, and DisposeAsync stops it and deletes the folder afterwards. Each test starts the app with
 * a device data folder and the server's URL, sends tap and type commands, and checks the current
 * activity, the screen text and which users the server signed in. The Device collection runs these
 * one after another with the other tests that share the device.
 */
namespace MidaTo.Tests
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// The start and the log-in, as a user does them: the app on the device, the backend replacement on a
    /// loopback port, a fresh data folder for each test.
    /// </summary>
    [Collection("Device")]
    public sealed class StartTests : IAsyncLifetime
    {
        /// <summary>
        /// The GUID keeps each test's folder apart; it holds the backend's and the device's data.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-start-" + Guid.NewGuid().ToString("N"));
        private BackendServer server;

        public async Task InitializeAsync()
        {
            server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(folder, "backend"));
            // The tests reach the server only through server.Url, so the port passed here is never
            // used directly.
            await server.StartAsync(0);
        }

        public async Task DisposeAsync()
        {
            await server.StopAsync();
            // The recursive delete's IOException is swallowed so cleanup cannot fail a test; the
            // folder may then stay in the temp path.
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void FirstStartShowsThePromoThenTheLoginForm()
        {
            using (var app = AppOnDevice.Start(Path.Combine(folder, "device"), server.Url))
            {
                Assert.Equal("PreLoginAdActivity", app.Activity());

                app.Execute("tap loginButton");

                Assert.Equal("LoginPage", app.Activity());
                Assert.True(app.Shows("usernameEditText"));
                Assert.True(app.Shows("passwordEditText"));
                Assert.True(app.Shows("loginButton"));
            }
        }

        [Fact]
        public void AnEmptyUserNameKeepsTheFormWithTheMessage()
        {
            using (var app = AppOnDevice.Start(Path.Combine(folder, "device"), server.Url))
            {
                app.Execute("tap loginButton");
                // The first tap leaves the promo, the second submits the form with nothing typed.
                app.Execute("tap loginButton");

                Assert.Equal("LoginPage", app.Activity());
                Assert.Contains("Username cannot be empty.", app.Screen());
                // No sign-in reached the server, so the empty name is refused on the device.
                Assert.Empty(server.SignedInUsers);
            }
        }

        [Fact]
        public void AWrongPasswordKeepsTheForm()
        {
            using (var app = AppOnDevice.Start(Path.Combine(folder, "device"), server.Url))
            {
                app.Execute("tap loginButton");
                app.Execute("type usernameEditText demo");
                app.Execute("type passwordEditText wrong");
                app.Execute("tap loginButton");

                Assert.Equal("LoginPage", app.Activity());
                Assert.Contains("The user name or password is incorrect.", app.Screen());
                Assert.Empty(server.SignedInUsers);
            }
        }

        [Fact]
        public void AGoodLoginReachesTheDashboardAndARestartGoesStraightThere()
        {
            // The same data folder is used for both starts, so the second sees the stored log-in
            // and skips the promo and form.
            var data = Path.Combine(folder, "device");
            using (var app = AppOnDevice.Start(data, server.Url))
            {
                app.Execute("tap loginButton");
                app.Execute("type usernameEditText demo");
                app.Execute("type passwordEditText demo123");
                app.Execute("tap loginButton");

                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("shortcutDashboard"));
                app.Execute("tap menu_sector");
                var screen = app.Screen();
                Assert.Contains("\"Work hours\"", screen);
                Assert.Contains("\"Goods\"", screen);
                Assert.DoesNotContain("\"Error\"", screen);
                Assert.Equal(new[] { "demo" }, server.SignedInUsers);
            }

            // A restart with the saved data opens straight on the dashboard.
            using (var app = AppOnDevice.Start(data, server.Url))
            {
                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("shortcutDashboard"));
            }
        }
    }

    /// <summary>
    /// The device is one per process: the tests that start the app run one after another.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public sealed class DeviceCollection
    {
    }
}
