namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// View and maintain my competences (user menu, item 12500): the server's list (GET /Competence?offset&amp;limit) with
    /// completion and expiry dates, and one competence opened with its category and comment, edited and saved
    /// (POST /Competence) with a photo (PUT /Picture/v3, POST /Competence/{id}/document/); another's PDF document opened in
    /// the pdf.js viewer of the app's assets.
    /// </summary>
    [Collection("Device")]
    public sealed class CompetencesTests : MenuJobTests
    {
        [Fact]
        public void TheCompetencesAreListedAndOneIsOpenedEditedAndSaved()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Competences");

                var list = app.Screen();
                Assert.Contains("#competence_overview_list_name \"Truck licence C\"", list);
                Assert.Contains("#competence_overview_list_file_category \"Safety\"", list);

                app.Execute("tap listView " + Row(app, "listView", "First aid course"));

                var details = app.Screen();
                Assert.Contains("#NameTextView \"First aid course\"", details);
                Assert.Contains("#field_value_tv \"10.03.2027\"", details);
                Assert.Contains("#midatoedittext_value \"Red Cross, 16 hours\"", details);

                // A changed comment left unsaved: back asks first, and "no" stays on the page.
                app.Execute("type CompetenceDetailsCommentSection/midatoedittext_value Red Cross, renewed");
                app.Execute("back");
                WaitFor(app, "#message \"" + AppOnDevice.Text("RegisterNotSaved") + "\"");
                app.Execute("tap button2");

                // Its category is only named by the list: saved without one picked, nothing is sent.
                app.Execute("tap CompetenceDetailsSaveButton");
                WaitFor(app, "#message \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Category")) + "\"");
                app.Execute("tap button1");
                Assert.Null(Server.Stored("/Competence"));

                app.Execute("tap CompetenceDetailsCategoryFieldSelectView/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Competence Category 3"));
                TakePhoto(app, "CompetenceDetailsDocumentsSection/stackRowView");
                app.Execute("tap CompetenceDetailsSaveButton");

                // Saved with its photo: uploaded (PUT /Picture/v3), then attached (POST /Competence/{id}/document/), no alert.
                var failed = string.Format(AppOnDevice.Text("ImagesFailedToUploadRetry"), 1, AppOnDevice.Text("Image").ToLower());
                WaitFor(app, s => s.Contains(failed) || s.Contains("#competence_overview_list_name \"First aid course\""));
                Assert.DoesNotContain(failed, app.Screen());
                var kept = Server.Stored("/Competence").OfType<JsonObject>().Single(c => (string)c["Competence"] == "First aid course");
                Assert.Equal("Red Cross, renewed", (string)kept["Comment"]);
                Assert.Equal(3, (int)kept["CategoryId"]);
                Assert.Equal((string)Assert.Single(Server.Stored("/Picture"))["Url"], (string)Assert.Single(kept["Documents"].AsArray())["Url"]);

                app.Execute("tap listView " + Row(app, "listView", "First aid course"));
                var reopened = app.Screen();
                Assert.Contains("#midatoedittext_value \"Red Cross, renewed\"", reopened);
                Assert.Contains("#value \"1\"", reopened);

                // The seeded PDF document of another competence (after its image) opens in the pdf.js viewer, given its address.
                app.Execute("back");
                app.Execute("tap listView " + Row(app, "listView", "Truck licence C"));
                app.Execute("tap CompetenceDetailsDocumentsSection/stackRowView");
                app.Execute("tap photoGridView 1");
                var viewer = app.Screen();
                Assert.Contains("WebView url=\"file:///android_asset/pdfjs/web/viewer.html?file=" + System.Uri.EscapeDataString(Server.Url + "/files/truck-licence-c.pdf") + "\" \"PDF.js viewer ", viewer);
                Assert.DoesNotContain("net::ERR_FILE_NOT_FOUND", viewer);
            }
        }
    }
}
