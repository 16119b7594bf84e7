/*
 * Drives the signed-in app through the left menu's deviation report and checks what the server
 * keeps. The first test fills every picker and text field, checks that the page shows each pick,
 * saves, and waits for the saved toast before reading the single stored deviation. The second
 * saves with only a topic and expects the app's error toast, the form still open and nothing
 * stored.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using Xunit;

    /// <summary>
    /// Deviation reports, as a user does them from the left menu after logging in (menu 812): a report typed
    /// in the page is sent to the server; then the rules the job rests on.
    /// </summary>
    [Collection("Device")]
    public sealed class DeviationTests : MenuJobTests
    {
        [Fact]
        public void ADeviationTypedInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Report a deviation");
                Assert.True(app.Shows("saveButton"));

                app.Execute("tap projectSection/stack_row_view");
                // Rows are found by their text, so the picks don't depend on list order; each list
                // is opened by tapping its section's row first.
                app.Execute("tap listView " + app.RowOf("listView", "Bridge repair"));
                app.Execute("tap reasonSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Execution error"));
                app.Execute("tap relationSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Subcontractor"));
                app.Execute("type topicSection/valueEditText Cracked railing");
                app.Execute("type descriptionSection/midatoedittext_value The railing on the east side is cracked");
                app.Execute("tap severitySection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "High"));
                // One screen dump, taken after all picks, checks that each choice shows in its
                // section.
                var screen = app.Screen();
                Assert.Contains("#field_value_tv \"Bridge repair\"", screen);
                Assert.Contains("#field_value_tv \"Execution error\"", screen);
                Assert.Contains("#field_value_tv \"Subcontractor\"", screen);
                Assert.Contains("#field_value_tv \"High\"", screen);

                app.Execute("tap saveButton");

                // The save is waited on through its toast, because reading the server before it
                // shows could find nothing stored yet.
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("DeviationSaved") + "\"");
                // Assert.Single also fails if the save posted twice; the picks arrive as ids, not
                // names.
                var kept = Assert.Single(Server.Stored("/Deviations")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                Assert.Equal(2, (int)kept["ReasonId"]);
                Assert.Equal(3, (int)kept["RelationId"]);
                Assert.Equal(3, (int)kept["SeverityId"]);
                Assert.Equal("Cracked railing", (string)kept["Topic"]);
                Assert.Equal("The railing on the east side is cracked", (string)kept["Description"]);
            }
        }

        [Fact]
        public void ADeviationWithoutAProjectIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Report a deviation");
                app.Execute("type topicSection/valueEditText Cracked railing");
                app.Execute("tap saveButton");

                // With no project chosen, saving is expected to bring this error toast instead of
                // a request.
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Deviationerror1") + "\"");
                Assert.True(app.Shows("saveButton"));
                Assert.Null(Server.Stored("/Deviations"));
            }
        }
    }
}
