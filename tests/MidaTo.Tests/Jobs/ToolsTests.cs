/*
 * Drives the app on a device through text commands to search the tool register, open a tool's
 * card, photograph a tool and move picked tools, then checks both the screen dump and what the
 * test server stored. Each test signs in, opens "Find tools" from the left menu and works from its
 * list. PickLastToolAt and CountOf are the steps the tests share. Rows are found by their text
 * through RowOf rather than by fixed indexes, so the seeded order of a list does not matter.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Tools, as a user does them from the left menu after logging in: search the tool register and open a tool's
    /// card (menu 701), and move the tools picked in the search to another location.
    /// </summary>
    [Collection("Device")]
    public sealed class ToolsTests : MenuJobTests
    {
        [Fact]
        public void TheSearchFindsToolsByTextAndLocationAndOpensAToolsCard()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Tools", "Find tools");
                // With no text and no location filter, the list shows all four seeded tools;
                // CountOf counts the name-label lines of the screen dump.
                Assert.Equal(4, CountOf(app.Screen(), "#nameLabel "));

                app.Execute("type searchEditText laser");
                app.Execute("action searchEditText");
                var screen = app.Screen();
                Assert.Contains("#nameLabel \"Rotating laser level\"", screen);
                Assert.Equal(1, CountOf(screen, "#nameLabel "));

                // Typing with no text clears the field, so the location filter below works on the
                // whole register and not on the "laser" result.
                app.Execute("type searchEditText");
                app.Execute("action searchEditText");
                app.Execute("tap locationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Main depot"));
                screen = app.Screen();
                Assert.Contains("#nameLabel \"Hammer drill Hilti TE 30\"", screen);
                Assert.Contains("#nameLabel \"Angle grinder 125 mm\"", screen);
                // Two tools at the main depot: the laser found before is kept at another location,
                // so it is not among them.
                Assert.Equal(2, CountOf(screen, "#nameLabel "));

                app.Execute("tap generalListView " + app.RowOf("generalListView", "Angle grinder 125 mm"));
                screen = app.Screen();
                // The card is checked by three of its field values, each matched as a whole quoted
                // string.
                Assert.Contains("#field_value_tv \"V-502\"", screen);
                Assert.Contains("#field_value_tv \"Power tools\"", screen);
                Assert.Contains("#field_value_tv \"Main depot\"", screen);
            }
        }

        [Fact]
        public void AToolsNewPhotoIsCroppedAndUploaded()
        {
            // Roles 2 to 5 may photograph a tool: the foreman.
            using (var app = SignedIn(false, "foreman", "foreman123"))
            {
                // The photo file is written one folder above DeviceFolder, from the Jpeg constant,
                // before the camera page asks for it.
                var file = System.IO.Path.Combine(DeviceFolder, "..", "site.jpg");
                System.IO.File.WriteAllBytes(file, System.Convert.FromBase64String(Jpeg));
                OpenMenuItem(app, "Tools", "Find tools");
                app.Execute("tap generalListView " + app.RowOf("generalListView", "Angle grinder 125 mm"));
                app.Execute("tap tools_details_takePicture_svgImageView");
                // The camera activity gets a longer wait, 30, than the later waits, which use
                // WaitFor's own default.
                WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"), 30);
                app.Execute("picture " + file);
                app.Execute("tap btnPicture");
                WaitFor(app, s => s.Contains("#rotateImageView"));
                app.Execute("tap saveButton");
                // The condition polls the server store until a picture post arrives; Stored gives
                // null while nothing is kept under that path.
                WaitFor(app, s => Server.Stored("/Picture") != null);
                var picture = Assert.Single(Server.Stored("/Picture"));
                Assert.Equal(20, (int)picture["Type"]);
                // 502 is the grinder's id on the server, the same id the move test expects for it.
                Assert.Equal(502, (int)picture["Ids"][0]);

                // Opened again, the tool has its photo: a new one would replace it.
                app.Execute("back");
                app.Execute("tap generalListView " + app.RowOf("generalListView", "Angle grinder 125 mm"));
                app.Execute("tap tools_details_takePicture_svgImageView");
                // A second tap on the camera icon now asks whether to replace the photo, which
                // shows the upload was linked to this tool.
                WaitFor(app, s => s.Contains("\"" + AppOnDevice.Text("DoYouWantReplacePhotoTools") + "\""));
            }
        }

        [Fact]
        public void ToolsPickedInTheSearchAreMovedAndTheNextSearchShowsThemThere()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Tools", "Find tools");

                // The picked tools stay on top of the list; the one just found is the last row.
                PickLastToolAt(app, "Main depot");
                // A pick at a second location keeps the first one: the grinder from the main depot
                // and the laser from the site container end up as the two picked tools.
                PickLastToolAt(app, "Tool container site A");
                app.Execute("tap selectedButton");
                Assert.Contains("#nameLabel \"Angle grinder 125 mm\"", app.Screen());
                Assert.Contains("#nameLabel \"Rotating laser level\"", app.Screen());

                app.Execute("tap select_moveTools_button");
                app.Execute("tap moveToLocationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Service van 7"));
                app.Execute("type section_Comment/midatoedittext_value For the job at the school");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ToolsMoved") + "\"");

                var move = Assert.Single(Server.Stored("/Tools/move"));
                // The ids come in pick order, 502 then 503, and location id 3 is the service van
                // chosen above.
                Assert.Equal(new[] { 502, 503 }, move["MovedToolIds"].AsArray().Select(id => (int)id));
                Assert.Equal(3, (int)move["LocationId"]);
                Assert.Equal("For the job at the school", (string)move["Comments"]);

                // The toaster is waited out so it does not cover the location row tapped next.
                WaitForToasterToClose(app);
                app.Execute("tap locationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Service van 7"));
                var screen = app.Screen();
                Assert.Contains("#nameLabel \"Angle grinder 125 mm\"", screen);
                Assert.Contains("#nameLabel \"Rotating laser level\"", screen);
                Assert.Contains("#nameLabel \"Chain hoist 1 t\"", screen);
                // Three rows at the van: the two moved tools and the one already there, each
                // showing the van as its location.
                Assert.Equal(3, CountOf(screen, "#locationTextView \"Service van 7\""));
            }
        }

        [Fact]
        public void AToolMovedToWhereItIsIsNotMoved()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Tools", "Find tools");
                // The tool picked is one already at the van, so moving it to the van changes
                // nothing.
                PickLastToolAt(app, "Service van 7");
                app.Execute("tap selectedButton");
                app.Execute("tap select_moveTools_button");
                app.Execute("tap moveToLocationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Service van 7"));
                app.Execute("tap saveButton");

                var screen = WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ToolNotMoved") + "\"");
                // The expected message is built from the app's own text, with a count of 1 and the
                // unit text.
                Assert.Contains(string.Format(AppOnDevice.Text("ToolsAlreadyInPlace"), 1, AppOnDevice.Text("UnitSpecial")), screen);
                // A move is still stored, with an empty list of moved ids.
                Assert.Empty(Assert.Single(Server.Stored("/Tools/move"))["MovedToolIds"].AsArray());
            }
        }

        /// <summary>
        /// Shows the tools at a location and ticks the last one listed.
        /// </summary>
        private static void PickLastToolAt(AppOnDevice app, string location)
        {
            app.Execute("tap locationSection/stack_row_view");
            app.Execute("tap listView " + app.RowOf("listView", location));
            // The checkbox tap carries no row index; it relies on the last row being the tool just
            // found, below the ones already picked.
            app.Execute("tap selectedCheckBox");
        }

        /// <summary>
        /// Counts the lines of a screen dump that contain the text; a line holding it twice counts
        /// once, and no match gives zero.
        /// </summary>
        private static int CountOf(string screen, string text)
        {
            return screen.Split('\n').Count(l => l.Contains(text));
        }
    }
}
