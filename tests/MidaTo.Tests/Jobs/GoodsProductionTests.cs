namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Goods production: the user, online, opens Goods, then Register production, picks the product and its
    /// amount, the fuel, the hours and the machine, and saves; the server keeps it and the productions overview lists
    /// it. A production without goods is refused with the app's message and not sent.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsProductionTests : MenuJobTests
    {
        [Fact]
        public void AProductionRegisteredOnlineIsSavedAndListed()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register production");
                app.Execute("tap commoditySection/stack_row_view");
                Assert.Contains("\"Asphalt AB 11 (t)\"", app.Screen());
                app.Execute("type amountSection/valueTextView 25");

                // A second line offers each line's delete; the second is deleted again.
                app.Execute("tap AddCommodityRelativeLayout");
                Assert.Equal(2, Regex.Matches(app.Screen(), "#iconDelete").Count);
                app.Execute("tap iconDelete");
                // Back to one line, that line offers no delete.
                Assert.DoesNotContain("#iconDelete", app.Screen());
                app.Execute("tap SaveButton");
                app.Execute("type fuelSection/valueEditText 14");
                app.Execute("type durationSection/valueEditText 6");
                app.Execute("tap machineUsedSection/stack_row_view");
                app.Execute("tap template_list " + Row(app, "template_list", "Wheel loader Volvo L60"));
                TakePhoto(app, "photosSection/stackRowView");
                app.Execute("tap SaveBtn");

                WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("ManufacturingSaved") + "\""));
                var kept = Assert.Single(Server.Stored("/GoodsProductions"));
                Assert.Equal(new double[] { 54, 25, 14, 6, 32 }, new[] { "Product", "Amount", "FuelConsumption", "Duration", "Machine" }.Select(k => (double)kept[k]));
                Assert.Equal((int)kept["Id"], (int)Assert.Single(Server.Stored("/Picture"))["Ids"][0]);

                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Productions"));
                WaitFor(app, s => s.Contains("MidaToOverviewProductionView"));
                Assert.Contains("#amount \"25 t\"", app.Screen());
                Assert.Contains("#machine \"Wheel loader Volvo L60\"", app.Screen());
            }
        }

        [Fact]
        public void AProductionWithoutGoodsIsRefusedAndNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register production");
                app.Execute("type fuelSection/valueEditText 14");
                app.Execute("tap SaveBtn");

                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("GoodsError9") + "\"", app.Screen());
                Assert.Null(Server.Stored("/GoodsProductions"));
            }
        }
    }
}
