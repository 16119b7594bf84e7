namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// What the tests of the jobs reached from the menus share: the backend replacement on a loopback port, a fresh
    /// data folder for each test, a signed-in start, and the menus opened and read as a user does.
    /// </summary>
    public abstract class MenuJobTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-menujob-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The backend replacement the app talks to.
        /// </summary>
        protected BackendServer Server { get; private set; }

        /// <summary>
        /// A small JPEG, the picture the camera takes.
        /// </summary>
        protected const string Jpeg = "/9j/4AAQSkZJRgABAQEAAQABAAD/2wBDAAMCAgICAgMCAgIDAwMDBAYEBAQEBAgGBgUGCQgKCgkICQkKDA8MCgsOCwkJDRENDg8QEBEQCgwSExIQEw8QEBD/2wBDAQMDAwQDBAgEBAgQCwkLEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBD/wAARCAAQABADASIAAhEBAxEB/8QAFgABAQEAAAAAAAAAAAAAAAAABwQF/8QAJBAAAQQBBAICAwAAAAAAAAAAAQIDBAYFBwgSExEiABQJMTL/xAAVAQEBAAAAAAAAAAAAAAAAAAAABv/EACMRAAECBQMFAAAAAAAAAAAAAAECEQMEBQYhABIxFRZhgeH/2gAMAwEAAhEDEQA/ABSm0mobc8HmExLUlRzzEWPkJWW+ulrsaUVAseUgslSlH9LKuPryIKuWPZdskzXmm3fX5m2nF4GlVxx/HOpx4ks51+MiU/Iaad7UcUo4tILoS4kqcWkezS0hO/HvuRp0rO6hWnWO1UisZVuFi4GFeyEpmGepa5S5SWVPuciFKRFLgSrwetnyPIB+Vb4N9mKhQMzo5po9XLdDs9d6ZVix2VEhiL9kuNPxw2gEKcDQ/rs8AuA8VAe0vdl7VOYn+27flGAUgmITjbhSmCg3BYlyeWDkMolvw4KOp1KM6iCNvngZHwetf//Z";

        /// <summary>
        /// The app's data folder on the device.
        /// </summary>
        protected string DeviceFolder => Path.Combine(folder, "device");

        public async Task InitializeAsync()
        {
            Server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(folder, "backend"));
            await Server.StartAsync(0);
        }

        public async Task DisposeAsync()
        {
            await Server.StopAsync();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The device's screen size for a start on a tablet.
        /// </summary>
        protected const string Tablet = "2560x1600";

        /// <summary>
        /// Starts the app over the test's data folder, on a phone or on the screen given.
        /// </summary>
        protected AppOnDevice Start(string screen = null)
        {
            return AppOnDevice.Start(DeviceFolder, Server.Url, screen);
        }

        /// <summary>
        /// A first start, past the promo, signed in as the demo user or the one given (the password remembered if asked),
        /// on a phone or on the screen given.
        /// </summary>
        protected AppOnDevice SignedIn(bool rememberPassword = false, string user = "demo", string password = "demo123", string screen = null)
        {
            var app = Start(screen);
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText " + user);
            app.Execute("type passwordEditText " + password);
            if (rememberPassword)
            {
                app.Execute("tap rememberPasswordCheckBox");
            }

            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
            return app;
        }

        /// <summary>
        /// Opens the user menu (the profile sector, once a start has reached the dashboard) and taps its item with the given title.
        /// </summary>
        protected static void OpenUserMenuItem(AppOnDevice app, string title)
        {
            WaitFor(app, s => s.Contains("#profile_sector"));
            app.Execute("tap profile_sector");
            app.Execute("tap userMenu " + Row(app, "userMenu", title));
        }

        /// <summary>
        /// Opens the main menu (once a start has reached the dashboard), unfolds a group and taps its item with the given title.
        /// </summary>
        protected static void OpenMenuItem(AppOnDevice app, string group, string title)
        {
            WaitFor(app, s => s.Contains("#menu_sector"));
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", group));
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", title));
        }

        /// <summary>
        /// The number of the row of a list that shows the given text.
        /// </summary>
        protected static int Row(AppOnDevice app, string list, string text)
        {
            return app.RowOf(list, text);
        }

        /// <summary>
        /// Waits until the screen shows what a delayed post puts there (a toast after a save).
        /// </summary>
        protected static string WaitFor(AppOnDevice app, string text)
        {
            var clock = Stopwatch.StartNew();
            var screen = app.Screen();
            while (!screen.Contains(text) && clock.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(50);
                screen = app.Screen();
            }

            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>
        /// Waits (up to the given seconds) for something that follows a delay on the device, such as a notice that
        /// closes itself or the dashboard after a sync.
        /// </summary>
        protected static void WaitFor(AppOnDevice app, Func<string, bool> shown, int seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!shown(app.Screen()))
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(seconds), "not shown in time:\n" + app.Screen());
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Waits, as a user does, until the toaster has closed by itself.
        /// </summary>
        protected static void WaitForToasterToClose(AppOnDevice app)
        {
            for (var waited = 0; app.Shows("layoutToasterTxtHeader") && waited < 5000; waited += 250)
            {
                Thread.Sleep(250);
            }

            Assert.False(app.Shows("layoutToasterTxtHeader"));
        }

        /// <summary>
        /// Registers hours on Bridge repair for a user (the demo user unless given) the way another client does: logs in
        /// and posts the registration, the hours given put in the hour bank.
        /// </summary>
        protected async Task RegisterElsewhereAsync(DateTime date, string from, string to, string user = "demo", string password = "demo123", string toBank = "00:00:00")
        {
            using (var http = await SignedInClientAsync(user, password))
            {
                var saved = await http.PostAsync("/WorkHour", Json(new JsonObject
                {
                    ["Id"] = 0,
                    ["Date"] = date.ToString("yyyy-MM-ddT00:00:00"),
                    ["ProjectId"] = 11,
                    ["WorkDescriptionId"] = 22,
                    ["TimeFrom"] = from,
                    ["TimeTo"] = to,
                    ["Break"] = "00:00:00",
                    ["HoursToTimeBank"] = toBank,
                    ["Type"] = 0,
                    ["IsAbsence"] = false,
                }));
                Assert.Equal(1000, (int)JsonNode.Parse(await saved.Content.ReadAsStringAsync())["Id"]);
            }
        }

        /// <summary>
        /// A client of the server signed in as a user (the demo user unless given), as another device is.
        /// </summary>
        protected async Task<HttpClient> SignedInClientAsync(string user = "demo", string password = "demo123")
        {
            var http = new HttpClient { BaseAddress = new Uri(Server.Url) };
            var login = await http.PostAsync("/Authorize", Json(new JsonObject { ["Username"] = user, ["Password"] = password }));
            http.DefaultRequestHeaders.Add("Token", (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["Token"]);
            return http;
        }

        /// <summary>
        /// A JSON body.
        /// </summary>
        protected static StringContent Json(JsonNode node)
        {
            return new StringContent(node.ToJsonString(), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Opens the gallery of the photos field given, whose camera takes one picture, and comes back with it.
        /// </summary>
        protected void TakePhoto(AppOnDevice app, string field)
        {
            var file = Path.Combine(DeviceFolder, "..", "site.jpg");
            File.WriteAllBytes(file, Convert.FromBase64String(Jpeg));
            app.Execute("tap " + field);
            WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"), 30);
            app.Execute("picture " + file);
            app.Execute("tap btnPicture");
            app.Execute("tap btnSave");
            app.Execute("tap saveButton");
        }
    }
}
