/*
 * Signs in on a device and works each machine page through taps and typing. Each test then checks
 * the screen dump and the records the server kept under each path. Most tests run one job to its
 * save and compare the stored record field by field. The refusal tests check the app's message and
 * that the path stays null. Two tests first put records on the server through SaveElsewhereAsync,
 * which logs in over HTTP, so the app finds them after signing in. The fault report tests use two
 * phones: the demo user's app reports and is disposed, then Foreman starts a second app in its own
 * folder to handle the report.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Machines, as a user does them from the left menu after logging in: browse the machine register and
    /// open a machine's card (menu 610), report a fault on a machine (menu 607) and write a machine log
    /// entry (menu 604); then the rules these jobs rest on.
    /// </summary>
    [Collection("Device")]
    public sealed class MachinesTests : MenuJobTests
    {
        [Fact]
        public void TheRegisterListsTheMachinesByCategoryAndOpensAMachinesCard()
        {
            using (var app = SignedIn())
            {
                // Unfiltered, the register lists machines of every category and the category field
                // reads (All).
                OpenMenuItem(app, "Machines", "Machine overview");
                var screen = app.Screen();
                Assert.Contains("#machine_name_textview \"Excavator CAT 320\"", screen);
                Assert.Contains("#machine_name_textview \"Wheel loader Volvo L60\"", screen);
                Assert.Contains("#machine_name_textview \"Truck Scania R450\"", screen);
                Assert.Contains("#valueTextView \"(All)\"", screen);

                app.Execute("tap org_section/stackRowView");
                // Choosing a category reloads the list with only that category's machines, so the
                // excavator drops out.
                app.Execute("tap listView " + app.RowOf("listView", "Trucks"));

                screen = app.Screen();
                Assert.Contains("#valueTextView \"(Trucks)\"", screen);
                Assert.Contains("#machine_name_textview \"Truck Scania R450\"", screen);
                Assert.Contains("#machine_name_textview \"Truck 12\"", screen);
                Assert.DoesNotContain("Excavator CAT 320", screen);

                // Row 0 of the filtered list is the Scania truck, and tapping it opens that
                // machine's card.
                app.Execute("tap recycler_view 0");

                screen = app.Screen();
                Assert.Contains("#Header \"Truck Scania R450\"", screen);
                Assert.Contains("\"TR 90817\"", screen);
                Assert.Contains("\"Main depot\"", screen);
                Assert.Contains("\"R450\"", screen);
                Assert.Contains("\"2019\"", screen);
                // The regex ties the count to the FaultReports row: the section marked disabled,
                // then its label line, then a value of 0, so a machine without reports shows a
                // greyed row counting none.
                Assert.Matches("#FaultReports \\(disabled\\)\\s+LinearLayout\\s+MidaToTextView #field_label_tv[^\\n]*\\s+MidaToTextView #field_value_tv \"0\"", screen);
                Assert.Contains("#value1TextView \"0\"", screen);
            }
        }

        [Fact]
        public void AMachinesNewPhotoIsCroppedAndUploaded()
        {
            // Roles 2 to 5 may photograph a machine: the foreman.
            using (var app = SignedIn(false, "foreman", "foreman123"))
            {
                // The picture is written from the Jpeg constant into the folder above the device
                // folder and handed to the camera by path with the picture command.
                var file = Path.Combine(DeviceFolder, "..", "site.jpg");
                File.WriteAllBytes(file, Convert.FromBase64String(Jpeg));
                OpenMenuItem(app, "Machines", "Machine overview");
                app.Execute("tap recycler_view 0");
                Assert.Contains("#Header \"Excavator CAT 320\"", app.Screen());
                app.Execute("tap TakePictureRow");
                WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"), 30);
                app.Execute("picture " + file);
                app.Execute("tap btnPicture");
                // The rotate control shows the crop step is reached before saving.
                WaitFor(app, s => s.Contains("#rotateImageView"));
                app.Execute("tap saveButton");
                WaitFor(app, s => Server.Stored("/Picture") != null);
                // One photo is stored, against the excavator opened from row 0, whose id the
                // server holds as 31.
                Assert.Equal(31, (int)Assert.Single(Server.Stored("/Picture"))["Ids"][0]);
            }
        }

        [Fact]
        public void AFaultReportTypedInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Report a fault");
                Assert.True(app.Shows("reports_machines_fault_new_page_save"));

                app.Execute("tap reports_machines_fault_new_page_machine_field/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Wheel loader Volvo L60"));
                Assert.Contains("#field_value_tv \"Wheel loader Volvo L60\"", app.Screen());

                // After content 1 and the Leak row, the field reads Hydraulics (Leak): part first,
                // error type in brackets.
                app.Execute("tap content 1");
                app.Execute("tap listView " + app.RowOf("listView", "Leak"));
                Assert.Contains("#value_textview \"Hydraulics (Leak)\"", app.Screen());

                app.Execute("type reports_machines_fault_new_page_comment_field/midatoedittext_value Oil on the boom cylinder");
                app.Execute("type reports_machines_fault_new_page_hours_used_field/valueEditText 2215");
                app.Execute("tap reports_machines_fault_new_page_can_not_be_used_field/midatocheckbox_value");
                app.Execute("tap reports_machines_fault_new_page_save");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ReportSaved") + "\"");
                // The machine picked by name is stored by id, 32 for the wheel loader, with one
                // error code naming both part and error type.
                var kept = Assert.Single(Server.Stored("/Machines/FaultReports")).AsObject();
                Assert.Equal(32, (int)kept["Machine"]["Id"]);
                var code = Assert.Single(kept["ErrorCodes"].AsArray());
                Assert.Equal("Hydraulics", (string)code["ProblemWith"]["Name"]);
                Assert.Equal("Leak", (string)code["ErrorType"]["Name"]);
                Assert.Equal("Oil on the boom cylinder", (string)kept["Comments"]);
                Assert.Equal(2215, (int)kept["Hours"]);
                Assert.True((bool)kept["CanNotBeUsed"]);
                // SubmittedBy is not typed in the form; the server record still names the
                // signed-in user.
                Assert.Equal("Demo User", (string)kept["SubmittedBy"]["Name"]);

                // Once the notice has gone, the page stands ready for the next report.
                WaitForToasterToClose(app);
                // After saving, the part field falls back to its hint, the comment is cleared and
                // the save button is enabled again.
                var screen = app.Screen();
                Assert.Contains("#value_textview hint=\"Hydraulics\"", screen);
                Assert.DoesNotContain("Oil on the boom cylinder", screen);
                Assert.DoesNotMatch("#reports_machines_fault_new_page_save[^\\n]*\\(disabled\\)", screen);
            }
        }

        [Fact]
        public void ALogEntryTypedInThePageLandsInTheServer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine log");

                app.Execute("tap machine_select_section/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck Scania R450"));
                app.Execute("type topic_select_section/midatoedittext_value Weekly service");
                app.Execute("tap work_done_section/stack_row_view");
                // Work done takes several rows; okPanel closes the list and the field shows both
                // choices on separate lines.
                app.Execute("tap listView " + app.RowOf("listView", "Oil change"));
                app.Execute("tap listView " + app.RowOf("listView", "Greasing"));
                app.Execute("tap okPanel");
                Assert.Contains("#field_value_tv \"Oil change\\nGreasing\"", app.Screen());
                app.Execute("type description_multiline_edit/midatoedittext_value Greased all points, changed the engine oil");
                app.Execute("type hours_used_singleline_edit/valueEditText 1200");
                app.Execute("tap save_button");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Saved") + "\"");
                var kept = Assert.Single(Server.Stored("/Machines/Remarks")).AsObject();
                // The Scania truck is stored as machine 41, the id the mileage and remark paths
                // also use for it.
                Assert.Equal(41, (int)kept["Machine"]["Id"]);
                Assert.Equal("Weekly service", (string)kept["Subject"]);
                Assert.Equal("Greased all points, changed the engine oil", (string)kept["Description"]);
                // Work done is stored as a collection of named items, in the order shown.
                Assert.Equal(new[] { "Oil change", "Greasing" }, kept["WorkDoneCollection"].AsArray().Select(w => (string)w["Name"]));
                Assert.Equal(1200, (int)kept["Hours"]);
            }
        }

        [Fact]
        public void AMachineStarredInTheSelectorIsKeptAsAFavouriteAndShowsStarredAgain()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine log");
                app.Execute("tap machine_select_section/stack_row_view");
                Assert.Contains("#machineName \"Truck 12\"", app.Screen());
                // At first no machine in the selector carries an active star.
                Assert.DoesNotContain("#starActive", app.Screen());

                // Truck 12 is the last row: its star is the last one on the screen.
                app.Execute("tap favoriteLayout");
                // Back closes the selector without picking; reopening it rebuilds the list, so the
                // star must come from the stored favourite.
                app.Execute("back");
                app.Execute("tap machine_select_section/stack_row_view");

                // One favourite record: Truck 12, whose id is 21, with IsFavorite true.
                var favorite = Assert.Single(Server.Stored("/FavoriteMachine"));
                Assert.Equal(21, (int)favorite["MachineId"]);
                Assert.True((bool)favorite["IsFavorite"]);
                // The regex allows no '[' between Truck 12's name and the active star, tying the
                // star to that row; the next check allows only one active star on the screen.
                Assert.Matches("#machineName \"Truck 12\"[^\\[]*#starActive", app.Screen());
                Assert.Single(Regex.Matches(app.Screen(), "#starActive"));
            }
        }

        [Fact]
        public void AFaultReportWithoutAFaultyPartIsNotSent()
        {
            using (var app = SignedIn())
            {
                // Only a comment is typed, so the save is refused with MachinesError10 and the
                // page stays open.
                OpenMenuItem(app, "Machines", "Report a fault");
                app.Execute("type reports_machines_fault_new_page_comment_field/midatoedittext_value Something is wrong");
                app.Execute("tap reports_machines_fault_new_page_save");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError10") + "\"");
                Assert.True(app.Shows("reports_machines_fault_new_page_save"));
                Assert.Null(Server.Stored("/Machines/FaultReports"));
            }
        }

        [Fact]
        public void ALogEntryNeedsATopicThenWorkDoneThenADescription()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine log");

                // An empty log entry is refused first for its topic, with MachinesError12.
                app.Execute("tap save_button");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError12") + "\"");
                // Each notice is let close before the next save, so each wait meets only the new
                // refusal.
                WaitForToasterToClose(app);

                app.Execute("type topic_select_section/midatoedittext_value Weekly service");
                app.Execute("tap save_button");
                // With a topic, the refusal is for work done (MachinesError13); with work done, it
                // is for the description (MachinesError9). None of the three saves posts anything.
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError13") + "\"");
                WaitForToasterToClose(app);

                app.Execute("tap work_done_section/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Greasing"));
                app.Execute("tap okPanel");
                app.Execute("tap save_button");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError9") + "\"");

                Assert.Null(Server.Stored("/Machines/Remarks"));
            }
        }

        [Fact]
        public void AMileageReadingIsSentAndTheMachinesCardShowsIt()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine hours");
                app.Execute("tap SelectView_Machine/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck Scania R450"));
                // With no odometer reading, the save is refused with MachinesError8 and nothing is
                // stored.
                app.Execute("tap Button_Save");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError8") + "\"");
                Assert.Null(Server.Stored("/Machines/Mileage"));
                WaitForToasterToClose(app);

                app.Execute("type SingleLineEditView_Odometer/valueEditText 185120");
                app.Execute("tap Button_Save");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Updated") + "\"");
                // The reading goes out as Kilometers for machine 41, and the app shows Updated
                // rather than Saved.
                var kept = Assert.Single(Server.Stored("/Machines/Mileage"));
                Assert.Equal(41, (int)kept["MachineId"]);
                Assert.Equal(185120, (int)kept["Kilometers"]);

                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Machine overview"));
                // Row 2 of the unfiltered register is the Scania truck; its card shows the new
                // reading in the disabled Mileage field.
                app.Execute("tap recycler_view 2");
                Assert.Contains("#Header \"Truck Scania R450\"", app.Screen());
                Assert.Matches("#Mileage \\(disabled\\)\\s+LinearLayout\\s+MidaToTextView #labelTextView[^\\n]*\\s+MidaToEditText #valueEditText \"185120\"", app.Screen());
            }
        }

        [Fact]
        public void ARefuellingIsSentWithItsLitresAndOdometer()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Refuelling");
                app.Execute("tap SelectView_Machine/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck 12"));
                // With nothing typed, the refuelling is refused with MachinesError2 and nothing is
                // stored.
                app.Execute("tap Button_Save");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError2") + "\"");
                Assert.Null(Server.Stored("/Machines/FuelConsumption"));
                WaitForToasterToClose(app);

                app.Execute("type SingleLineEditView_FuelLiters/valueEditText 312.5");
                app.Execute("type SingleLineEditView_AdBlueLiters/valueEditText 14");
                app.Execute("type SingleLineEditView_Odometer/valueEditText 96750");
                app.Execute("type MultiLineEditView_Comment/midatoedittext_value Full tank at the depot");
                app.Execute("tap Button_Save");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("Saved") + "\"");

                // Litres and AdBlue are stored as decimals, the odometer as whole kilometres, all
                // against Truck 12's id 21.
                var kept = Assert.Single(Server.Stored("/Machines/FuelConsumption"));
                Assert.Equal(21, (int)kept["MachineId"]);
                Assert.Equal(312.5, (double)kept["Liters"]);
                Assert.Equal(14, (double)kept["AdBlue"]);
                Assert.Equal(96750, (int)kept["Kilometers"]);
                Assert.Equal("Full tank at the depot", (string)kept["Comments"]);
            }
        }

        [Fact]
        public void AFaultReportIsListedAsMineAndItsRepairIsKept()
        {
            using (var app = SignedIn())
            {
                // ReportAFault already waits for ReportSaved, so only the notice's closing is
                // waited here.
                ReportAFault(app, "Excavator CAT 320", "Engine rattles when cold");
                WaitForToasterToClose(app);
                app.Execute("tap menu_sector");
                // The reporter's own list shows the report with status New.
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My fault reports"));
                var screen = app.Screen();
                Assert.Contains("#machineNameTextView \"Excavator CAT 320\"", screen);
                Assert.Contains("#commentTextView \"Engine rattles when cold\"", screen);
                Assert.Contains("#currentStatusTextView \"New\"", screen);
            }

            // The demo user's app is disposed first, and the foreman handles the report on a
            // second app.
            using (var app = Foreman())
            {
                OpenMenuItem(app, "Machines", "Fault reports");
                app.Execute("tap listView " + app.RowOf("listView", "Excavator CAT 320"));
                app.Execute("tap statusSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Repaired"));
                app.Execute("tap beingRepairedBySection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Willa Welder"));
                app.Execute("type repairedBySection/midatoedittext_value Willa");
                app.Execute("type feedbackSection/midatoedittext_value New injector fitted");
                // The responsibles section names a person; ticking its checkbox adds one SMS to
                // the update.
                Assert.Contains("#midatotextview_label \"Mary Mechanic\"", app.Screen());
                app.Execute("tap responsible1Section/midatocheckbox_value");
                app.Execute("tap updateButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FaultReportUpdated") + "\"");

                // Updating replaces the stored report rather than adding one, with the status, the
                // person picked as BeeingFixedBy, the typed RepairedBy, the feedback and one SMS
                // entry stored as the string 5.
                var kept = Assert.Single(Server.Stored("/Machines/FaultReports"));
                Assert.Equal("Repaired", (string)kept["Status"]);
                Assert.Equal("Willa Welder", (string)kept["BeeingFixedBy"]["Name"]);
                Assert.Equal("Willa", (string)kept["RepairedBy"]);
                Assert.Equal("New injector fitted", (string)kept["Feedback"]);
                Assert.Equal("5", (string)Assert.Single(kept["SmsesToResponsible"].AsArray()));

                // Back on the list, a repaired report shows only when the repaired ones are included.
                WaitForToasterToClose(app);
                // The list hides repaired reports by default; the include checkbox brings this one
                // back with status Repaired.
                Assert.DoesNotContain("Excavator CAT 320", app.Screen());
                app.Execute("tap includeReportsField/midatocheckbox_value");
                Assert.Contains("#currentStatusTextView \"Repaired\"", app.Screen());
            }
        }

        [Fact]
        public void ARepairDatedBeforeTheReportIsNotSent()
        {
            using (var app = SignedIn())
            {
                // The reporter only needs the report saved, so that app is disposed at once.
                ReportAFault(app, "Excavator CAT 320", "Engine rattles when cold");
            }

            using (var app = Foreman())
            {
                OpenMenuItem(app, "Machines", "Fault reports");
                // The one report is row 0 of the list.
                app.Execute("tap listView 0");
                app.Execute("tap statusSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Repaired"));

                // The first day of the month's grid lies before today, the day the report was made.
                app.Execute("tap repairedDateSection/stack_row_view");
                // Cell 0 of the month grid is taken as a date before the report's day, so the
                // update is refused with MachinesError11 and the stored report keeps status New.
                app.Execute("tap MonthDaysGridView 0");
                app.Execute("tap updateButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("MachinesError11") + "\"");
                Assert.Equal("New", (string)Assert.Single(Server.Stored("/Machines/FaultReports"))["Status"]);
            }
        }

        [Fact]
        public async Task TheRemarksOverviewFiltersByMachineAndOpensAnEntry()
        {
            // Two remarks are put on the server before signing in, one for machine 41 with
            // kilometres and one for 31 with hours, so the overview holds entries for two
            // machines.
            await SaveElsewhereAsync("/Machines/Remark/41", new JsonObject
            {
                ["Kilometers"] = 185200,
                ["Hours"] = null,
                ["Subject"] = "Weekly service",
                ["Description"] = "Greased all points",
                ["WorkDoneIds"] = new JsonArray(),
            });
            await SaveElsewhereAsync("/Machines/Remark/31", new JsonObject
            {
                ["Kilometers"] = null,
                ["Hours"] = 4530,
                ["Subject"] = "Track tension",
                ["Description"] = "Adjusted both tracks",
                ["WorkDoneIds"] = new JsonArray(),
            });

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine remarks");
                var screen = app.Screen();
                Assert.Contains("#topicTextView \"Weekly service\"", screen);
                Assert.Contains("#topicTextView \"Track tension\"", screen);

                // The machine filter sits in the period dialog; after OK only the Scania truck's
                // remark remains.
                app.Execute("tap machine_remarks_change_period");
                app.Execute("tap machine_remarks_filter_select_machine/stack_row_view");
                app.Execute("tap template_list " + app.RowOf("template_list", "Truck Scania R450"));
                app.Execute("tap machine_overtime_filter_button_ok");
                screen = app.Screen();
                Assert.Contains("Truck Scania R450\"", screen);
                Assert.DoesNotContain("Track tension", screen);

                // Row 0 opens the remark with the description and kilometres that were put on the
                // server.
                app.Execute("tap machines_list_view 0");
                screen = app.Screen();
                Assert.Contains("#header_textview \"" + AppOnDevice.Text("ViewMachineRemark") + "\"", screen);
                Assert.Contains("#midatoedittext_value \"Greased all points\"", screen);
                Assert.Contains("#valueEditText \"185200\"", screen);
            }
        }

        [Fact]
        public async Task AMachinesCardLinksToItsFaultReportRemarksAndSubmittedForms()
        {
            // A fault report and a remark are put for machine 31, the excavator at row 0, and the
            // app then submits a form for it, so each of the card's counters holds one entry.
            await SaveElsewhereAsync("/Machines/31/FaultReports", new JsonObject
            {
                ["CanNotBeUsed"] = false,
                ["ErrorCodes"] = new JsonArray(new JsonObject { ["PartId"] = 2, ["ErrorTypeId"] = 1 }),
                ["Comments"] = "Boom cylinder leaks",
                ["Kilometers"] = null,
                ["Hours"] = null,
                ["SmsesToResponsible"] = new JsonArray(),
            });
            await SaveElsewhereAsync("/Machines/Remark/31", new JsonObject
            {
                ["Kilometers"] = null,
                ["Hours"] = 4530,
                ["Subject"] = "Track tension",
                ["Description"] = "Adjusted both tracks",
                ["WorkDoneIds"] = new JsonArray(),
            });

            using (var app = SignedIn())
            {
                FillInAMachineForm(app, "Excavator CAT 320", "Oil level fine");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\"");
                WaitForToasterToClose(app);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Machine overview"));
                app.Execute("tap recycler_view 0");
                var card = app.Screen();
                // Unlike the card of a machine without records, these rows carry no disabled mark
                // and count 1.
                Assert.Matches("#Forms\\s+LinearLayout\\s+MidaToTextView #field_label_tv[^\\n]*\\s+MidaToTextView #field_value_tv \"1\"", card);
                Assert.Matches("#FaultReports\\s+LinearLayout\\s+MidaToTextView #field_label_tv[^\\n]*\\s+MidaToTextView #field_value_tv \"1\"", card);
                Assert.Contains("#value1TextView \"1\"", card);

                // Each counter row opens its list, and back returns to the card before the next
                // row is tapped.
                app.Execute("tap FaultReports/stack_row_view");
                Assert.Contains("#midatoedittext_value \"Boom cylinder leaks\"", app.Screen());
                app.Execute("back");

                app.Execute("tap Remarks/midaToStackRowView");
                Assert.Contains("#topicTextView \"" + AppOnDevice.Text("Topic") + ": Track tension\"", app.Screen());
                app.Execute("back");

                app.Execute("tap Forms/stack_row_view");
                var screen = app.Screen();
                Assert.Contains("#temporaryFormCaption \"Daily machine check\"", screen);
                Assert.Contains("#temporaryFormSubmittedBy \"Demo User\"", screen);
            }
        }

        [Fact]
        public void AMachineFormSavedForLaterIsFoundUnderItsMachineAndSubmittedFromThere()
        {
            using (var app = SignedIn())
            {
                FillInAMachineForm(app, "Truck 12", "Low, topped up");
                // Saving for later posts the form with TemporarilySaved true; the drafts list then
                // finds it under Truck 12.
                app.Execute("tap saveTemporaryButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormTemporarilySaved") + "\"");
                WaitForToasterToClose(app);
                Assert.True((bool)Assert.Single(Server.Stored("/Forms"))["TemporarilySaved"]);

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Machine form drafts"));
                Assert.Contains("#txt_form_name \"Truck 12\"", app.Screen());
                // Row 0 opens the machine's drafts and row 0 there opens the draft, with the typed
                // oil level kept.
                app.Execute("tap listView 0");
                app.Execute("tap forms_list_view 0");
                Assert.Contains("#value \"Low, topped up\"", app.Screen());
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormSubmitted") + "\"");
                WaitForToasterToClose(app);

                // Submitting the draft updates the one stored form instead of posting a second:
                // TemporarilySaved turns false and ModuleInstanceId holds Truck 12's id, 21.
                var form = Assert.Single(Server.Stored("/Forms"));
                Assert.False((bool)form["TemporarilySaved"]);
                Assert.Equal(21, (int)form["ModuleInstanceId"]);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Submitted machine forms"));
                Assert.Contains("#temporaryFormCaption \"Daily machine check\"", app.Screen());
            }
        }

        [Fact]
        public void AMachineFormWithoutAMachineIsNotSent()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Machines", "Machine form");
                // Row 0 picks the first category, and the form is saved without a machine, which
                // FormError6 refuses.
                app.Execute("tap listView 0");
                app.Execute("tap listView/listView " + app.RowOf("listView", "Daily machine check"));
                app.Execute("type dynamicSection/value Oil level fine");
                app.Execute("tap saveButton");

                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("FormError6") + "\"");
                Assert.Null(Server.Stored("/Forms"));
            }
        }

        /// <summary>
        /// Opens the daily machine check (menu 601, its category) and fills it in for a machine.
        /// </summary>
        private static void FillInAMachineForm(AppOnDevice app, string machine, string oilLevel)
        {
            // Picks the category, the form and the machine, then types the oil level; saving is
            // left to the caller, which chooses between submitting and saving for later.
            OpenMenuItem(app, "Machines", "Machine form");
            app.Execute("tap listView " + app.RowOf("listView", "Machine checks"));
            app.Execute("tap listView/listView " + app.RowOf("listView", "Daily machine check"));
            app.Execute("tap machineSection/stack_row_view");
            app.Execute("tap template_list " + app.RowOf("template_list", machine));
            app.Execute("type dynamicSection/value " + oilLevel);
        }

        /// <summary>
        /// Reports a fault on a machine through the fault report page (menu 607): the first part, its first error type.
        /// </summary>
        private static void ReportAFault(AppOnDevice app, string machine, string comment)
        {
            OpenMenuItem(app, "Machines", "Report a fault");
            app.Execute("tap reports_machines_fault_new_page_machine_field/stack_row_view");
            app.Execute("tap template_list " + app.RowOf("template_list", machine));
            // Part and error type are picked by position, content 1 then list row 1, not by name;
            // the helper returns only after the ReportSaved notice.
            app.Execute("tap content 1");
            app.Execute("tap listView 1");
            app.Execute("type reports_machines_fault_new_page_comment_field/midatoedittext_value " + comment);
            app.Execute("tap reports_machines_fault_new_page_save");
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("ReportSaved") + "\"");
        }

        /// <summary>
        /// The foreman (a role that follows fault reports up) signed in on a phone of their own.
        /// </summary>
        private AppOnDevice Foreman()
        {
            // The foreman's app runs from a folder beside the demo user's device folder, so the
            // two phones keep separate state. The first login tap leaves the pre-login screen and
            // the second submits the typed credentials.
            var app = AppOnDevice.Start(Path.Combine(Path.GetDirectoryName(DeviceFolder), "foreman"), Server.Url);
            app.Execute("tap loginButton");
            app.Execute("type usernameEditText foreman");
            app.Execute("type passwordEditText foreman123");
            app.Execute("tap loginButton");
            Assert.Equal("MainPage", app.Activity());
            return app;
        }

        /// <summary>
        /// Saves a machine report the way another client does: logs in as the demo user and puts it.
        /// </summary>
        private async Task SaveElsewhereAsync(string path, JsonNode body)
        {
            // Each call logs in afresh: the token from the Authorize reply becomes the Token
            // header for the PUT, and the test fails unless the PUT succeeds.
            using (var http = new HttpClient { BaseAddress = new Uri(Server.Url) })
            {
                var login = await http.PostAsync("/Authorize", Json(new JsonObject { ["Username"] = "demo", ["Password"] = "demo123" }));
                var token = (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["Token"];
                http.DefaultRequestHeaders.Add("Token", token);
                var saved = await http.PutAsync(path, Json(body));
                Assert.True(saved.IsSuccessStatusCode);
            }
        }
    }
}
