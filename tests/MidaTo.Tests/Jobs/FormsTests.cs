namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Project forms (left menu, group Forms): a new form (1201) is chosen by category and definition, filled in
    /// and submitted to the server; the submitted forms (1204) list what the server holds and open a form read-only
    /// with its answers. Then the rules the submit rests on: a form needs its project and its required fields.
    /// </summary>
    [Collection("Device")]
    public sealed class FormsTests : MenuJobTests
    {
        [Fact]
        public void AFormFilledInAndSubmittedIsStoredByTheServer()
        {
            using (var app = SignedIn())
            {
                OpenFormsMenuItem(app, "New form");
                Assert.Contains("#header_section \"" + AppOnDevice.Text("SelectCategory") + "\"", app.Screen());
                Assert.Contains("#name \"Safety\"", app.Screen());

                app.Execute("tap listView 0");
                Assert.Contains("#header_section \"Safety\"", app.Screen());
                Assert.Contains("#nameTextView \"Site inspection\"", app.Screen());

                app.Execute("tap listView/listView 2");
                var form = app.Screen();
                Assert.Contains("#tableHeadlineView \"Site inspection\"", form);
                Assert.Contains("#title \"*Findings\"", form);

                app.Execute("type dynamicSection/value Cracked kerb at the gate");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 1");
                Assert.Contains("#field_value_tv \"Bridge repair\"", app.Screen());
                app.Execute("tap saveButton");

                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\""));
                var saved = Server.Stored("/Forms").OfType<JsonObject>().Single();
                Assert.Equal(10, (int)saved["DefFormId"]);
                Assert.Equal(1, (int)saved["ModuleId"]);
                Assert.Equal(11, (int)saved["ModuleInstanceId"]);
                Assert.False((bool)saved["TemporarilySaved"]);
                var answers = saved["Elements"].AsArray().OfType<JsonObject>().ToDictionary(e => (int)e["FormControlId"], e => e["TextBoxValue"]?.ToString());
                Assert.Equal("Cracked kerb at the gate", answers[103]);
                Assert.Null(answers[102]);

                // When the notice closes, the forms list of the category opens again where it was left.
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));
                Assert.Equal("MainPage", app.Activity());
                Assert.Contains("#header_section \"Safety\"", app.Screen());
            }
        }

        [Fact]
        public void ASubmittedFormIsListedAndOpensReadOnlyWithItsAnswers()
        {
            using (var app = SignedIn())
            {
                OpenFormsMenuItem(app, "New form");
                app.Execute("tap listView 0");
                app.Execute("tap listView/listView 2");
                app.Execute("type dynamicSection/value Cracked kerb at the gate");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 1");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\""));
                WaitForToasterToClose(app);

                OpenFormsMenuItem(app, "Submitted forms");
                var list = app.Screen();
                Assert.Contains("#temporaryFormCaption \"Site inspection\"", list);
                Assert.Contains("#temporaryFormSubmittedBy \"Demo User\"", list);
                Assert.Contains("#temporaryFormInstance \"Bridge repair\"", list);
                Assert.Contains("#temporaryFormInstanceNumber \"P-11\"", list);

                app.Execute("tap recyclerView 0");
                var opened = app.Screen();
                Assert.Contains("#tableHeadlineView \"Site inspection\"", opened);
                Assert.Contains("MidaToFieldSelectView #projectSection (disabled)", opened);
                Assert.Contains("#value \"Cracked kerb at the gate\"", opened);
                Assert.DoesNotContain("#saveButton", opened);
            }
        }

        [Fact]
        public void AFormWithoutItsProjectOrARequiredAnswerIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenFormsMenuItem(app, "New form");
                app.Execute("tap listView 0");
                app.Execute("tap listView/listView 2");

                // The required answer given, the project not chosen.
                app.Execute("type dynamicSection/value Cracked kerb at the gate");
                app.Execute("tap saveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormError5") + "\"", app.Screen());
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));

                // The project chosen, the required answer emptied; the optional one was never given.
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 1");
                app.Execute("type dynamicSection/value ");
                app.Execute("tap saveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormError7") + "\"", app.Screen());

                Assert.Null(Server.Stored("/Forms"));
            }
        }

        /// <summary>
        /// Opens the left menu, the Forms group and its item named <paramref name="item"/>, found by their names
        /// (other groups come before Forms); the group is opened unless it is open.
        /// </summary>
        private static void OpenFormsMenuItem(AppOnDevice app, string item)
        {
            app.Execute("tap menu_sector");
            if (!app.Screen().Contains("#txtTitle \"" + item + "\""))
            {
                // The group opens on a tap and stays open until tapped again.
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Forms"));
            }

            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", item));
        }
    }
}
