/*
 * Adds a goods item through Goods overview, checks the entry the server stored, and then picks
 * that item on the consumption page opened from the left menu. A second test fills in only the
 * name and checks that the save is refused with a message and nothing is posted.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// The goods catalogue: the user opens Goods, then Goods overview, adds a goods item, and then picks it in
    /// a consumption registration. A goods item without a number is refused with the app's message and not sent.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsCatalogueTests : MenuJobTests
    {
        [Fact]
        public void AGoodsItemAddedToTheCatalogueCanBePickedInARegistration()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Goods overview");
                app.Execute("tap addButton");
                app.Execute("type nameSection/valueEditText Cement 25 kg");
                app.Execute("type numberSection/ValueEditText C-025");
                app.Execute("type quantitySection/valueEditText 40");
                app.Execute("type priceSection/valueEditText 89");
                app.Execute("tap categorySection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Aggregates"));
                app.Execute("tap unitSection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "bag"));
                app.Execute("tap saveButton");

                WaitFor(app, "\"" + AppOnDevice.Text("GoodsSaved") + "\"");
                // Single with a predicate finds the new item among the stored goods, and fails if
                // that name was stored more than once.
                var kept = Server.Stored("/Goods").Single(g => (string)g["Name"] == "Cement 25 kg");
                Assert.Equal(44, (int)kept["UnitId"]);
                // The price typed as the text 89 comes back as a number.
                Assert.Equal(89, (double)kept["Price"]);

                // Waits for the saved message to close before the left menu is tapped.
                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Register consumption"));
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("tap goods/stack_row_view");
                // The picker lists the item with its unit in brackets after the name.
                app.Execute("tap listView " + Row(app, "listView", "Cement 25 kg (bag)"));
                // The closing quote is left off, so the field may show more text after the name.
                Assert.Contains("#field_value_tv \"Cement 25 kg", app.Screen());
            }
        }

        [Fact]
        public void AGoodsItemWithoutANumberIsRefusedAndNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Goods overview");
                app.Execute("tap addButton");
                app.Execute("type nameSection/valueEditText Cement 25 kg");
                app.Execute("tap saveButton");

                // The refusal is read at once, without a wait, and uses the app's text under
                // CommodityError2.
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("CommodityError2") + "\"", app.Screen());
                // The test expects Stored to give null for a path that nothing was posted to.
                Assert.Null(Server.Stored("/Goods"));
            }
        }
    }
}
