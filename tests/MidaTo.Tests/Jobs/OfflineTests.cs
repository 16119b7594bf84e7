namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using MidaTo.Shared.Models.DTO;
    using SQLite;
    using Xunit;

    /// <summary>
    /// Offline mode and sync (jobs M1 and M2): the user goes offline from the left menu, registers a goods
    /// transportation that the offline manager queues in the device's database, and goes online again, when the
    /// sync sends the queue to the server. Then the rules it rests on: the persisted state picks the data manager,
    /// the queue row carries its type, and the state turns Overdue after the allowed days.
    /// </summary>
    [Collection("Device")]
    public sealed class OfflineTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-offline-" + Guid.NewGuid().ToString("N"));
        private BackendServer server;

        private string Device => Path.Combine(folder, "device");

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
        public void ATransportationRegisteredOfflineIsQueuedAndSentWhenBackOnline()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);
                GoOffline(app);
                Assert.True(app.Shows("MobileOfflineTopWidget"));

                RegisterTransportation(app, "12");

                Assert.Null(server.Stored("/Transportations"));

                app.Execute("tap go_online_button");

                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline));
                Assert.False(app.Shows("MobileOfflineTopWidget"));
                var sent = Assert.Single(server.Stored("/Transportations")).AsObject();
                Assert.Equal(12, sent["Amount"].GetValue<double>());
                Assert.Equal(11, sent["Project"].GetValue<int>());
                Assert.Equal(51, sent["Product"].GetValue<int>());
                Assert.Equal(21, sent["Vehicle"].GetValue<int>());
                Assert.True(sent["Offline"].GetValue<bool>());
                Assert.Empty(QueuedRows());
            }
        }

        [Fact]
        public async Task ANetworkDropOnTheDashboardOffersOfflineAndGoingOnlineWithoutNetworkStaysOffline()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);

                // The network goes: the phone reports it and the server no longer answers.
                await server.StopAsync();
                app.SetOnline(false);
                WaitFor(app, s => Regex.IsMatch(s, "#yesButton(\\s|$)", RegexOptions.Multiline));
                app.Execute("tap yesButton");
                Assert.True(app.Shows("MobileOfflineTopWidget"));

                // Going online finds no server: the popup offers to stay offline.
                app.Execute("tap go_online_button");
                WaitFor(app, s => Regex.IsMatch(s, "#yesButton(\\s|$)", RegexOptions.Multiline));
                app.Execute("tap yesButton");
                Assert.True(app.Shows("MobileOfflineTopWidget"));
                Assert.False(app.Shows("syncProgressBar"));
            }
        }

        [Fact]
        public async Task AfterARestartOfflineTheAppRegistersIntoItsQueueWithoutTheServer()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);
                GoOffline(app);
            }

            var url = server.Url;
            await server.StopAsync();
            using (var app = AppOnDevice.Start(Device, url))
            {
                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("MobileOfflineTopWidget"));

                RegisterTransportation(app, "7.5");
            }

            var row = Assert.Single(QueuedRows());
            Assert.Equal(RegistrationItemTypeDescriptor.GoodsTransportation, (RegistrationItemTypeDescriptor)row.TypeDescriptor);
            var item = JsonNode.Parse(row.Json);
            Assert.Equal(7.5, item["Amount"].GetValue<double>());
            Assert.Equal("Bridge repair", item["ProjectName"].GetValue<string>());
            Assert.True(item["Offline"].GetValue<bool>());
        }

        [Fact]
        public void OfflineLongerThanTheAllowedDaysIsOverdueAndKeepsOnlyTheOverviews()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);
                GoOffline(app);
            }

            // The demo company allows 7 days offline: the 7th day is still Offline.
            MoveOfflineStartBack(TimeSpan.FromDays(6));
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Goods"));

                Assert.DoesNotContain("\"OfflinePeriodExpired\"", app.Screen());
                Assert.Contains("\"Register transportation\"", app.Screen());
            }

            MoveOfflineStartBack(TimeSpan.FromDays(1));
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Goods"));

                var screen = app.Screen();
                Assert.Contains("\"OfflinePeriodExpired\"", screen);
                Assert.Contains("\"Transportations\"", screen);
                Assert.DoesNotContain("\"Register transportation\"", screen);
            }
        }

        private static void LogIn(AppOnDevice app)
        {
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText demo");
            app.Execute("type passwordEditText demo123");
            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
        }

        /// <summary>
        /// The left menu's "Go offline" item, then yes in the popup that lists the offline modules.
        /// </summary>
        private static void GoOffline(AppOnDevice app)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Go offline"));
            app.Execute("tap yesButton");
        }

        /// <summary>
        /// Goods, Register transportation, with the project, vehicle and goods the page proposes and the given amount.
        /// </summary>
        private static void RegisterTransportation(AppOnDevice app, string amount)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Goods"));
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Register transportation"));
            Assert.True(app.Shows("AmountSection"));

            app.Execute("type AmountSection/valueEditText " + amount);
            app.Execute("tap SaveButton");

            WaitFor(app, s => s.Contains("\"TransportationSaved\""));

            // The follow-up popup's last choice, Close.
            app.Execute("tap buttonsSection/itemView");
            WaitFor(app, s => !s.Contains("\"TransportationSaved\""));
        }

        /// <summary>
        /// The number of the row of a list on screen that shows the given text.
        /// </summary>
        private static int Row(AppOnDevice app, string list, string text)
        {
            var lines = app.Screen().Split('\n');
            var start = Array.FindIndex(lines, l => Regex.IsMatch(l, "#" + list + "\\s*$"));
            Assert.True(start >= 0, list + " is not on screen");
            var indent = lines[start].Length - lines[start].TrimStart().Length;
            var row = -1;
            for (int i = start + 1; i < lines.Length && lines[i].Length - lines[i].TrimStart().Length > indent; i++)
            {
                var number = Regex.Match(lines[i], "^\\s*\\[(\\d+)\\]");
                if (number.Success)
                {
                    row = int.Parse(number.Groups[1].Value);
                }

                if (lines[i].Contains("\"" + text + "\""))
                {
                    return row;
                }
            }

            throw new Xunit.Sdk.XunitException("no row \"" + text + "\" in " + list);
        }

        /// <summary>
        /// Waits for what the app shows after a delayed post (a popup after a save, the dashboard after a sync).
        /// </summary>
        private static void WaitFor(AppOnDevice app, Func<string, bool> shown)
        {
            var clock = Stopwatch.StartNew();
            while (!shown(app.Screen()))
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "not shown:\n" + app.Screen());
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Sets the day the app went offline further back, as the days pass on the phone.
        /// </summary>
        private void MoveOfflineStartBack(TimeSpan time)
        {
            var file = Path.Combine(Device, "shared_prefs", "AppConfig.xml");
            var text = File.ReadAllText(file);
            text = Regex.Replace(text, "(name=\"OfflineStartDate\" value=\")(\\d+)", m => m.Groups[1].Value + (long.Parse(m.Groups[2].Value) - time.Ticks));
            File.WriteAllText(file, text);
        }

        private QueuedRow[] QueuedRows()
        {
            using (var database = new SQLiteConnection(Path.Combine(Device, "databases", "MidaTo.db3"), SQLiteOpenFlags.ReadOnly))
            {
                return database.Query<QueuedRow>("SELECT TypeDescriptor, Json FROM RegistrationItemDTOBase").ToArray();
            }
        }

        /// <summary>
        /// A row of the offline queue as the database holds it.
        /// </summary>
        public sealed class QueuedRow
        {
            public int TypeDescriptor { get; set; }

            public string Json { get; set; }
        }
    }
}
