namespace MidaTo.Tests.Jobs
{
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using SQLite;
    using Xunit;

    /// <summary>
    /// Orders (left menu, group Orders), as the foreman (role 2; the demo subcontractor gets no orders): an
    /// available order is accepted and becomes one of mine; hours, goods and workers are added to my order, which
    /// is saved and completed (a save that fails with a photo attached shows its error, not an update); a new order
    /// is made, placed where the phone is.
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

                // The orders the server holds are cached on the phone (OrderDTO) for offline use.
                using (var database = new SQLiteConnection(Path.Combine(DeviceFolder, "databases", "MidaTo.db3"), SQLiteOpenFlags.ReadOnly))
                {
                    Assert.Equal(new[] { 501, 502, 503 }, database.QueryScalars<int>("SELECT Id FROM OrderDTO ORDER BY Id"));
                }
            }
        }

        [Fact]
        public void HoursGoodsAndWorkersAreAddedToMyOrderWhichIsSavedAndCompleted()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMyOrder(app);

                // Hours for the order, the day's suggested times with the end moved.
                app.Execute("tap addWorkhoursButton");
                Assert.Contains("#field_value_tv \"* Service lamp posts at the depot\"", app.Screen());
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

                // Goods used on the order: a consumption registered from it is listed on it.
                app.Execute("tap addGoodsButton");
                Assert.Contains("#field_value_tv \"*Service lamp posts at the depot\"", app.Screen());
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("tap goods/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Gravel 0-32 (t)"));
                app.Execute("type quantity/valueTextView 5");
                app.Execute("tap save_button");
                app.Execute("tap consumption_registration_save_button");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader"));
                Assert.Equal(503, Assert.Single(Server.Stored("/GoodsConsumptions"))["Project"].GetValue<int>());
                WaitForToasterToClose(app);
                OpenMyOrder(app);
                app.Execute("tap goodsSection/stackRowView");
                WaitFor(app, s => s.Contains("#amountUnitTextView"));
                Assert.Contains("#titleTextView \"Gravel 0-32 (t)\"", app.Screen());
                Assert.Contains("#amountUnitTextView \"5 t\"", app.Screen());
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
                Assert.Contains("#notBillableTextView \"" + AppOnDevice.Text("NotBillable") + "\"", app.Screen());
                app.Execute("tap notBillableTextView");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#HeaderText"));
                Assert.True(Order(503)["Completed"].GetValue<bool>());
                Assert.False(Order(503)["Billable"].GetValue<bool>());
                Assert.DoesNotContain("Service lamp posts at the depot", app.Screen());
            }
        }

        [Fact]
        public void MyOrderWithAPhotoThatCannotBeSavedIsNotReportedUpdated()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMyOrder(app);
                TakePhoto(app, "photosSection/stackRowView");
                app.Execute("network off");
                app.Execute("tap saveButton");
                WaitFor(app, "#message \"" + AppOnDevice.Text("NoInternet") + "\"");
                app.Execute("tap button1");

                // Saved once the connection is back, with its photo.
                app.Execute("network on");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("OrderUpdated") + "\"");
                Assert.Equal(503, Assert.Single(Server.Stored("/Picture"))["Ids"][0].GetValue<int>());
            }
        }

        [Fact]
        public async Task TheGoodsSumOfMyOrderStaysWhenItsGoodsAreOpenedAgain()
        {
            using (var http = await SignedInClientAsync("foreman", "foreman123"))
            {
                var saved = await http.PostAsync("/Goods", Json(new JsonObject { ["Name"] = "Cable", ["Price"] = 20, ["CategoryId"] = 31, ["UnitId"] = 41, ["Active"] = true }));
                var cable = JsonNode.Parse(await saved.Content.ReadAsStringAsync())["Result"][0]["Id"].GetValue<int>();
                await http.PostAsync("/GoodsConsumptions", Json(new JsonObject { ["Date"] = "2026-01-05T00:00:00", ["Project"] = 503, ["Goods"] = new JsonArray(new JsonObject { ["Id"] = cable, ["Amount"] = 3 }) }));
            }

            using (var app = ForemanSignedIn())
            {
                // The second opening asks for the next page, which is empty; the sum stays that of the goods loaded.
                OpenMyOrder(app);
                app.Execute("tap goodsSection/stackRowView");
                WaitFor(app, "#footerValueText \"60\"");
                app.Execute("back");
                app.Execute("tap goodsSection/stackRowView");
                WaitFor(app, s => s.Contains("#amountUnitTextView"));
                Assert.Contains("#footerValueText \"60\"", app.Screen());
            }
        }

        [Fact]
        public void ANewOrderWithItsPlaceFromTheGpsIsSentOnceItHasAName()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMenuItem(app, "Orders", "New order");
                Assert.Contains("#ValueEditText \"1004\"", app.Screen());

                // Without a name the rules refuse it, and nothing is sent.
                app.Execute("type mobilePageOrder_CompletedBefore_tv/valueEditText 4");
                app.Execute("tap mobilePageOrder_complete_bt");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader"));
                Assert.Null(Server.Stored("/V2/Orders"));
                WaitForToasterToClose(app);

                app.Execute("type mobilePageOrder_name_tv/valueEditText Repaint the ferry ramp");
                app.Execute("tap mobilePageOrder_ordertype_tv/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Installation"));

                // A department picked shows by its name; the workshop has one worker, who becomes the recipient.
                app.Execute("tap mobilePageOrder_OrderRecipientsDepartments_tv/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Field service"));
                app.Execute("tap okPanel");
                Assert.Contains("#field_value_tv \"Field service\"", app.Screen());
                app.Execute("tap mobilePageOrder_OrderRecipientsDepartments_tv/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Field service"));
                app.Execute("tap listView " + app.RowOf("listView", "Workshop"));
                app.Execute("tap okPanel");
                Assert.Contains("#field_value_tv \"Willa Welder\"", app.Screen());

                // A customer not yet listed is made on the spot, with the next free customer number.
                app.Execute("tap mobilePageOrder_customer_tv/stack_row_view");
                Assert.Contains("\"City School Board\"", app.Screen());
                app.Execute("tap PlusButton");
                app.Execute("type nameSection/midatoedittext_value Ferry Company");
                app.Execute("tap FindNumberButton");
                Assert.Contains("#ValueEditText \"104\"", app.Screen());
                app.Execute("tap SaveButton");
                WaitForToasterToClose(app);
                Assert.Contains("#field_value_tv \"Ferry Company\"", app.Screen());

                // The place: the map opens where the phone is, and a tap on it sets the order there.
                app.Execute("gps 59.9139 10.7522");
                app.Execute("tap PositionButton");
                app.Execute("tap mapView");
                app.Execute("tap saveButton");

                // A photo from the camera goes with the order.
                TakePhoto(app, "mobilePageOrder_photaos_tv/stackRowView");
                Assert.Contains("#value \"1\"", app.Screen());
                app.Execute("tap mobilePageOrder_complete_bt");

                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("OrderSaved") + "\""));
                var sent = Assert.Single(Server.Stored("/V2/Orders").OfType<JsonObject>(), o => o["Name"]?.ToString() == "Repaint the ferry ramp");
                Assert.Equal("1004", sent["Number"].ToString());
                Assert.Equal(2, sent["OrderType"].GetValue<int>());
                Assert.Equal(4, sent["CustomerId"].GetValue<int>());
                Assert.Equal(4, sent["CompletedBefore"].GetValue<int>());
                Assert.Equal("c1d2e3f4-a5b6-4c78-9d01-e2f3a4b5c6d7", Assert.Single(sent["Recipients"].AsArray()).ToString());
                Assert.Equal(59.9139, sent["Position"]["Latitude"].GetValue<double>());
                Assert.Equal(10.7522, sent["Position"]["Longitude"].GetValue<double>());

                var picture = Assert.Single(Server.Stored("/Picture").OfType<JsonObject>());
                Assert.Equal(3, picture["Type"].GetValue<int>());
                Assert.Equal(sent["Id"].GetValue<int>(), picture["Ids"][0].GetValue<int>());

                // The page is emptied for the next order, which gets the next number.
                WaitFor(app, s => s.Contains("#ValueEditText \"1005\""));
            }
        }

        [Fact]
        public void ADepartmentThatNoRecipientBelongsToOffersNoRecipients()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMenuItem(app, "Orders", "New order");
                app.Execute("tap mobilePageOrder_OrderRecipientsDepartments_tv/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Field service"));
                app.Execute("tap okPanel");

                // Field service swapped for the entry without a department: its workers are no longer offered.
                app.Execute("tap mobilePageOrder_OrderRecipientsDepartments_tv/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Field service"));
                app.Execute("tap listView " + app.RowOf("listView", AppOnDevice.Text("WithoutDepartment")));
                app.Execute("tap okPanel");
                app.Execute("tap mobilePageOrder_recipient_tv/stack_row_view");
                Assert.Contains("#universalMultiSelectListView", app.Screen());
                Assert.DoesNotContain("\"Frida Foreman\"", app.Screen());
                Assert.DoesNotContain("\"Per Planner\"", app.Screen());
            }
        }

        [Fact]
        public void ANewCustomerThatCannotBeSentShowsTheErrorOnItsPage()
        {
            using (var app = ForemanSignedIn())
            {
                OpenMenuItem(app, "Orders", "New order");
                app.Execute("tap mobilePageOrder_customer_tv/stack_row_view");
                app.Execute("tap PlusButton");
                app.Execute("type nameSection/midatoedittext_value Ferry Company");
                app.Execute("tap FindNumberButton");
                app.Execute("network off");
                app.Execute("tap SaveButton");

                // The refused save is told on the customer's page, which stays open.
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("NoInternet") + "\"");
                Assert.Contains("#nameSection", app.Screen());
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
