/*
 * Drives the app on a tablet-sized screen through the user menu and checks both what the backend
 * replacement stored and what the tablet shows beside the edited section. Each test signs in as a
 * user suited to its section: the foreman for the registration reminder and the default week, anna
 * for a second company, the demo user otherwise. Steps go through AppOnDevice commands (tap, type,
 * time, network), then Server.Stored gives the body the app sent, before the screen's summary or
 * article pane is checked. The "Device" collection keeps these tests from running in parallel with
 * other device tests.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// The user menu on a tablet (the device's screen 2560x1600): My profile, Settings and Default working hours open
    /// in TabletProfilePage (its summary beside the section's page), the news in TabletNewsPage (the list beside the
    /// article) and Change company in ChangeCompanyPopup; each saves to the server as its phone counterpart does.
    /// </summary>
    [Collection("Device")]
    public sealed class TabletUserMenuTests : MenuJobTests
    {
        [Fact]
        public void TheProfileIsSavedAndTheSummaryBesideItShowsIt()
        {
            using (var app = SignedIn(screen: Tablet))
            {
                OpenUserMenuItem(app, "My profile");
                Assert.Contains("#TabletProfile_Username \"Demo User\"", app.Screen());

                app.Execute("type emailEditText demo@localhost");
                app.Execute("tap saveButton");
                // The page refuses the address before anything is sent, so /User has nothing
                // stored yet; button1 closes the message.
                Assert.Contains("\"" + string.Format(AppOnDevice.Text("DoesNotSeemToBeValid"), AppOnDevice.Text("Email")) + "\"", app.Screen());
                Assert.Null(Server.Stored("/User"));
                app.Execute("tap button1");

                app.Execute("type emailEditText dana@demo-company.example");
                app.Execute("type nameEditText Dana Demo");
                app.Execute("tap saveButton");

                // Single shows the valid save was posted exactly once, the refused attempt leaving
                // no entry.
                var profile = Server.Stored("/User").OfType<JsonObject>().Single();
                Assert.Equal("Dana Demo", profile["Name"].ToString());
                Assert.Equal("dana@demo-company.example", profile["Email"].ToString());
                Assert.Contains("#TabletProfile_Username \"Dana Demo\"", app.Screen());
            }
        }

        [Fact]
        public void TheRegistrationReminderIsKeptByTheServer()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123", screen: Tablet))
            {
                OpenUserMenuItem(app, "Settings");
                Assert.Contains("#registrationReminderSwitchButton [ ]", app.Screen());

                app.Execute("tap registrationReminderSwitchButton");
                app.Execute("tap saveButton");

                // On the tablet the confirmation is a #message dialog, not the toaster the phone's
                // settings page waits for.
                WaitFor(app, "#message \"" + AppOnDevice.Text("SettingsSaved") + "\"");
                var reminder = Server.Stored("/User/ReminderState").OfType<JsonObject>().Single();
                Assert.Equal("foreman", reminder["User"].ToString());
                Assert.True(reminder["IsEnabled"].GetValue<bool>());
                // The summary line joins the reminder's text and the "on" text with one space.
                Assert.Contains("#TabletProfile_SettingsReminder \"" + AppOnDevice.Text("RegistrationReminder") + " " + AppOnDevice.Text("On") + "\"", app.Screen());
            }
        }

        [Fact]
        public void TheNewsPageShowsTheArticleBesideTheListOfCompanyOrMidaToNews()
        {
            using (var app = SignedIn(screen: Tablet))
            {
                OpenUserMenuItem(app, "Company news");
                app.Execute("tap News_NewsListView " + Row(app, "News_NewsListView", "Christmas lunch"));
                var page = app.Screen();
                Assert.Contains("#titleTextView \"New site office at Harbour road\"", page);
                // Both checks use one screen capture, so the tapped article is asserted while the
                // list stays on the page.
                Assert.Contains("WebView #News_Article \"Christmas lunch All crews meet at the depot.", page);

                OpenUserMenuItem(app, "News from MidaTo");
                page = app.Screen();
                Assert.Contains("#News_Title \"News from MidaTo\"", page);
                // Right after opening News from MidaTo, no row has been tapped, and the trailing
                // newline matches a WebView that holds no text yet.
                Assert.Contains("WebView #News_Article\n", page);
                app.Execute("tap News_NewsListView " + Row(app, "News_NewsListView", "Hours by voice"));
                Assert.Contains("WebView #News_Article \"Hours by voice Register hours without typing.", app.Screen());
            }
        }

        [Fact]
        public void AnArticleThatFailedToLoadCanBeOpenedAgainFromTheNewsList()
        {
            using (var app = SignedIn(screen: Tablet))
            {
                OpenUserMenuItem(app, "Company news");
                // The network goes off after the list has loaded, so only the article's fetch
                // fails and the list stays usable.
                app.Execute("network off");
                app.Execute("tap News_NewsListView " + Row(app, "News_NewsListView", "Christmas lunch"));
                WaitFor(app, "#message \"" + AppOnDevice.Text("NoInternet") + "\"");
                app.Execute("tap button1");
                app.Execute("network on");

                // Tapping the same row again fetches the article anew once the network is back.
                app.Execute("tap News_NewsListView " + Row(app, "News_NewsListView", "Christmas lunch"));
                Assert.Contains("WebView #News_Article \"Christmas lunch All crews meet at the depot.", app.Screen());
            }
        }

        [Fact]
        public void TheDefaultWeekIsSavedAndSummedUpBesideIt()
        {
            using (var app = SignedIn(user: "foreman", password: "foreman123", screen: Tablet))
            {
                OpenUserMenuItem(app, "Default working hours");

                // The last open weekday (Friday) is filled and copied to the other weekdays.
                app.Execute("tap fromSection");
                // Each time is set in a picker and confirmed with button1 before the next section
                // is tapped.
                app.Execute("time 07:00");
                app.Execute("tap button1");
                app.Execute("tap toSection");
                app.Execute("time 15:30");
                app.Execute("tap button1");
                // This extra confirmation accepts copying Friday's times, which is why five days
                // end at 15:30 below.
                app.Execute("tap button1");
                app.Execute("tap TabletEditWorkhoursSuggestions_SaveButton");

                var week = Server.Stored("/WorkhourSuggestion").OfType<JsonObject>().Single();
                // The five weekdays, Monday to Friday, each carry the copied end time; any other
                // day in Details is not counted.
                Assert.Equal(5, week["Details"].AsArray().Count(day => day["TimeTo"].ToString() == "15:30:00"));
                Assert.Contains("#TabletProfile_SuggestionItemText \"07:00 - 15:30 (-- : --)\"", app.Screen());
            }
        }

        [Fact]
        public void ThePopupChangesTheCompanyAndTheDashboardShowsIt()
        {
            using (var app = SignedIn(user: "anna", password: "anna123", screen: Tablet))
            {
                OpenUserMenuItem(app, "Change company");
                app.Execute("tap CompaniesListView " + Row(app, "CompaniesListView", "North Company"));
                // Confirming the switch signs anna in again under her North Company account, so
                // the server lists anna.north.
                app.Execute("tap button1");

                WaitFor(app, "#logo_text \"North Company\"");
                Assert.Contains("anna.north", Server.SignedInUsers);
                // The dashboard's news title follows the newly chosen company.
                Assert.Contains("#TitleTextView \"News from North Company\"", app.Screen());
            }
        }
    }
}
