namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Orders (left menu, group Orders), as the foreman (role 2; the demo subcontractor gets no orders): an
    /// available order is accepted and becomes one of mine (E2); hours and workers are added to my order, which
    /// is saved and completed (E3).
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

        [Fact]
        public void HoursAndWorkersAreAddedToMyOrderWhichIsSavedAndCompleted()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMyOrder(app);

                // Hours for the order: first without an end time, which the rules refuse before anything is sent.
                app.Execute("tap addWorkhoursButton");
                Assert.Contains("#field_value_tv \"* Service lamp posts at the depot\"", app.Screen());
                app.Execute("tap saveButton");
                Assert.True(app.Shows("layoutToasterTxtHeader"));
                Assert.Null(Server.Stored("/WorkHour"));
                WaitForToasterToClose(app);
                app.Execute("tap toSection");
                app.Execute("type ToTextView 12:30");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#buttonsSection"));
                Assert.Equal("503", Assert.Single(Server.Stored("/WorkHour"))["OrderId"].ToString());
                app.Execute("tap buttonsSection 2");

                // The order lists the hours, with who worked them.
                OpenMyOrder(app);
                app.Execute("tap hoursSection/stackRowView");
                WaitFor(app, s => s.Contains("#workhourAmountTextView"));
                Assert.Contains("#userNameTextView \"Frida Foreman\"", app.Screen());
                app.Execute("back");

                // A second worker; the choice is saved at once.
                app.Execute("tap workersSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Willa Welder"));
                app.Execute("tap okPanel");
                WaitFor(app, s => s.Contains("#workersSection"));
                Assert.Equal(new[] { Foreman, "c1d2e3f4-a5b6-4c78-9d01-e2f3a4b5c6d7" }, Order(503)["Workers"].AsArray().Select(w => w.ToString()));

                // An edited comment is saved (PUT /V2/Orders); the page returns to my orders.
                app.Execute("type commentSection/midatoedittext_value Two posts rewired");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#HeaderText"));
                Assert.Equal("Two posts rewired", Order(503)["Comments"].ToString());

                // Completed, not billable: it leaves my orders.
                app.Execute("tap ListView " + app.RowOf("ListView", "Service lamp posts at the depot"));
                app.Execute("tap completedSection/midatocheckbox_value");
                app.Execute("tap notBillableTextView");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#HeaderText"));
                Assert.True(Order(503)["Completed"].GetValue<bool>());
                Assert.False(Order(503)["Billable"].GetValue<bool>());
                Assert.DoesNotContain("Service lamp posts at the depot", app.Screen());
            }
        }

        private static void OpenMyOrder(AppOnDevice app)
        {
            // The Orders group stays unfolded once it has been opened.
            app.Execute("tap menu_sector");
            if (!app.Screen().Contains("\"My orders\""))
            {
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Orders"));
            }

            app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "My orders"));
            app.Execute("tap ListView " + app.RowOf("ListView", "Service lamp posts at the depot"));
            Assert.Contains("#headerTextView \"Service lamp posts at the depot\"", app.Screen());
        }

        private JsonObject Order(int id)
        {
            return Server.Stored("/V2/Orders").OfType<JsonObject>().Single(o => o["Id"].GetValue<int>() == id);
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
