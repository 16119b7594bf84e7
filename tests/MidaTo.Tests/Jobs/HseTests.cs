/*
 * Runs the HSE jobs from the Deviations menu end to end, and checks both the records the test
 * server stores and the lists that show them afterwards. ReportAnEvent and WriteAnAnalysis fill
 * and send a whole form and return only after its saved message, so callers can read Server.Stored
 * straight away. Tests that save an analysis sign in as the foreman account. Tests of refused
 * forms fill in only part of a form and check that the server got nothing. The two signing tests
 * go on from a saved analysis through the review pages to completion.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Globalization;
    using Xunit;

    /// <summary>
    /// HSE jobs from the Deviations group of the left menu: an undesirable event reported, followed up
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
                // The event type picked in dynamic section 0 is stored as an object with an Id,
                // inside the first group of Values.
                Assert.Equal(2, (int)kept["Values"][0]["Values"][0]["Id"]);
                // The medium severity button comes back as 2. The quality deviation below shows
                // that the high button comes back as 3.
                Assert.Equal(2, (int)kept["Severity"]);
                Assert.Equal("Slipped on the ramp", (string)kept["Title"]);
                Assert.Equal("Wet steel ramp at the east abutment", (string)kept["Description"]);
            }
        }

        [Fact]
        public void AQualityDeviationTypedInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Report an event");
                // secondButton picks a quality deviation, which is posted to /QD/report rather
                // than to the event path /RUE/report.
                app.Execute("tap secondButton");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
                app.Execute("tap dynamicSection/0/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Workmanship"));
                app.Execute("type dynamicSection/1/valueEditText Beams delivered too short");
                // On this form the description field has a different id from the title's
                // valueEditText.
                app.Execute("type dynamicSection/2/midatoedittext_value Two beams are 40 mm short");
                app.Execute("tap dynamicSection/3/highBtn");
                TakePhoto(app, "dynamicSection/4/stackRowView");
                app.Execute("tap sendButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ReportSaved") + "\"");
                var kept = Assert.Single(Server.Stored("/QD/report")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                // Unlike the event type, the value in group 2 is stored as a bare number, not as
                // an object with an Id.
                Assert.Equal(42, (int)kept["Values"][2]["Values"][0]);
                Assert.Equal(3, (int)kept["Severity"]);
                Assert.Equal("Beams delivered too short", (string)kept["Title"]);

                // Read back, the deviation is listed at the time it was discovered, and opens with its photo.
                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My reports"));
                // The list shows the stored discovery time as day.month.year hours:minutes.
                // Parsing and formatting with the invariant culture gives the same expected text
                // whatever the machine's culture is.
                Assert.Contains("#txtReportTimeStamp \"" + DateTime.Parse((string)kept["DiscoveredDateTime"], CultureInfo.InvariantCulture).ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) + "\"", app.Screen());
                app.Execute("tap listView " + Row(app, "listView", "Beams delivered too short"));
                // The single photo taken shows as a count of 1 when the deviation is opened.
                Assert.Contains("#value \"1\"", app.Screen());
            }
        }

        [Fact]
        public void AnEventWithoutItsTypeIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Report an event");
                // Project and title are filled in, but dynamic section 0, the event type, is left
                // empty.
                app.Execute("tap firstButton");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
                app.Execute("type dynamicSection/1/valueEditText Slipped on the ramp");
                app.Execute("tap sendButton");

                // The expected message is the app's DoesNotSeemToBeValid text with the EventType
                // text put into its placeholder.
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
                // The field button of dynamic section 5 opens the report's message thread.
                app.Execute("tap dynamicSection/5/fieldButton");

                // Send stays off until a message is typed.
                app.Execute("tap btn_send");
                // With the input still empty, tapping send must post nothing to the message path.
                Assert.Null(Server.Stored("/rue/message"));
                app.Execute("type txt_input The ramp is now covered with grit");
                app.Execute("tap btn_send");
                // Waits for the sent text to appear in the comment list before leaving the page,
                // so the reload below comes after the send.
                WaitFor(app, "#ruh_comment_list_ruh_overview_txtComment \"The ramp is now covered with grit\"");

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My reports"));
                app.Execute("tap listView " + Row(app, "listView", "Slipped on the ramp"));
                // Only one token may stand between the Messages label and the value view, so the
                // count of 1 must belong to that label and not to another row.
                Assert.Matches("#labelTextView \"" + AppOnDevice.Text("Messages") + "\"\\s+\\S+ #valueTextView \"1\"", app.Screen());
                // Ties the message to the report: its ReportId must equal the Id of the only
                // stored report.
                Assert.Equal((int)Assert.Single(Server.Stored("/RUE/report"))["Id"], (int)Assert.Single(Server.Stored("/rue/message"))["ReportId"]);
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
                // The photo added here is uploaded on its own, to /Picture.
                TakePhoto(app, "photossection/stackRowView");
                app.Execute("tap savebutton");

                WaitFor(app, "#observationSuggestionTitleTextView \"Grit box at the ramp\"");
                var kept = Assert.Single(Server.Stored("/observationssuggestions")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                Assert.Equal("Put a grit box by the east ramp", (string)kept["Description"]);
                // The suggestion refers to its photo by the URL stored for the only uploaded
                // picture, so the picture must be uploaded before the suggestion is sent.
                Assert.Equal((string)Assert.Single(Server.Stored("/Picture"))["Url"], (string)Assert.Single(kept["SaveImageUrls"].AsArray()));
                // The suggestion's list entry shows one picture.
                Assert.Contains("#observationSuggestionPicturesButtonTextView \"1\"", app.Screen());
            }
        }

        [Fact]
        public void ASuggestionWithoutAProjectIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Improvement suggestions");
                app.Execute("tap PlusBackground");
                // Only a title is typed, and no project is picked.
                app.Execute("type titlesection/midatoedittext_value Grit box at the ramp");
                app.Execute("tap savebutton");

                // The same format-and-insert message as in the event check, this time naming the
                // Project field.
                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Project")) + "\"");
                Assert.Null(Server.Stored("/observationssuggestions"));
            }
        }

        [Fact]
        public void ASafeJobAnalysisWithASubtaskLandsInTheServer()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                WriteAnAnalysis(app);

                var kept = Assert.Single(Server.Stored("/sja/document")).AsObject();
                Assert.Equal(11, (int)kept["ProjectId"]);
                // The reason and the subtask's hazard are stored by id, while titles and measures
                // are stored as typed.
                Assert.Equal(2, (int)kept["Reasons"][0]["Id"]);
                Assert.Equal("Rig the crane", (string)kept["SubTasks"][0]["Title"]);
                Assert.Equal(2, (int)kept["SubTasks"][0]["PotentialHazardId"]);
                Assert.Equal("Barrier the lift zone", (string)kept["SubTasks"][0]["PreventiveMeasures"]);
                // After saving, the page lists the subtask by its title.
                Assert.Contains("#textTextView \"Rig the crane\"", app.Screen());
            }
        }

        [Fact]
        public void AnAnalysisWithoutAProjectIsNotSent()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                OpenMenuItem(app, "Deviations", "Safe job analysis");
                // A new, unsaved analysis offers Clear but neither Review nor Options. The
                // completed analysis in the signing test shows the reverse.
                Assert.True(app.Shows("clearButton"));
                Assert.False(app.Shows("reviewButton") || app.Shows("optionsButton"));
                app.Execute("type titleSection/midatoedittext_value Lift the bridge beams");
                app.Execute("tap saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("Project")) + "\"");
                Assert.Null(Server.Stored("/sja/document"));
            }
        }

        [Fact]
        public void ASubtaskWithoutItsHazardIsNotAddedAndTheMessageCloses()
        {
            // The default user is used here, because the hazard check on the subtask page comes
            // before any save.
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "Safe job analysis");
                app.Execute("tap subtasksWithBtnSection/fieldButton");
                app.Execute("type sJASubtaskPage_titleSection/midatoedittext_value Rig the crane");
                app.Execute("type sJASubtaskPage_descriptionSection/midatoedittext_value Set up outriggers on mats");
                // No hazard was picked before Add.
                app.Execute("tap sJASubtaskPage_addButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("CannotBeEmpty"), AppOnDevice.Text("PotentialHazards")) + "\"");
                WaitForToasterToClose(app);
                // After the message closes, the app stays on MainPage with the subtask page still
                // open and its Add button on screen.
                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("sJASubtaskPage_addButton"));
            }
        }

        [Fact]
        public void TheAnalysesListTheOneWrittenAndOpenIt()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                WriteAnAnalysis(app);
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Safe job analyses"));
                // One screen dump serves both checks.
                var screen = app.Screen();
                Assert.Contains("#textTextView \"Lift the bridge beams\"", screen);
                // The list entry counts the single subtask.
                Assert.Contains("#subtasksCountTextView \"1\"", screen);
                app.Execute("tap ListView1 " + Row(app, "ListView1", "Lift the bridge beams"));

                Assert.Contains("#midatoedittext_value \"Crane lift of four steel beams\"", app.Screen());

                // Edited and saved (PUT): the server keeps what the app did not send, and the analysis opens again.
                app.Execute("type descriptionSection/midatoedittext_value Crane lift of six steel beams");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("SavedFormated"), AppOnDevice.Text("SafeJobAnalysis")) + "\"");
                // There is still a single stored document, so saving an analysis that was opened
                // again replaced it rather than adding a second.
                var kept = Assert.Single(Server.Stored("/sja/document")).AsObject();
                Assert.Equal("Crane lift of six steel beams", (string)kept["Description"]);
                Assert.Equal("Frida Foreman", (string)kept["SubmittedByName"]);
                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Safe job analyses"));
                app.Execute("tap ListView1 " + Row(app, "ListView1", "Lift the bridge beams"));
                Assert.Contains("#midatoedittext_value \"Crane lift of six steel beams\"", app.Screen());
            }
        }

        [Fact]
        public void AnAnalysisIsReviewedSignedAndCompleted()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                WriteAnAnalysis(app);
                WaitForToasterToClose(app);

                // signButton starts the signing pages in order: subtasks, then measures, then the
                // participants, each with its own sign button.
                app.Execute("tap signButton");
                Assert.Contains("#subtasksTextView", app.Screen());
                app.Execute("tap nextButton");
                Assert.Contains("#measuresTextView \"Barrier the lift zone\"", app.Screen());
                app.Execute("tap nextButton");
                app.Execute("tap listView/button_sign");
                app.Execute("draw signatureView");
                app.Execute("tap okPanel");
                // Once drawn and confirmed, the participant's signed date no longer reads the
                // Unsigned text.
                Assert.DoesNotContain("#textSignedDate \"" + AppOnDevice.Text("Unsigned") + "\"", app.Screen());
                app.Execute("tap nextButton");
                // signButton on the last page completes the analysis.
                app.Execute("tap signButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Completed") + "\"");
                // The completed analysis can be reviewed and has options, but can no longer be
                // saved, used as a template or cleared.
                Assert.True(app.Shows("reviewButton") && app.Shows("optionsButton"));
                Assert.False(app.Shows("saveButton") || app.Shows("useAsTemplateButton") || app.Shows("clearButton"));
                var analysis = Assert.Single(Server.Stored("/sja/document")).AsObject();
                Assert.Equal(1, (int)analysis["Status"]);
                var signature = Assert.Single(Server.Stored("/Signature")).AsObject();
                Assert.Equal(24, (int)signature["Type"]);
                // The signature is stored against the first participant's Id, not against the
                // document's.
                Assert.Equal((int)analysis["Participants"][0]["Id"], (int)signature["ItemId"]);
            }
        }

        [Fact]
        public void ASecondParticipantAddedToASignedAnalysisIsAskedToSignAndCompletesIt()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123"))
            {
                WriteAnAnalysis(app);
                WaitForToasterToClose(app);
                app.Execute("tap signButton");
                app.Execute("tap nextButton");
                app.Execute("tap nextButton");
                // The foreman signs through the request-signatures page, then moves on to add a
                // second participant.
                app.Execute("tap requestSignaturesButton");
                app.Execute("draw signatureView");
                app.Execute("tap okPanel");
                app.Execute("tap nextButton");
                app.Execute("tap participantsSection");
                app.Execute("tap listView " + Row(app, "listView", "Demo User"));
                app.Execute("tap okBtn");
                // Adding the participant saves the document at once: the new participant is
                // already the second entry on the server.
                Assert.Equal("Demo User", (string)Assert.Single(Server.Stored("/sja/document"))["Participants"][1]["Name"]);

                app.Execute("tap signButton");
                app.Execute("tap nextButton");
                app.Execute("tap nextButton");
                app.Execute("tap requestSignaturesButton");
                // This time continueButton sends the request without a new drawing, and the server
                // then holds SignaturesRequested as true.
                app.Execute("tap continueButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("RequestSignaturesSuccessMessage") + "\"");
                Assert.True((bool)Assert.Single(Server.Stored("/sja/document"))["SignaturesRequested"]);
                WaitForToasterToClose(app);
                // crossContainer closes the analysis before logging off.
                app.Execute("tap crossContainer");
                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");
                // The user name is typed this time, because the next session belongs to a
                // different user.
                app.Execute("type usernameEditText demo");
                app.Execute("type passwordEditText demo123");
                app.Execute("tap loginButton");

                OpenMenuItem(app, "Deviations", "Safe job analyses");
                app.Execute("tap ListView1 " + Row(app, "ListView1", "Lift the bridge beams"));
                app.Execute("tap signButton");
                app.Execute("tap nextButton");
                app.Execute("tap nextButton");
                app.Execute("tap listView/button_sign");
                // Confirming without a drawing shows the empty-signature message and sends
                // nothing, so the foreman's signature stays the only one.
                app.Execute("tap okPanel");
                Assert.Contains("#message \"" + AppOnDevice.Text("EmptyDrawSignatureProcess") + "\"", app.Screen());
                Assert.Single(Server.Stored("/Signature"));
                // button1 closes the message before the signature is drawn.
                app.Execute("tap button1");
                app.Execute("draw signatureView");
                app.Execute("tap okPanel");
                app.Execute("tap nextButton");
                app.Execute("tap signButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Completed") + "\"");
                var analysis = Assert.Single(Server.Stored("/sja/document")).AsObject();
                Assert.Equal(1, (int)analysis["Status"]);
                // Stored signatures are read in the order they arrived: the second one must belong
                // to the second participant.
                Assert.Equal((int)analysis["Participants"][1]["Id"], (int)Server.Stored("/Signature")[1]["ItemId"]);
            }
        }

        [Fact]
        public void TheHandbookOnceLoadedOpensItsChaptersSearchesTheirTextAndShowsItsChangesOffline()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Deviations", "HSE handbook");
                Assert.Equal("HandbookMainPage", app.Activity());
                Assert.Contains("#webView url=\"file:///android_asset/Handbook/handbookTemplate.html\"", app.Screen());
                // The handbook page is loaded while online and the device then goes offline, so
                // everything after this reads what was already loaded.
                app.SetOnline(false);
                // menuSector opens the table of contents drawer.
                app.Execute("tap menuSector");
                var screen = app.Screen();
                Assert.Contains("#name_main_text \"Personal protective equipment\"", screen);
                // On the first chapter the left arrow is disabled; moving right enables it.
                Assert.Contains("#footerLeftArrow (disabled)", screen);
                app.Execute("tap footerRightArrow");
                Assert.DoesNotContain("#footerLeftArrow (disabled)", app.Screen());

                // The search matches chapter text, not just titles. Lifting operations is found
                // for crane although its title lacks the word, and Personal protective equipment
                // drops out of the list.
                app.Execute("type searchEditTextDrawer crane");

                screen = app.Screen();
                Assert.Contains("#name_main_text \"Crane lifts\"", screen);
                Assert.Contains("#name_main_text \"Lifting operations\"", screen);
                Assert.DoesNotContain("#name_main_text \"Personal protective equipment\"", screen);
                app.Execute("tap tableOfContentRV 1");
                // Index 1 of the filtered list is expected to be the last chapter, so its right
                // arrow is disabled, and picking it closes the drawer.
                Assert.Contains("#footerRightArrow (disabled)", app.Screen());
                Assert.False(app.Shows("tableOfContentRV"));

                // The back key closes the drawer, not the handbook.
                app.Execute("tap menuSector");
                app.Execute("back");
                Assert.False(app.Shows("tableOfContentRV"));
                Assert.Equal("HandbookMainPage", app.Activity());

                // The changelog opens from the footer while the device is still offline.
                app.Execute("tap footerChangeLog");
                screen = app.Screen();
                Assert.Contains("#titleTextView \"" + AppOnDevice.Text("Changelog") + "\"", screen);
                Assert.Contains("#descriptionTextView \"New chapter on lifting operations\"", screen);
            }
        }

        /// <summary>
        /// Writes a safe job analysis on Bridge repair (work at height) with one subtask of medium severity, and saves it: as a user
        /// who may (not a restricted one, as demo is, whose company does not allow user analyses: such a user has no Save).
        /// </summary>
        internal static void WriteAnAnalysis(AppOnDevice app)
        {
            OpenMenuItem(app, "Deviations", "Safe job analysis");
            app.Execute("tap ProjectSection/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
            app.Execute("tap reasonsEmptySection/stack_row_view");
            // The reasons list takes a pick and is then closed with okPanel. The hazard list below
            // is closed the same way.
            app.Execute("tap listView " + Row(app, "listView", "Work at height"));
            app.Execute("tap okPanel");
            app.Execute("type titleSection/midatoedittext_value Lift the bridge beams");
            app.Execute("type descriptionSection/midatoedittext_value Crane lift of four steel beams");
            // The subtask page opens from the section's field button and must be filled in before
            // its Add button returns to the analysis.
            app.Execute("tap subtasksWithBtnSection/fieldButton");
            app.Execute("type sJASubtaskPage_titleSection/midatoedittext_value Rig the crane");
            app.Execute("type sJASubtaskPage_descriptionSection/midatoedittext_value Set up outriggers on mats");
            app.Execute("type sJASubtaskPage_preventiveMeasuresSection/midatoedittext_value Barrier the lift zone");
            app.Execute("tap sJASubtaskPage_hazardSection/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Falling objects"));
            app.Execute("tap okPanel");
            // The medium severity button is pressed, which the server then stores in the subtask.
            app.Execute("tap sJASubtaskPage_severitySection/mediumBtn");
            app.Execute("tap sJASubtaskPage_addButton");
            app.Execute("tap saveButton");
            // Waiting for the SavedFormated message, with the SafeJobAnalysis text filled in, lets
            // callers read the stored document right after this call.
            WaitFor(app, "#layoutToasterTxtHeader \"" + string.Format(AppOnDevice.Text("SavedFormated"), AppOnDevice.Text("SafeJobAnalysis")) + "\"");
        }

        /// <summary>
        /// Reports an undesirable event on Bridge repair, a personal injury of medium severity, with the given title.
        /// </summary>
        private static void ReportAnEvent(AppOnDevice app, string title)
        {
            OpenMenuItem(app, "Deviations", "Report an event");
            // firstButton picks an undesirable event, which is sent to /RUE/report.
            app.Execute("tap firstButton");
            app.Execute("tap projectSection/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Bridge repair"));
            app.Execute("tap dynamicSection/0/stack_row_view");
            app.Execute("tap listView " + Row(app, "listView", "Personal injury"));
            // Dynamic sections follow form order: 0 is the type, 1 the title, 2 the description
            // and 3 the severity.
            app.Execute("type dynamicSection/1/valueEditText " + title);
            app.Execute("type dynamicSection/2/midatoedittext_value Wet steel ramp at the east abutment");
            app.Execute("tap dynamicSection/3/mediumBtn");
            app.Execute("tap sendButton");
            // The method returns only after the ReportSaved message, so callers can check the
            // server or go on to the reports list.
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ReportSaved") + "\"");
        }
    }
}
