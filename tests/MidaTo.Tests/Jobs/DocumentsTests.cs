namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Documents (a project's page, reached from the Projects group): the documents button opens the project's folder
    /// from the BFF's document center; a folder made there with the folder menu is kept by the server and listed.
    /// </summary>
    [Collection("Device")]
    public sealed class DocumentsTests : MenuJobTests
    {
        [Fact]
        public void AProjectsFolderIsBrowsedAndANewFolderIsKept()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "Project overview");
                app.Execute("tap listView " + app.RowOf("listView", "School extension"));
                app.Execute("tap DocumentsSection/LinkToDocumentsGoToButton");

                var folder = app.Screen();
                Assert.Contains("#item_crumb_name \"School extension\"", folder);
                Assert.Contains("#dc_node_item_name \"Drawings\"", folder);
                Assert.Contains("#dc_node_item_name \"Site plan.txt\"", folder);

                // A folder without a name is not sent: the dialog stays open.
                app.Execute("tap btnPathOption");
                app.Execute("tap menuListView 1");
                app.Execute("tap okButton");
                Assert.Contains("#editView", app.Screen());
                Assert.Null(Server.Stored("/documents"));

                app.Execute("type editView Photos");
                app.Execute("tap okButton");
                WaitFor(app, s => s.Contains("#dc_node_item_name \"Photos\""));
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Success") + "\"", app.Screen());
                var kept = Server.Stored("/documents").OfType<JsonObject>().Single(n => n["Name"]?.ToString() == "Photos");
                Assert.Equal("Folder", kept["Type"]?.ToString());
            }
        }
    }
}
