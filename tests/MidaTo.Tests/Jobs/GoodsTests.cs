namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// Goods: the user, online, registers a transportation of goods from the left menu (Goods, then
    /// Register transportation) and it is saved on the server and listed in the transportations overview. Then the rule it rests on:
    /// a transportation without a vehicle is refused.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsTests : MenuJobTests
    {
        [Fact]
        public void ATransportationRegisteredOnlineIsSavedOnTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register transportation");
                Assert.True(app.Shows("AmountSection"));

                app.Execute("tap VehicleSection/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck 12"));
                app.Execute("type AmountSection/valueEditText 7");
                app.Execute("tap SaveButton");

                WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""));
                var sent = Assert.Single(Server.Stored("/Transportations")).AsObject();
                Assert.Equal(7, sent["Amount"].GetValue<double>());
                Assert.Equal(21, sent["Vehicle"].GetValue<int>());
                Assert.False(sent["Offline"].GetValue<bool>());

                // The follow-up popup's last choice, Close; then the transportations overview lists it.
                app.Execute("tap buttonsSection/itemView");
                WaitFor(app, s => !s.Contains("\"" + AppOnDevice.Text("TransportationSaved") + "\""));
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Transportations"));
                WaitFor(app, s => s.Contains("MidaToOverviewTransportationView"));
                Assert.Equal(0, app.RowOf("ListView", "7 t"));
                Assert.Contains("#machine \"Truck 12\"", app.Screen());
            }
        }

        [Fact]
        public void ATransportationWithoutAVehicleIsRefusedAndNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register transportation");
                Assert.True(app.Shows("AmountSection"));

                app.Execute("type AmountSection/valueEditText 7");
                app.Execute("tap SaveButton");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("GoodsError17") + "\"", app.Screen());
                Assert.True(app.Shows("AmountSection"));
                Assert.Null(Server.Stored("/Transportations"));
            }
        }
    }
}
