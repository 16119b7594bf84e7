namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// The goods overviews: from the consumptions overview the user sees the statistics summed from the
    /// server's registrations, opens one and changes its amount, deletes another, and the statistics follow.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsOverviewTests : MenuJobTests
    {
        [Fact]
        public void ConsumptionsAreEditedAndDeletedFromTheOverviewAndTheStatisticsFollow()
        {
            using (var app = SignedIn())
            {
                // Two lines of the same goods, scanned twice: 3 t and 4 t.
                OpenMenuItem(app, "Goods", "Register consumption");
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("barcode 7031234500017");
                app.Execute("tap scanRow/stack_row_view");
                app.Execute("type quantity/valueTextView 3");
                app.Execute("tap add_commodity_relative_layout");
                app.Execute("barcode 7031234500017");
                app.Execute("tap scanRow/stack_row_view");
                app.Execute("type quantity/valueTextView 4");
                app.Execute("tap save_button");
                app.Execute("tap consumption_registration_save_button");
                WaitFor(app, "\"" + AppOnDevice.Text("ConsumptionSaved") + "\"");
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Consumptions"));
                app.Execute("tap StatisticsButton");
                WaitFor(app, "#goodstransportation_statistics_amount_textview \"7 t\"");
                app.Execute("tap CloseButton");

                // The newest (4 t) is opened and changed to 5 t; the other (3 t, the last row) is deleted.
                app.Execute("tap ListView " + Row(app, "ListView", "4 t"));
                app.Execute("type consumption_registration_quontity_section/valueEditText 5");
                app.Execute("tap consumption_registration_save_button");
                WaitFor(app, s => s.Contains("#amount \"5 t\"") && !s.Contains("layoutToasterTxtHeader"));
                app.Execute("tap deleteFrameLayout");
                app.Execute("tap button1");

                var kept = Assert.Single(Server.Stored("/GoodsConsumptions"));
                Assert.Equal(5, (double)kept["Amount"]);
                app.Execute("tap StatisticsButton");
                WaitFor(app, "#goodstransportation_statistics_amount_textview \"5 t\"");
            }
        }
    }
}
