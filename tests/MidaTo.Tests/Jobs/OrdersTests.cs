namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Orders (left menu, group Orders), as the foreman (role 2; the demo subcontractor gets no orders): an
    /// available order is accepted and becomes one of mine (E2).
    /// </summary>
    [Collection("Device")]
    public sealed class OrdersTests : MenuJobTests
    {
        private const string Foreman = "8a1c2d3e-4f50-4617-8293-a4b5c6d7e8f9";

        [Fact]
        public void AnAcceptedOrderLeavesTheAvailableListAndOpensAsMine()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMenuItem(app, "Orders", "Available orders");
                app.Execute("tap listView " + app.RowOf("listView", "Leaking valve at pier 3"));
                Assert.Contains("#HeaderTextView \"Leaking valve at pier 3\"", app.Screen());
                Assert.Contains("#field_value_tv \"Harbour Authority\"", app.Screen());

                app.Execute("tap AcceptButton");
                WaitFor(app, s => s.Contains("#titleTextView \"" + AppOnDevice.Text("Accepted") + "\""));
                var order = Server.Stored("/V2/Orders").OfType<JsonObject>().Single(o => o["Id"].GetValue<int>() == 501);
                Assert.Equal(Foreman, Assert.Single(order["Workers"].AsArray()).ToString());

                // The popup's first choice: the accepted order, now one of mine, with me as its worker.
                app.Execute("tap buttonsSection 0");
                WaitFor(app, s => s.Contains("#workersSection"));
                Assert.Contains("#headerTextView \"Leaking valve at pier 3\"", app.Screen());
                Assert.Contains("#field_value_tv \"Frida Foreman\"", app.Screen());

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Available orders"));
                Assert.DoesNotContain("Leaking valve at pier 3", app.Screen());
                Assert.Contains("\"Install projector in hall B\"", app.Screen());
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "My orders"));
                Assert.Contains("\"Leaking valve at pier 3\"", app.Screen());
            }
        }

        /// <summary>
        /// A first start, signed in as the foreman.
        /// </summary>
        private AppOnDevice ForemanSignedIn()
        {
            var app = Start();
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText foreman");
            app.Execute("type passwordEditText foreman123");
            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
            return app;
        }
    }
}
