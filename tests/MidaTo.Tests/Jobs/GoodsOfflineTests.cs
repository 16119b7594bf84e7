/*
 * Switches the app offline and saves one goods consumption and one goods production. It checks
 * that the server has neither, then goes back online and checks that both arrive flagged as
 * offline. The order matters: both must be saved while offline, so that the later switch online is
 * what sends them.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Goods consumption and production offline: registered while offline they wait on the phone,
    /// and going online sends them.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsOfflineTests : MenuJobTests
    {
        [Fact]
        public void AConsumptionAndAProductionRegisteredOfflineAreSentWhenBackOnline()
        {
            using (var app = SignedIn())
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Go offline"));
                // yesButton confirms going offline.
                app.Execute("tap yesButton");

                OpenMenuItem(app, "Goods", "Register consumption");
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("tap category/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Aggregates"));
                app.Execute("tap goods/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Sand 0-8 (t)"));
                app.Execute("type quantity/valueTextView 6");
                app.Execute("tap save_button");
                app.Execute("tap consumption_registration_save_button");
                WaitFor(app, "\"" + AppOnDevice.Text("ConsumptionSaved") + "\"");
                // The saved message must close before the menu is tapped again.
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Register production"));
                app.Execute("tap commoditySection/stack_row_view");
                app.Execute("type amountSection/valueTextView 25");
                app.Execute("tap SaveButton");
                app.Execute("tap SaveBtn");
                WaitFor(app, "\"" + AppOnDevice.Text("ManufacturingSaved") + "\"");
                // Both saved messages have shown by now, yet neither path has anything stored, so
                // the records are held on the phone.
                Assert.Null(Server.Stored("/GoodsConsumptions"));
                Assert.Null(Server.Stored("/GoodsProductions"));

                app.Execute("tap menu_sector");
                app.Execute("tap go_online_button");
                // Waits with a limit of 30 instead of the default until the user menu is back. The
                // regex needs whitespace or the end of a line after #userMenu, so an id such as
                // #userMenuButton does not count.
                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline), 30);

                var consumption = Assert.Single(Server.Stored("/GoodsConsumptions"));
                Assert.Equal(52, (int)consumption["Commodity"]);
                // Offline set to true on both records marks them as registered while offline.
                Assert.True((bool)consumption["Offline"]);
                var production = Assert.Single(Server.Stored("/GoodsProductions"));
                // The amount typed as 25 comes back as a number.
                Assert.Equal(25, (double)production["Amount"]);
                Assert.True((bool)production["Offline"]);
            }
        }
    }
}
