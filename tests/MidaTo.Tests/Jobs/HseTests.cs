namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// HSE jobs from the Deviations group of the left menu (issue 21): an undesirable event reported, followed up
    /// and discussed; improvement suggestions; safe job analyses.
    /// </summary>
    [Collection("Device")]
    public sealed class HseTests : MenuJobTests
    {
        [Fact]
        public void AnUndesirableEventTypedInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                ReportAnEvent(app, "Slipped on the ramp");

                var kept = Assert.Single(Server.Stored("/RUE/report")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                Assert.Equal(2, (int)kept["Values"][0]["Values"][0]["Id"]);
                Assert.Equal(2, (int)kept["Severity"]);
                Assert.Equal("Slipped on the ramp", (string)kept["Title"]);
                Assert.Equal("Wet steel ramp at the east abutment", (string)kept["Description"]);
            }
        }

        [Fact]
        public void AnEventWithoutItsTypeIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Report an event");
                app.Execute("tap firstButton");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
                app.Execute("type dynamicSection/1/valueEditText Slipped on the ramp");
                app.Execute("tap sendButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("DoesNotSeemToBeValid"), AppOnDevice.Text("EventType")) + "\"");
                Assert.Null(Server.Stored("/RUE/report"));
            }
        }

        [Fact]
        public void MyReportIsListedAndAMessageAppendedToItShowsOnTheNextLoad()
        {
            using (var app = SignedIn())
            {
                ReportAnEvent(app, "Slipped on the ramp");
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My reports"));
                Assert.Contains("#listitem_task_serialnumber \"Slipped on the ramp\"", app.Screen());
                app.Execute("tap listView " + Row(app, "listView", "Slipped on the ramp"));
                app.Execute("tap dynamicSection/5/fieldButton");
                app.Execute("type txt_input The ramp is now covered with grit");
                app.Execute("tap btn_send");
                WaitFor(app, "#ruh_comment_list_ruh_overview_txtComment \"The ramp is now covered with grit\"");

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My reports"));
                app.Execute("tap listView " + Row(app, "listView", "Slipped on the ramp"));
                Assert.Matches("#labelTextView \"" + AppOnDevice.Text("Messages") + "\"\\s+\\S+ #valueTextView \"1\"", app.Screen());
                Assert.Equal(1, (int)Assert.Single(Server.Stored("/rue/message"))["ReportId"]);
            }
        }

        [Fact]
        public void AnImprovementSuggestionIsSentAndListed()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Improvement suggestions");
                app.Execute("tap PlusBackground");
                app.Execute("tap projectsection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
                app.Execute("tap typesection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Improvement suggestion"));
                app.Execute("type titlesection/midatoedittext_value Grit box at the ramp");
                app.Execute("type descriptionsection/midatoedittext_value Put a grit box by the east ramp");
                app.Execute("tap savebutton");

                WaitFor(app, "#observationSuggestionTitleTextView \"Grit box at the ramp\"");
                var kept = Assert.Single(Server.Stored("/observationssuggestions")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                Assert.Equal("Put a grit box by the east ramp", (string)kept["Description"]);
            }
        }

        [Fact]
        public void ASuggestionWithoutAProjectIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Improvement suggestions");
                app.Execute("tap PlusBackground");
                app.Execute("type titlesection/midatoedittext_value Grit box at the ramp");
                app.Execute("tap savebutton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Project")) + "\"");
                Assert.Null(Server.Stored("/observationssuggestions"));
            }
        }

        /// <summary>
        /// Reports an undesirable event on Bridge repair, a personal injury of medium severity, with the given title.
        /// </summary>
        private static void ReportAnEvent(AppOnDevice app, string title)
        {
            OpenMenuItem(app, "Deviations", "Report an event");
            app.Execute("tap firstButton");
            app.Execute("tap projectSection/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
            app.Execute("tap dynamicSection/0/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Personal injury"));
            app.Execute("type dynamicSection/1/valueEditText " + title);
            app.Execute("type dynamicSection/2/midatoedittext_value Wet steel ramp at the east abutment");
            app.Execute("tap dynamicSection/3/mediumBtn");
            app.Execute("tap sendButton");
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ReportSaved") + "\"");
        }
    }
}
