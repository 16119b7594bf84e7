/*
 * Device tests that drive the goods consumption registration through AppOnDevice commands, then
 * check both the screen and what the test server stored. Each test signs in, opens Goods and
 * Register consumption, and acts by tapping and typing into views named by id; Row and RowOf find
 * a list row by its text, so the tests do not depend on list order. WaitFor is used wherever the
 * app answers later than the command, such as server searches, saves and closing notices.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Goods consumption: the user, online, opens Goods, then Register consumption, picks a goods item by its
    /// barcode and another from the supplier catalogue, signs, and saves; the server keeps one consumption a goods item
    /// with the signature, and the consumptions overview lists them, signed. A barcode the company does not know shows the
    /// app's message and picks nothing.
    /// </summary>
    [Collection("Device")]
    public sealed class GoodsConsumptionTests : MenuJobTests
    {
        [Fact]
        public void AConsumptionPickedByBarcodeAndFromTheCatalogueIsSavedSignedAndListed()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register consumption");
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                // The barcode is given to the device before the scan row is tapped, and the next
                // line checks that the goods it matched are on screen.
                app.Execute("barcode 7031234500017");
                app.Execute("tap scanRow/stack_row_view");
                Assert.Contains("\"Gravel 0-32 (t)\"", app.Screen());
                app.Execute("type quantity/valueTextView 3");

                // A second line from the supplier catalogue: its category, then a search. With two lines, each offers its delete.
                app.Execute("tap add_commodity_relative_layout");
                // A single line shows no delete icon, so two icons prove that the second line was
                // added.
                Assert.Equal(2, Regex.Matches(app.Screen(), "#deleteIcon").Count);
                app.Execute("tap category/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "FenvarixVvs"));
                app.Execute("tap goods/stack_row_view");
                app.Execute("type searchEditText pex 16");
                // The search reaches the server, so the results are waited for before a row is
                // looked up.
                WaitFor(app, s => s.Contains("\"Pipe PEX 16 mm (m)\""));
                app.Execute("tap listView " + Row(app, "listView", "Pipe PEX 16 mm (m)"));
                app.Execute("type quantity/valueTextView 12");
                app.Execute("tap save_button");

                app.Execute("tap consumption_registration_sign_section/stack_row_view");
                // The signature is drawn and confirmed, then the signer's name and email are typed
                // and confirmed with a second okPanel tap.
                app.Execute("draw signatureView");
                app.Execute("tap okPanel");
                app.Execute("type nameSection/valueEditText Kari Nordmann");
                app.Execute("type emailSection/valueEditText kari@example.com");
                app.Execute("tap okPanel");
                TakePhoto(app, "consumption_registration_photos_section/stackRowView");
                app.Execute("tap consumption_registration_save_button");

                WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("ConsumptionSaved") + "\""));
                var kept = Server.Stored("/GoodsConsumptions");
                // Each kept consumption becomes "Commodity:Amount", for example "51:3" for the
                // scanned line and "9101:12" for the catalogue line. Both lists are sorted, so the
                // order in which the server stored them does not matter.
                Assert.Equal(new[] { "51:3", "9101:12" }, kept.Select(c => c["Commodity"] + ":" + c["Amount"]).OrderBy(x => x));
                var signatures = Server.Stored("/Signature");
                // Each consumption needs exactly one signature whose ItemId is that consumption's
                // Id.
                Assert.Equal(kept.Select(c => (int)c["Id"]).OrderBy(i => i), signatures.Select(s => (int)s["ItemId"]).OrderBy(i => i));
                Assert.All(signatures, s => Assert.Equal("Kari Nordmann", (string)s["Name"]));
                // The Ids arrays of all stored pictures are flattened, and the result must equal
                // the consumption ids, so the one photo is linked to every line.
                Assert.Equal(kept.Select(c => (int)c["Id"]).OrderBy(i => i), Server.Stored("/Picture").SelectMany(p => p["Ids"].AsArray()).Select(i => (int)i).OrderBy(i => i));

                // The notice has to close before the left menu can be opened.
                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Consumptions"));
                WaitFor(app, s => s.Contains("MidaToOverviewConsumptionView"));
                Assert.Contains("#amount \"3 t\"", app.Screen());
                Assert.Contains("#name \"Pipe PEX 16 mm\"", app.Screen());

                // Opened again, the signed consumption shows its signer, and the one of the catalogue's product that product.
                app.Execute("tap ListView " + Row(app, "ListView", "3 t"));
                WaitFor(app, "#field_value_tv \"Kari Nordmann\"");
                // Back returns to the overview, so the second row can be opened there.
                app.Execute("back");
                app.Execute("tap ListView " + Row(app, "ListView", "Pipe PEX 16 mm"));
                WaitFor(app, "#field_value_tv \"Pipe PEX 16 mm (m)\"");
            }
        }

        [Fact]
        public void ACatalogueSearchWithAnAmpersandFindsWhatHoldsIt()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register consumption");
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("tap category/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "FenvarixVvs"));
                app.Execute("tap goods/stack_row_view");
                app.Execute("type searchEditText valve & fitting");
                WaitFor(app, s => s.Contains("\"Valve & fitting kit (pcs)\""));
                // An item without the whole phrase must be missing, which shows that the search
                // filters by the ampersand text and does not list everything.
                Assert.DoesNotContain("\"Ball valve 3/4 (pcs)\"", app.Screen());
            }
        }

        [Fact]
        public void AnUnknownBarcodeShowsTheMessageAndPicksNothing()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Goods", "Register consumption");
                app.Execute("tap consumption_registration_commodity_section/stack_row_view");
                app.Execute("barcode 0000000000000");
                app.Execute("tap scanRow/stack_row_view");

                WaitFor(app, s => s.Contains(AppOnDevice.Text("BarcodeError")));
                Assert.DoesNotContain("Gravel", app.Screen());
                // Nothing was picked, so the server never received a consumption.
                Assert.Null(Server.Stored("/GoodsConsumptions"));
            }
        }
    }
}
