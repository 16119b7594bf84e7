namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// Goods (job F1): the user, online, registers a transportation of goods from the left menu (Goods, then
    /// Register transportation) and it is saved on the server and listed in the transportations overview. Then the rule it rests on:
    /// a transportation without a vehicle is refused.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-goods-" + Guid.NewGuid().ToString("N"));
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
        public void ATransportationRegisteredOnlineIsSavedOnTheServer()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);
                OpenRegistration(app);

                app.Execute("tap VehicleSection/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck 12"));
                app.Execute("type AmountSection/valueEditText 7");
                app.Execute("tap SaveButton");

                WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""));
                var sent = Assert.Single(server.Stored("/Transportations")).AsObject();
                Assert.Equal(7, sent["Amount"].GetValue<double>());
                Assert.Equal(21, sent["Vehicle"].GetValue<int>());
                Assert.False(sent["Offline"].GetValue<bool>());

                // The follow-up popup's last choice, Close; then the transportations overview lists it.
                app.Execute("tap buttonsSection/itemView");
                WaitFor(app, s => !s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""));
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Transportations"));
                WaitFor(app, s => s.Contains("MidaToOverviewTransportationView"));
                Assert.Equal(0, app.RowOf("ListView", "7 t"));
                Assert.Contains("#machine \"Truck 12\"", app.Screen());
            }
        }

        [Fact]
        public void ATransportationWithoutAVehicleIsRefusedAndNotSent()
        {
            using (var app = AppOnDevice.Start(Device, server.Url))
            {
                LogIn(app);
                OpenRegistration(app);

                app.Execute("type AmountSection/valueEditText 7");
                app.Execute("tap SaveButton");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("GoodsError17") + "\"", app.Screen());
                Assert.True(app.Shows("AmountSection"));
                Assert.Null(server.Stored("/Transportations"));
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

        private static void OpenRegistration(AppOnDevice app)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Goods"));
            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Register transportation"));
            Assert.True(app.Shows("AmountSection"));
        }

        private static void WaitFor(AppOnDevice app, Func<string, bool> shown)
        {
            var clock = Stopwatch.StartNew();
            while (!shown(app.Screen()))
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "not shown:\n" + app.Screen());
                Thread.Sleep(100);
            }
        }
    }
}
