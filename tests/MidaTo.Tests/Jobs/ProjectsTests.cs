namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Projects (left menu, group Projects): the project overview (806) lists what the server holds and opens
    /// a project's details; a new project (807) is saved to the server. Then the rule the save rests on: a
    /// project needs a name and a number. A new customer saved without a connection stays on its page.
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

                var list = app.Screen();
                Assert.Contains("#theView_text \"Harbour road\"", list);
                Assert.Contains("#theView_text_line2 \"P-100\"", list);
                Assert.Contains("#theView_text \"School extension\"", list);

                app.Execute("tap listView " + app.RowOf("listView", "Harbour road"));

                var details = app.Screen();
                Assert.Contains("#HeaderTextView \"" + AppOnDevice.Text("ProjectDetails") + "\"", details);
                Assert.Contains("#valueEditText \"Harbour road\"", details);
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
                Assert.Contains("#ValueEditText \"P-201\"", app.Screen());

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                app.Execute("tap SaveButton");

                // The notice follows the save after a short delay.
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("ProjectSaved") + "\""));
                var saved = Server.Stored("/Projects").OfType<JsonObject>().Single(p => p["Name"]?.ToString() == "Canal bridge");
                Assert.Equal("P-201", saved["Number"].ToString());
                Assert.True(saved["IsActive"].GetValue<bool>());

                // The form is emptied for the next project, which gets the next number.
                WaitFor(app, s => s.Contains("#ValueEditText \"P-202\""));

                app.Execute("tap menu_sector");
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
                Assert.DoesNotContain("#layoutToasterTxtHeader", app.Screen());

                app.Execute("type ProjectNumberSection/ValueEditText P-300");
                app.Execute("tap SaveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Projecterror2") + "\"", app.Screen());
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));

                app.Execute("type ProjectNameSection/valueEditText Canal bridge");
                app.Execute("type ProjectNumberSection/ValueEditText  ");
                app.Execute("tap SaveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Projecterror3") + "\"", app.Screen());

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

                app.Execute("network off");
                app.Execute("tap SaveButton");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("NoInternet") + "\""));
                Assert.Contains("#midatoedittext_value \"Fjord Builders\"", app.Screen());
            }
        }
    }
}
