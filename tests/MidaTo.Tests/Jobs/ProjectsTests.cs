/*
 * Each test drives the app on a device through the MenuJobTests helpers, reading the screen as
 * text lines of `#id "value"` and checking what the test server stored under `/Projects`. Menu
 * items are reached with OpenMenuItem or a tap on the left drawer row found by RowOf. The last
 * test first posts a project over HTTP as the manager, then signs the foreman into the app. It
 * checks that this project never shows in his lists.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Projects (left menu, group Projects): the project overview (806) lists what the server holds and opens
    /// a project's details; a new project (807) is saved to the server. Then the rule the save rests on: a
    /// project needs a name and a number. A new customer saved without a connection stays on its page; one saved
    /// online joins the active customers a new project picks from.
    /// </summary>
    [Collection("Device")]
    public sealed class ProjectsTests : MenuJobTests
    {
        [Fact]
        public void AProjectTheServerHoldsIsListedAndOpensWithItsDetails()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "Project overview");

                // One screen snapshot serves all three list assertions, so they all check the same
                // rendering.
                var list = app.Screen();
                Assert.Contains("#theView_text \"Harbour road\"", list);
                Assert.Contains("#theView_text_line2 \"P-100\"", list);
                Assert.Contains("#theView_text \"School extension\"", list);

                // RowOf finds the row by its text, so the tap does not depend on the order the
                // server returns the projects.
                app.Execute("tap listView " + app.RowOf("listView", "Harbour road"));

                var details = app.Screen();
                Assert.Contains("#HeaderTextView \"" + AppOnDevice.Text("ProjectDetails") + "\"", details);
                Assert.Contains("#valueEditText \"Harbour road\"", details);
                // The name and number fields carry ids that differ in case (valueEditText and
                // ValueEditText), and every assertion here matches them exactly as written.
                Assert.Contains("#ValueEditText \"P-100\"", details);
            }
        }

        [Fact]
        public void ANewProjectIsStoredByTheServerAndListed()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "New project");
                Assert.Contains("#HeaderTextView \"" + AppOnDevice.Text("ProjectNew") + "\"", app.Screen());
                // The number is already filled in before anything is typed, and the save below is
                // expected to carry that same P-201.
                Assert.Contains("#ValueEditText \"P-201\"", app.Screen());

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                app.Execute("tap SaveButton");

                // The notice follows the save after a short delay.
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("ProjectSaved") + "\""));
                // Single with a predicate fails when no stored project, or more than one, has this
                // name, so a doubled save would fail the test.
                var saved = Server.Stored("/Projects").OfType<JsonObject>().Single(p => p["Name"]?.ToString() == "Canal bridge");
                Assert.Equal("P-201", saved["Number"].ToString());
                // GetValue<bool> throws if IsActive is missing or is not a boolean.
                Assert.True(saved["IsActive"].GetValue<bool>());

                // The form is emptied for the next project, which gets the next number.
                WaitFor(app, s => s.Contains("#ValueEditText \"P-202\""));

                app.Execute("tap menu_sector");
                // The overview is reopened from the drawer so its list is fetched again and must
                // now include the saved project.
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Project overview"));
                Assert.Contains("#theView_text \"Canal bridge\"", app.Screen());
            }
        }

        [Fact]
        public void AProjectWithoutNameOrNumberIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "New project");

                // Save is off until something is filled in.
                app.Execute("tap SaveButton");
                // The absence of any toaster shows that the tap did nothing at all.
                Assert.DoesNotContain("#layoutToasterTxtHeader", app.Screen());

                app.Execute("type ProjectNumberSection/ValueEditText P-300");
                app.Execute("tap SaveButton");
                // A number without a name gives Projecterror2.
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Projecterror2") + "\"", app.Screen());
                // The first notice must be gone first, or the next assertion could match it
                // instead of the new one.
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                // The number is overwritten with blank text, so only the name is filled in, and
                // that gives Projecterror3.
                app.Execute("type ProjectNumberSection/ValueEditText  ");
                app.Execute("tap SaveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Projecterror3") + "\"", app.Screen());

                // Null means the server stored nothing under /Projects for either refused attempt.
                Assert.Null(Server.Stored("/Projects"));
            }
        }

        [Fact]
        public void ANewCustomerSavedWithoutAConnectionSaysSoAndStaysOnItsPage()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                OpenMenuItem(app, "Projects", "New project");
                app.Execute("tap CustomerSection/stack_row_view");
                app.Execute("tap PlusButton");
                app.Execute("type nameSection/midatoedittext_value Fjord Builders");
                app.Execute("tap customerNumberSection/FindNumberButton");

                // The network goes off only after the customer is filled in and a number found, so
                // only the save itself runs without a connection.
                app.Execute("network off");
                app.Execute("tap SaveButton");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("NoInternet") + "\""));
                // The typed name is still on screen, which shows the customer page was not left.
                Assert.Contains("#midatoedittext_value \"Fjord Builders\"", app.Screen());
            }
        }

        [Fact]
        public void ACustomerMadeForANewProjectIsListedAndAnotherCanBePicked()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                OpenMenuItem(app, "Projects", "New project");
                app.Execute("tap CustomerSection/stack_row_view");
                app.Execute("tap PlusButton");
                app.Execute("type nameSection/midatoedittext_value Fjord Builders");
                app.Execute("tap customerNumberSection/FindNumberButton");
                app.Execute("tap SaveButton");
                // After an online save, the new customer shows as the one picked on the project
                // form.
                WaitFor(app, "#field_value_tv \"Fjord Builders\"");
                WaitForToasterToClose(app);

                // A new project picks from the active customers.
                app.Execute("tap CustomerSection/stack_row_view");
                Assert.Contains("#theView_text \"Fjord Builders\"", app.Screen());
                app.Execute("tap listView " + app.RowOf("listView", "Harbour Authority"));
                // Picking another customer replaces the shown value.
                Assert.Contains("#field_value_tv \"Harbour Authority\"", app.Screen());
            }
        }

        [Fact]
        public async Task AProjectLeftOutOfRegistrationsStaysOffTheOverviewAfterADeviationReport()
        {
            using (var http = await SignedInClientAsync("manager", "manager123"))
            {
                var project = new JsonObject { ["Id"] = 0, ["Name"] = "Quarry access", ["Number"] = "P-300", ["IsActive"] = true, ["ShowInRegistrations"] = false };
                // Only the status code is checked; the project is not read back here.
                Assert.True((await http.PostAsync("/Projects", Json(project))).IsSuccessStatusCode);
            }

            // The foreman has a department, so his lists hold only the projects shown in registrations.
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                OpenMenuItem(app, "Deviations", "Report a deviation");
                app.Execute("tap projectSection/stack_row_view");
                // Waiting for a known project confirms that the picker's list loaded before going
                // back.
                WaitFor(app, "\"Bridge repair\"");
                app.Execute("back");

                OpenMenuItem(app, "Projects", "Project overview");
                var list = app.Screen();
                Assert.Contains("#theView_text \"School extension\"", list);
                // The quoted name is matched on its own, without a view id, so the project must be
                // absent from every view on the screen.
                Assert.DoesNotContain("\"Quarry access\"", list);
            }
        }
    }
}
