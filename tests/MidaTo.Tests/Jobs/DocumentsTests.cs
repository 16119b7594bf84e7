namespace MidaTo.Tests.Jobs
{
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Documents (a project's page, reached from the Projects group): the documents button opens the project's folder
    /// from the BFF's document center; a folder made there with the folder menu is kept by the server and listed, a file
    /// the document picker hands is uploaded, and a file tapped is downloaded into the phone's downloads; a download the
    /// server refuses, or cannot be reached for, ends with DownloadBroadcastReceiver's toast.
    /// </summary>
    [Collection("Device")]
    public sealed class DocumentsTests : MenuJobTests
    {
        [Fact]
        public void AProjectsFolderIsBrowsedAndFoldersAndFilesAreAddedAndDownloaded()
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
                WaitForToasterToClose(app);

                var picked = Path.Combine(app.DataFolder, "Meeting.txt");
                File.WriteAllText(picked, "Minutes of the site meeting.");
                app.Execute("document " + picked);
                app.Execute("tap btnPathOption");
                app.Execute("tap menuListView 2");
                WaitFor(app, s => s.Contains("#dc_node_item_name \"Meeting.txt\""));
                var uploaded = Server.Stored("/documents").OfType<JsonObject>().Single(n => n["Name"]?.ToString() == "Meeting.txt");
                Assert.Equal("Minutes of the site meeting.", uploaded["Content"]?.ToString());

                WaitForToasterToClose(app);
                app.Execute("tap structureDataRecyclerView " + app.Screen().Split('\n').Where(l => l.Contains("#dc_node_item_name")).ToList().FindIndex(l => l.Contains("\"Site plan.txt\"")));
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("DownloadStartedDescr") + "\"", app.Screen());
                var downloaded = Path.Combine(app.DataFolder, "external", "Download", "Site plan.txt");
                WaitFor(app, s => File.Exists(downloaded));
            }
        }

        [Fact]
        public async Task AFileWhoseContentTheServerLacksFailsToDownloadWithAToast()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "Project overview");
                app.Execute("tap listView " + app.RowOf("listView", "School extension"));
                app.Execute("tap DocumentsSection/LinkToDocumentsGoToButton");
                app.Execute("tap structureDataRecyclerView 0");
                Assert.Contains("#dc_node_item_name \"Facade.pdf\"", app.Screen());

                app.Execute("tap structureDataRecyclerView 0");
                WaitFor(app, "TextView \"donwload filed: 404\"");
                Assert.False(File.Exists(Path.Combine(app.DataFolder, "external", "Download", "Facade.pdf")));

                // Without the server the download fails too (the system's ERROR_HTTP_DATA_ERROR).
                WaitForToasterToClose(app);
                await Server.StopAsync();
                app.Execute("tap structureDataRecyclerView 0");
                WaitFor(app, "TextView \"donwload filed: 1004\"");
            }
        }
    }
}
