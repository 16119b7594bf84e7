namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Subprojects (left menu, Projects): a new subproject (808) gets its project's next number from the server and
    /// is kept; the subprojects (809) of a chosen project list it and open it for edit, where an emptied name is
    /// refused with the app's message and a changed one is put.
    /// </summary>
    [Collection("Device")]
    public sealed class SubProjectsTests : MenuJobTests
    {
        [Fact]
        public void ASubprojectIsAddedListedAndEdited()
        {
            using (var app = SignedIn(user: "boss", password: "Boss-2026x"))
            {
                OpenMenuItem(app, "Projects", "New subproject");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 2");
                app.Execute("type nameSection/valueEditText North ramp");
                app.Execute("tap subprojectNumberSection/FindNumberButton");
                Assert.Contains("#ValueEditText \"P-12-1\"", app.Screen());
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SubProjectSaved") + "\"");
                var kept = Server.Stored("/SubProjects").OfType<JsonObject>().Single(s => (string)s["Name"] == "North ramp");
                Assert.Equal(12, (int)kept["ProjectId"]);
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Subprojects"));
                app.Execute("tap list/listView 2");
                app.Execute("tap list/listView " + Row(app, "listView", "North ramp"));
                Assert.Contains("#headerText \"" + AppOnDevice.Text("SubProjectEdit") + "\"", app.Screen());

                app.Execute("type nameSection/valueEditText ");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SubProjectError2") + "\"");
                Assert.Equal("North ramp", (string)Server.Stored("/SubProjects").OfType<JsonObject>().Single(s => (int)s["Id"] == (int)kept["Id"])["Name"]);
                WaitForToasterToClose(app);

                app.Execute("type nameSection/valueEditText North ramp lower");
                app.Execute("tap saveButton");
                WaitFor(app, s => Server.Stored("/SubProjects").OfType<JsonObject>().Any(p => (string)p["Name"] == "North ramp lower"));
                Assert.Equal(3, Server.Stored("/SubProjects").Count);
            }
        }
    }
}
