/*
 * Drives the app through the work-hours jobs: registering hours, the week overview with editing
 * and deleting, the salary summary, the hour bank, the work plan and external approval. Most tests
 * first put registrations on the server through RegisterElsewhereAsync, some as the foreman. They
 * then sign in with the user SignedIn() uses and check the screen dump and the items the test
 * server stored. Registrations of both users share one store, so the tests read the stored list by
 * index or filter it by time to find their own item. Times are compared in the server's hh:mm:ss
 * form and the screen's hh:mm form.
 */
namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Work hours, as a user does them from the left menu after logging in: register hours (menu 101) and
    /// review them in the week overview (menu 103); then the rules the registration rests on.
    /// </summary>
    [Collection("Device")]
    public sealed class WorkHoursTests : MenuJobTests
    {
        [Fact]
        public async Task ARegistrationTypedInThePageLandsInTheServer()
        {
            // The foreman's hours of the day are not the demo user's: they make no overlap.
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "12:00:00", "foreman", "foreman123");
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                Assert.Contains("\"" + AppOnDevice.Text("HourRegistrationNew") + "\"", app.Screen());

                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Road works"));
                // Only the end is typed, as 16:00; the start stays at the page's 08:00, which the
                // stored TimeFrom confirms below.
                app.Execute("tap toSection");
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap activitySection");
                app.Execute("tap listView " + app.RowOf("listView", "Concrete work"));
                Assert.Contains("#field_value_tv \"Road works\"", app.Screen());
                // 08:00 to 16:00 gives the 8 hours shown, both as whole hours and as 8.00.
                Assert.Contains("#hoursSumTextView \"8 " + AppOnDevice.Text("Hrs") + ". (8.00" + AppOnDevice.Text("H") + ")\"", app.Screen());

                app.Execute("tap saveButton");

                // Saved: the follow-up popup offers what to register next (the menu has transportations too).
                WaitFor(app, "#buttonsSection");
                // Index 1 is the item after the foreman's registration made first, that is, the
                // one just saved from the page.
                var kept = Server.Stored("/WorkHour")[1].AsObject();
                // 12 and 21 are the server ids of the project and the activity picked by name
                // above.
                Assert.Equal(12, (int)kept["Project"]["Id"]);
                Assert.Equal(21, (int)kept["WorkDescription"]["Id"]);
                Assert.Equal("08:00:00", (string)kept["TimeFrom"]);
                Assert.Equal("16:00:00", (string)kept["TimeTo"]);
                // Only the yyyy-MM-dd prefix of Date is compared, so anything stored after the day
                // does not matter.
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), (string)kept["Date"]);
            }
        }

        [Fact]
        public void ADayPickedInTheCalendarIsTheRegistrationsDate()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                app.Execute("tap dateSection");

                // The pager shows one month at a time; two days ago may lie in the month before.
                var day = DateTime.Today.AddDays(-2);
                app.Execute("tap nextMonthButton");
                app.Execute("tap prevMonthButton");
                // When today is the 1st or the 2nd, two days ago lies in the month before and one
                // more step back is needed; the 1st of March gives the 27th or 28th of February.
                if (day.Month != DateTime.Today.Month)
                {
                    app.Execute("tap prevMonthButton");
                }

                Assert.Contains("#monthAndYearButton \"" + day.ToString("MMMM yyyy") + "\"", app.Screen());
                // RowOf finds the grid cell of day 1, and the days follow it in order, so day.Day
                // - 1 more cells reach the day: the 14th is 13 cells after it.
                app.Execute("tap MonthDaysGridView " + (app.RowOf("MonthDaysGridView", "1") + day.Day - 1));
                Assert.Contains("#dateTextView \"" + day.ToString("dd.MM.yyyy") + "\"", app.Screen());
                app.Execute("tap toSection");
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");

                WaitFor(app, "#buttonsSection");
                // Nothing was registered beforehand here, so the store holds only this one item.
                var kept = Assert.Single(Server.Stored("/WorkHour")).AsObject();
                Assert.StartsWith(day.ToString("yyyy-MM-dd"), (string)kept["Date"]);
            }
        }

        [Fact]
        public async Task AnItemTheServerHoldsShowsInTheWeekOverview()
        {
            // The item is put on the server before the app starts, so the overview loads it with
            // the week.
            await RegisterElsewhereAsync(DateTime.Today, "07:30:00", "15:00:00");

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Hours overview");
                // The first row of the overview list holds today, and its day layout opens today's
                // items, as the title checked below shows.
                app.Execute("tap overviewListView 0");
                app.Execute("tap overviewDayLinerLayout");

                var screen = app.Screen();
                Assert.Contains("#overviewDayTitleTextView \"" + DateTime.Today.DayOfWeek + " " + DateTime.Today.ToString("dd.MM.yyyy") + "\"", screen);
                Assert.Contains("#overviewRegistrationTimeTextView \"07:30 - 15:00\"", screen);
                // 07:30 to 15:00 is 7.5 hours; the pattern takes either a point or a comma as the
                // decimal mark, so it holds under either culture's number format.
                Assert.Matches("#overviewRegistrationValueTextView \"7[.,]5\"", screen);
            }
        }

        [Fact]
        public async Task ARegistrationTheRulesRefuseStaysOnThePhoneWithTheirMessage()
        {
            // The 07:00-12:00 item on the server is what the 08:00-10:00 try below overlaps.
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "12:00:00");

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");

                // No end time yet (RegistrationRules: TimeTo below zero).
                app.Execute("tap saveButton");
                // Error34 is shown for the missing end time, and nothing is sent.
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error34") + "\"", app.Screen());
                WaitForToasterToClose(app);

                // 08:00-10:00 overlaps the 07:00-12:00 the server holds for the day.
                app.Execute("tap fromSection");
                app.Execute("type FromTextView 08:00");
                app.Execute("type ToTextView 10:00");
                app.Execute("tap SaveButton");
                // The from text confirms that the time dialog took the new start before saving.
                Assert.Contains("#fromTextView \"08:00\"", app.Screen());
                app.Execute("tap saveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error21") + "\"", app.Screen());

                Assert.Contains("\"" + AppOnDevice.Text("HourRegistrationNew") + "\"", app.Screen());
                // Only the registration made beforehand is stored; the refused one was not sent.
                Assert.Single(Server.Stored("/WorkHour"));
            }
        }

        [Fact]
        public async Task AnItemEditedFromTheWeekIsPutWithItsChangeLogAndOneDeletedIsGone()
        {
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "12:00:00");
            // Two items on today: a morning from 07:00 to 12:00 and an afternoon from 13:00 to
            // 16:00.
            await RegisterElsewhereAsync(DateTime.Today, "13:00:00", "16:00:00");

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Hours overview");
                app.Execute("tap overviewListView 0");
                app.Execute("tap overviewDayLinerLayout");
                // The content tap opens the afternoon item, as the 13:00 start shows.
                app.Execute("tap overviewRegistrationContent");
                Assert.Contains("\"" + AppOnDevice.Text("HourRegistrationEdit") + "\"", app.Screen());
                Assert.Contains("#fromTextView \"13:00\"", app.Screen());

                // 11:00 overlaps the morning's 07:00-12:00: the rules refuse it and nothing is put.
                app.Execute("tap fromSection");
                app.Execute("type FromTextView 11:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");
                Assert.Contains("#layoutToasterTxtHeader \"" + AppOnDevice.Text("Error21") + "\"", app.Screen());
                // The stored afternoon item, at index 1, still starts at 13:00.
                Assert.Equal("13:00:00", (string)Server.Stored("/WorkHour")[1]["TimeFrom"]);
                WaitForToasterToClose(app);

                app.Execute("tap fromSection");
                // 12:30 starts after the morning's 12:00 end, so there is no overlap and the
                // change goes through.
                app.Execute("type FromTextView 12:30");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");
                // The popup's options are the navigation lines after #buttonsSection; their order
                // in the dump gives the index that the tap needs.
                var options = WaitFor(app, "#buttonsSection").Split('\n').SkipWhile(l => !l.Contains("#buttonsSection")).Where(l => l.Contains("#navigationTextView")).ToList();
                // The index of the Close option among those lines is the row passed to the tap.
                app.Execute("tap buttonsSection " + options.FindIndex(l => l.Contains("\"" + AppOnDevice.Text("Close") + "\"")));
                // The item is found by its unchanged 16:00 end, since its start is what changed.
                Assert.Equal("12:30:00", (string)Server.Stored("/WorkHour").Single(i => (string)i["TimeTo"] == "16:00:00")["TimeFrom"]);

                // Opened again, the item shows what changed, by whom.
                app.Execute("tap overviewRegistrationContent");
                app.Execute("tap changeLogSection");
                // The change-log line names the field with its old and its new value.
                Assert.Contains("#loggingTextView \"TimeFrom: 13:00:00 -> 12:30:00\"", app.Screen());
                // Only the changer's name prefix is checked; what follows the dash is not
                // compared.
                Assert.Contains("#changerTextView \"demo - ", app.Screen());
                app.Execute("back");


                // Deleted from the week (the reloaded week and its day still open), it is gone from the server and the day.
                app.Execute("tap overviewRegistrationDeleteFrameLayout");
                // button1 is the positive button of the confirm dialog.
                app.Execute("tap button1");
                // Only the morning item is left on the server, and the day still shows it while
                // the afternoon's 16:00 end is gone.
                Assert.Equal("07:00:00", (string)Assert.Single(Server.Stored("/WorkHour"))["TimeFrom"]);
                Assert.DoesNotContain("- 16:00\"", app.Screen());
                Assert.Contains("#overviewRegistrationTimeTextView \"07:00 - 12:00\"", app.Screen());
            }
        }

        [Fact]
        public async Task TheSalarySummarySumsTheHoursOfThePeriodPicked()
        {
            // The 1st of this month moved back one month: in January this gives the 1st of
            // December of the year before.
            var lastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "12:00:00");
            // The 5th of last month, 08:00 to 10:30, that is 2.5 hours, inside the custom period
            // picked below.
            await RegisterElsewhereAsync(lastMonth.AddDays(4), "08:00:00", "10:30:00");

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Hours overview");
                app.Execute("tap WageSummaryFrameLayout");
                // In "01.MM.yyyy" the 0 and 1 are not date format letters and are copied as they
                // are, so the text is the 1st of this month, where the default period starts.
                Assert.Contains("#periodTextView \"" + DateTime.Today.ToString("01.MM.yyyy") + " - ", app.Screen());
                app.Execute("tap expandableListView " + app.RowOf("expandableListView", "Projects"));
                Assert.Contains("#name \"Bridge repair\"", app.Screen());
                // The default period holds only today's 07:00-12:00, the 5 hours shown for the
                // project.
                Assert.Contains("#valueTextView \"5\"", app.Screen());

                // A custom period: the 1st to the 25th of last month, its end forgotten once.
                app.Execute("tap changePeriodLayout");
                // The custom period is picked by the app's own text for it, not by a fixed row.
                app.Execute("tap goodsFilterOverlay_periodListView " + app.RowOf("goodsFilterOverlay_periodListView", AppOnDevice.Text("CustomPeriod")));
                app.Execute("tap prevMonthButton");
                var first = app.RowOf("MonthDaysGridView", "1");
                app.Execute("tap MonthDaysGridView " + first);
                app.Execute("tap SaveButton");
                // Saving with only a start date picked is refused, with a message asking for the
                // end date.
                Assert.Contains("#message \"" + AppOnDevice.Text("PleaseSelectEndDate") + "\"", app.Screen());
                app.Execute("tap button1");
                // first + 24 is the cell of the 25th, counted from the cell of the 1st.
                app.Execute("tap MonthDaysGridView " + (first + 24));
                app.Execute("tap SaveButton");

                Assert.Contains("#periodTextView \"" + lastMonth.ToString("dd.MM.yyyy") + " - " + lastMonth.AddDays(24).ToString("dd.MM.yyyy") + "\"", app.Screen());
                app.Execute("tap expandableListView " + app.RowOf("expandableListView", "Projects"));
                // Only the 2.5 hours of the 5th fall between the 1st and the 25th of last month;
                // today's 5 hours lie outside that period.
                Assert.Contains("#valueTextView \"2.5\"", app.Screen());
            }
        }

        [Fact]
        public async Task HoursPutInTheHourBankShowInItsBalanceAndTransactions()
        {
            // The foreman's item carries 2 hours for the hour bank in its last argument, which
            // must not show in the signed-in user's bank.
            await RegisterElsewhereAsync(DateTime.Today, "06:00:00", "08:00:00", "foreman", "foreman123", "02:00:00");
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                app.Execute("tap toSection");
                app.Execute("type ToTextView 14:30");
                app.Execute("tap SaveButton");
                app.Execute("tap transferAllSection");
                app.Execute("tap saveButton");
                WaitFor(app, "#buttonsSection");
                // 08:00 to 14:30 is 6.5 hours, and transfer-all puts the whole 06:30:00 in the
                // bank.
                Assert.Equal("06:30:00", (string)Server.Stored("/WorkHour")[1]["HoursToHourBank"]);
                // The last navigation option is tapped; its index is the count of navigation lines
                // minus one.
                app.Execute("tap buttonsSection " + (Regex.Matches(app.Screen(), "#navigationTextView").Count - 1));
                // The popup must be gone before the menu sector can be tapped.
                WaitFor(app, s => !s.Contains("#buttonsSection"));

                // The group is still open in the menu; the balance is the seeded 4 hours and the deposit (not the foreman's).
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "Hour bank"));
                // The 4 seeded hours plus the 6.5 deposited give the 10.5 balance.
                Assert.Contains("#saldoValue \"10.5\"", app.Screen());
                Assert.Contains("#value \"+ 6" + AppOnDevice.Text("H") + " 30m\"", app.Screen());
                Assert.DoesNotContain("#value \"+ 2", app.Screen());

                // The first two days of last month hold no transactions (the calendar opens on the month the period
                // starts in, or on the month of the date picked last).
                var lastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                app.Execute("tap selectTimePeriod");
                // The calendar may already open on last month; only when it shows another month is
                // one step back taken.
                if (!app.Screen().Contains("#monthAndYearButton \"" + lastMonth.ToString("MMMM yyyy") + "\""))
                {
                    app.Execute("tap prevMonthButton");
                }

                var first = app.RowOf("MonthDaysGridView", "1");
                app.Execute("tap MonthDaysGridView " + first);
                // The start is the 1st and the end is the 2nd, the next cell.
                app.Execute("tap MonthDaysGridView " + (first + 1));
                app.Execute("tap SaveButton");
                Assert.Contains("#selectTimePeriod \"" + lastMonth.ToString("dd.MM.yy") + " - " + lastMonth.AddDays(1).ToString("dd.MM.yy") + "\"", app.Screen());
                // With no transactions in that period, no value line is shown at all.
                Assert.DoesNotContain("#value ", app.Screen());
            }
        }

        [Fact]
        public void TheWorkPlanListsThePlannedDaysAndShowsOnesResources()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Work plan");
                var screen = app.Screen();
                // Both planned days are listed with their hours.
                Assert.Contains("#workHoursWorkPlanRow_Hours \"07:00 - 15:00\"", screen);
                Assert.Contains("#workHoursWorkPlanRow_Hours \"08:00 - 12:00\"", screen);

                // The first planned day shows its project and its resources; the resources form
                // one value whose line breaks appear as \n in the dump.
                app.Execute("tap workHoursWorkPlanPage_ValuesList 0");
                screen = app.Screen();
                Assert.Contains("fieldProject", screen);
                Assert.Contains("#valueTextView \"Bridge repair\"", screen);
                Assert.Contains("#valueTextView \"Kari Nordmann\\nExcavator CAT 320\\n\"", screen);

                // A planned day without resources shows none.
                app.Execute("tap closeButton");
                app.Execute("tap workHoursWorkPlanPage_ValuesList 1");
                Assert.Contains("#valueTextView \"Road works\"", app.Screen());
                Assert.DoesNotContain("Kari Nordmann", app.Screen());
            }
        }

        [Fact]
        public async Task HoursSignedByANewExternalApproverAreApprovedInTheServer()
        {
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "15:00:00");
            // The id of the signed-in user's item, the first stored, is taken before the foreman's
            // item is added.
            var hourId = (int)Server.Stored("/WorkHour")[0]["Id"];
            await RegisterElsewhereAsync(DateTime.Today, "15:00:00", "17:00:00", "foreman", "foreman123");

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "External approval");
                app.Execute("tap filter_view");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Bridge repair"));
                app.Execute("tap applyFilterButton");
                Assert.Contains("#external_item_lbl_time \"07:00 - 15:00\"", app.Screen());
                // The foreman's 15:00-17:00 item is not offered to the signed-in user.
                Assert.DoesNotContain("15:00 - 17:00", app.Screen());

                app.Execute("tap list_view 0");
                app.Execute("tap get_signature_view");
                app.Execute("tap approveAndSignView");
                app.Execute("tap newApproverButton");
                app.Execute("type NameSection/valueEditText Ola Hansen");
                app.Execute("type CompanySection/valueEditText Fjord AS");
                app.Execute("type EmailSection/midatoedittext_value ola@fjord.no");
                app.Execute("tap PrefixSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Norway"));
                app.Execute("type MobileSection/valueEditText 91234567");
                // The action button next to the mobile number has the server create a verification
                // code for it.
                app.Execute("tap MobileSection/actionButton");
                WaitForToasterToClose(app);

                // The code the SMS brought (the backend's log; its store here).
                var code = (string)Assert.Single(Server.Stored("/verificationcode"))["Code"];
                app.Execute("type CodeSection/valueEditText " + code);
                app.Execute("tap SaveButton");
                // The approver is stored once the code is accepted, and the signature page opens.
                var approver = Assert.Single(Server.Stored("/ExternalApprover")).AsObject();
                Assert.Equal("Ola Hansen", (string)approver["Name"]);
                Assert.Equal("SignatureDrawPage", app.Activity());

                // Not signed yet: the app says so and sends nothing.
                app.Execute("tap okPanel");
                Assert.Contains("#message \"" + AppOnDevice.Text("EmptyDrawSignatureProcess") + "\"", app.Screen());
                app.Execute("tap button1");
                // Nothing is posted for an empty signature.
                Assert.Null(Server.Stored("/WorkhourExternalApprove"));

                app.Execute("draw signatureView");
                app.Execute("tap okPanel");
                var approval = Assert.Single(Server.Stored("/WorkhourExternalApprove")).AsObject();
                Assert.Equal((int)approver["Id"], (int)approval["ExternalApproverId"]);
                Assert.Equal(hourId, (int)Assert.Single(approval["WorkhourIds"].AsArray()));
                // Only a signature size above zero is checked; the drawing itself is not compared.
                Assert.True((long)approval["SignatureBytes"] > 0);
                // The approved item is flagged on the server as attested by the external approver.
                Assert.True((bool)Server.Stored("/WorkHour").Single(i => (int)i["Id"] == hourId)["IsAttestedByExternalApprover"]);

                // Back on the overview, the approved hours are no longer offered.
                app.Execute("tap ok_button");
                Assert.Contains("#txt_header", app.Screen());
                // The overview header shows again without the approved hours.
                Assert.DoesNotContain("07:00 - 15:00", app.Screen());
            }
        }

        [Fact]
        public async Task AnApproverRemovedIsNoLongerOffered()
        {
            await RegisterElsewhereAsync(DateTime.Today, "07:00:00", "15:00:00");
            using (var http = await SignedInClientAsync())
            {
                // The sendsms answer is parsed as the code id, which is passed back below together
                // with the code itself.
                var codeId = JsonNode.Parse(await (await http.PostAsync("/verificationcode/sendsms?mobileNumber=4791234567", null)).Content.ReadAsStringAsync());
                // The code itself is read from the server store.
                var code = (string)Server.Stored("/verificationcode")[0]["Code"];
                // The approver is saved for project 11 directly over HTTP, not through the app.
                var saved = await http.PostAsync("/ExternalApprover", Json(new JsonObject
                {
                    ["Id"] = 0, ["VerificationCodeId"] = (string)codeId, ["VerificationCode"] = code, ["Name"] = "Kari Fjell",
                    ["CompanyName"] = "Fjord AS", ["Email"] = "kari@fjord.no", ["Prefix"] = 47, ["Mobile"] = "91234567", ["ProjectId"] = 11,
                }));
                Assert.True(saved.IsSuccessStatusCode);
            }

            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "External approval");
                app.Execute("tap filter_view");
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView " + app.RowOf("listView", "Bridge repair"));
                app.Execute("tap applyFilterButton");
                app.Execute("tap list_view 0");
                app.Execute("tap get_signature_view");
                app.Execute("tap approveAndSignView");
                // The approver saved over HTTP is listed in the app.
                Assert.Contains("#swh_approverItem_name \"Kari Fjell\"", app.Screen());

                app.Execute("tap swh_approverItem_delete_fl_bg");
                app.Execute("tap button1");
                Assert.DoesNotContain("Kari Fjell", app.Screen());
                // The approver record stays on the server and is marked inactive rather than
                // deleted.
                Assert.False((bool)Assert.Single(Server.Stored("/ExternalApprover"))["Active"]);
            }
        }
    }
}
