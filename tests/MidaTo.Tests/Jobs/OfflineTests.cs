namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using MidaTo.Shared.Models.DTO;
    using SQLite;
    using Xunit;

    /// <summary>
    /// Offline mode and sync: the user goes offline from the left menu, registers a goods
    /// transportation that the offline manager queues in the device's database, and goes online again, when the
    /// sync sends the queue to the server. Then the rules it rests on: the persisted state picks the data manager,
    /// the queue row carries its type, and the state turns Overdue after the allowed days.
    /// </summary>
    [Collection("Device")]
    public sealed class OfflineTests : MenuJobTests
    {
        [Fact]
        public void ATransportationRegisteredOfflineIsQueuedAndSentWhenBackOnline()
        {
            using (var app = SignedIn())
            {
                GoOffline(app);
                Assert.True(app.Shows("MobileOfflineTopWidget"));

                RegisterTransportation(app, "12");

                Assert.Null(Server.Stored("/Transportations"));

                app.Execute("tap go_online_button");

                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline), 30);
                Assert.False(app.Shows("MobileOfflineTopWidget"));
                var sent = Assert.Single(Server.Stored("/Transportations")).AsObject();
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
            using (var app = SignedIn())
            {
                // The network goes: the phone reports it and the server no longer answers.
                await Server.StopAsync();
                app.SetOnline(false);
                WaitFor(app, s => Regex.IsMatch(s, "#yesButton(\\s|$)", RegexOptions.Multiline), 30);
                app.Execute("tap yesButton");
                Assert.True(app.Shows("MobileOfflineTopWidget"));

                // Going online finds no server: the popup offers to stay offline.
                app.Execute("tap go_online_button");
                WaitFor(app, s => Regex.IsMatch(s, "#yesButton(\\s|$)", RegexOptions.Multiline), 30);
                app.Execute("tap yesButton");
                Assert.True(app.Shows("MobileOfflineTopWidget"));
                Assert.False(app.Shows("syncProgressBar"));
            }
        }

        [Fact]
        public async Task AfterARestartOfflineTheAppRegistersIntoItsQueueWithoutTheServer()
        {
            using (var app = SignedIn())
            {
                GoOffline(app);
            }

            var url = Server.Url;
            await Server.StopAsync();
            using (var app = AppOnDevice.Start(DeviceFolder, url))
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
            using (var app = SignedIn())
            {
                GoOffline(app);
            }

            // The demo company allows 7 days offline: the 7th day is still Offline.
            MoveOfflineStartBack(TimeSpan.FromDays(6));
            using (var app = Start())
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Goods"));

                Assert.DoesNotContain("\"" + AppOnDevice.Text("OfflinePeriodExpired") + "\"", app.Screen());
                Assert.Contains("\"Register transportation\"", app.Screen());
            }

            MoveOfflineStartBack(TimeSpan.FromDays(1));
            using (var app = Start())
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Goods"));

                var screen = app.Screen();
                Assert.Contains("\"" + AppOnDevice.Text("OfflinePeriodExpired") + "\"", screen);
                Assert.Contains("\"Transportations\"", screen);
                Assert.DoesNotContain("\"Register transportation\"", screen);
            }
        }

        /// <summary>
        /// The left menu's "Go offline" item, then yes in the popup that lists the offline modules.
        /// </summary>
        internal static void GoOffline(AppOnDevice app)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Go offline"));
            app.Execute("tap yesButton");
        }

        /// <summary>
        /// Goods, Register transportation, with the project and goods the page proposes, the vehicle Truck 12 and the given amount.
        /// </summary>
        internal static void RegisterTransportation(AppOnDevice app, string amount)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Goods"));
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Register transportation"));
            Assert.True(app.Shows("AmountSection"));

            app.Execute("tap VehicleSection/stack_row_view");
            app.Execute("tap template_list " + app.RowOf("template_list", "Truck 12"));
            app.Execute("type AmountSection/valueEditText " + amount);
            app.Execute("tap SaveButton");

            WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""), 30);

            // The follow-up popup's last choice, Close.
            app.Execute("tap buttonsSection/itemView");
            WaitFor(app, s => !s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""), 30);
        }

        /// <summary>
        /// Sets the day the app went offline further back, as the days pass on the phone.
        /// </summary>
        private void MoveOfflineStartBack(TimeSpan time)
        {
            var file = Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml");
            var text = File.ReadAllText(file);
            text = Regex.Replace(text, "(name=\"OfflineStartDate\" value=\")(\\d+)", m => m.Groups[1].Value + (long.Parse(m.Groups[2].Value) - time.Ticks));
            File.WriteAllText(file, text);
        }

        private QueuedRow[] QueuedRows()
        {
            using (var database = new SQLiteConnection(Path.Combine(DeviceFolder, "databases", "MidaTo.db3"), SQLiteOpenFlags.ReadOnly))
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
