namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Form drafts (left menu, Forms, 1203): a form saved for later is listed under its project, opens with its
    /// answers and is submitted from there; a required answer emptied on the draft keeps it from being sent. Offline
    /// (a company whose forms work offline) the draft and the form submitted from it stay on the phone until the sync.
    /// </summary>
    [Collection("Device")]
    public sealed class FormDraftsTests : MenuJobTests
    {
        [Fact]
        public void AFormSavedForLaterIsListedOpenedAndSubmitted()
        {
            using (var app = SignedIn())
            {
                SaveADraft(app);
                var draft = Server.Stored("/Forms").OfType<JsonObject>().Single();
                Assert.True((bool)draft["TemporarilySaved"]);

                OpenTheDraft(app);

                // The required answer emptied: the app's message, and the draft stays a draft.
                app.Execute("type dynamicSection/value ");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormError7") + "\"");
                Assert.True((bool)Server.Stored("/Forms").OfType<JsonObject>().Single()["TemporarilySaved"]);
                WaitFor(app, s => !s.Contains("#layoutToasterTxtHeader"));

                app.Execute("type dynamicSection/value Railing fixed");
                app.Execute("tap saveButton");
                WaitFor(app, s => s.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\""));
                var submitted = Server.Stored("/Forms").OfType<JsonObject>().Single();
                Assert.Equal((int)draft["Id"], (int)submitted["Id"]);
                Assert.False((bool)submitted["TemporarilySaved"]);
                Assert.Contains(submitted["Elements"].AsArray(), e => e["TextBoxValue"]?.ToString() == "Railing fixed");
            }
        }

        [Fact]
        public void OfflineADraftIsKeptOnThePhoneAndTheFormSubmittedFromItIsSentInTheSync()
        {
            using (var app = SignedIn(user: "inspector", password: "inspector123"))
            {
                // The network goes: the form page's fetch fails and the app offers to work offline.
                app.Execute("network off");
                OpenMenuItem(app, "Forms", "New form");
                WaitFor(app, s => s.Contains("#yesButton"), 30);
                app.Execute("tap yesButton");

                SaveADraft(app);

                OpenTheDraft(app);
                app.Execute("type dynamicSection/value Railing fixed");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\"");
                Assert.Null(Server.Stored("/Forms"));
                WaitForToasterToClose(app);

                app.Execute("network on");
                app.Execute("tap go_online_button");
                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline), 60);
                var sent = Server.Stored("/Forms").OfType<JsonObject>().Single();
                Assert.False((bool)sent["TemporarilySaved"]);
                Assert.True((bool)sent["Offline"]);
                Assert.Contains(sent["Elements"].AsArray(), e => e["TextBoxValue"]?.ToString() == "Railing fixed");
            }
        }

        /// <summary>
        /// A new form (Site inspection, for Bridge repair) answered "Loose railing" and saved for later.
        /// </summary>
        private static void SaveADraft(AppOnDevice app)
        {
            OpenMenuItem(app, "Forms", "New form");
            app.Execute("tap listView 0");
            app.Execute("tap listView/listView 2");
            app.Execute("type dynamicSection/value Loose railing");
            app.Execute("tap projectSection/stack_row_view");
            app.Execute("tap listView 1");
            app.Execute("tap saveTemporaryButton");
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormTemporarilySaved") + "\"");
            WaitForToasterToClose(app);
        }

        /// <summary>
        /// Form drafts, the project's list, the draft: it opens with its answer.
        /// </summary>
        private static void OpenTheDraft(AppOnDevice app)
        {
            app.Execute("tap menu_sector");
            app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Form drafts"));
            Assert.Contains("#txt_form_name \"Bridge repair\"", app.Screen());
            app.Execute("tap listView 0");
            Assert.Contains("#txt_item_caption \"Site inspection\"", app.Screen());
            app.Execute("tap forms_list_view 1");
            Assert.Contains("#value \"Loose railing\"", app.Screen());
        }
    }
}
