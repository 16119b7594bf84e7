namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// The phone dashboard (MobileDashboardPage): the top-bar widget of a user whose MainWidgetId is the work hours
    /// (GET /Widget/Workhours) counts what the user registered; its taps open the registration of an empty day and the
    /// salary summary (GET /WorkhourSummary); the forms (inspector) and tools (manager) top bars show theirs. The
    /// shortcuts (GET /Buttons): a tap opens the menu item, a delete
    /// (PUT /Buttons/{id}?type=) takes it off for the next load; a form shortcut opens its form (GET /Forms/{id}), a work
    /// route's its route, and offline a delete is refused. On a tablet the widgets of /WidgetList show what is kept, and a
    /// widget replaced by another or dragged onto another's cell (PUT /WidgetList) stays so for the next load.
    /// </summary>
    [Collection("Device")]
    public sealed class DashboardTests : MenuJobTests
    {
        [Fact]
        public async Task TheWeeksHoursShowTheRegistrationAndOpenTheSalarySummary()
        {
            // The demo user's hours are not the worker's: neither the week nor the summary counts them.
            await RegisterElsewhereAsync(System.DateTime.Today, "07:00:00", "12:00:00");
            using (var app = SignedIn(user: "worker", password: "worker123"))
            {
                var h = AppOnDevice.Text("H_Short");
                Assert.Contains("#topSectionValueTextView \"0" + h + "\"", app.Screen());

                // The Register hours shortcut, 08:00 - 16:00 today on a project.
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Register hours"));
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 2");
                app.Execute("tap toSection");
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader");
                WaitForToasterToClose(app);
                app.Execute("tap home_layout");

                var dashboard = app.Screen();
                Assert.Contains("#topSectionValueTextView \"8" + h + "\"", dashboard);
                Assert.Contains("#valueTextView \"8" + h + "\"", dashboard);

                // A day of the strip without hours opens a new registration on that day; the next day of the strip, on the next.
                app.Execute("tap itemsViewPagerBounce 0");
                var first = Regex.Match(app.Screen(), "#dateTextView \"([^\"]+)\"").Groups[1].Value;
                Assert.Contains("#hoursSumTextView", app.Screen());
                app.Execute("tap home_layout");
                app.Execute("tap itemsViewPagerBounce 1");
                var next = DateTime.ParseExact(first, "dd.MM.yyyy", CultureInfo.InvariantCulture).AddDays(1);
                Assert.Contains("#dateTextView \"" + next.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "\"", app.Screen());
                app.Execute("tap home_layout");

                app.Execute("tap statSectionFrame");
                var summary = app.Screen();
                Assert.Contains("#name \"Normal hours\"", summary);
                Assert.Contains("#valueTextView \"8\"", summary);
            }
        }

        [Fact]
        public void TheFormsAndToolsTopBarsShowForTheUsersWhoseMainWidgetTheyAre()
        {
            using (var app = SignedIn(user: "inspector", password: "inspector123"))
            {
                Assert.Contains("#leftSectionTitleTextView \"" + AppOnDevice.Text("ImagesLast7Days") + "\"", app.Screen());

                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");
                app.Execute("type usernameEditText manager");
                app.Execute("type passwordEditText manager123");
                app.Execute("tap loginButton");
                WaitFor(app, "#leftSectionTitleTextView \"" + AppOnDevice.Text("MovementsToday") + "\"");
            }
        }

        [Fact]
        public void AShortcutOpensItsMenuItemAndADeletedOneStaysGone()
        {
            using (var app = SignedIn(user: "worker", password: "worker123"))
            {
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Hours overview"));
                Assert.Contains("#overviewListView", app.Screen());
                app.Execute("tap home_layout");

                // The delete area of the last shortcut, Find tools.
                app.Execute("tap shortcutDashboard/deleteFrameLayout");
                var dashboard = app.Screen();
                Assert.Contains("#titleTextView \"New form\"", dashboard);
                Assert.DoesNotContain("#titleTextView \"Find tools\"", dashboard);
            }

            using (var again = Start())
            {
                var dashboard = again.Screen();
                Assert.Contains("#titleTextView \"Register hours\"", dashboard);
                Assert.DoesNotContain("#titleTextView \"Find tools\"", dashboard);
            }
        }

        [Fact]
        public void OnATabletTheWidgetsShowTheRegisteredHours()
        {
            using (var app = SignedIn(user: "worker", password: "worker123", screen: Tablet))
            {
                var dashboard = app.Screen();
                Assert.Contains("#firstValueTextView \"0\"", dashboard);
                Assert.Contains("#TitleTextView \"" + AppOnDevice.Text("MyShortcuts") + "\"", dashboard);
                Assert.Contains("#news_listitem_title_textview \"Christmas lunch\"", dashboard);

                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Register hours"));
                app.Execute("tap projectSection/stack_row_view");
                app.Execute("tap listView 2");
                app.Execute("tap toSection");
                app.Execute("type ToTextView 16:00");
                app.Execute("tap SaveButton");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader");
                WaitForToasterToClose(app);
                app.Execute("tap home_layout");

                dashboard = app.Screen();
                Assert.Contains("#firstValueTextView \"8\"", dashboard);
                Assert.Contains("#secondValueTextView \"8\"", dashboard);
                Assert.Contains("#pieChartLegendText \"Road works\"", dashboard);
                Assert.Matches("#firstTitleTextView \"" + AppOnDevice.Text("UnattestedHours") + "\"\\s+\\S+ #firstValueTextView \"8\"", dashboard);
            }
        }

        [Fact]
        public void ATabletWidgetReplacedByAnotherStaysForTheNextLoad()
        {
            using (var app = SignedIn(user: "worker", password: "worker123", screen: Tablet))
            {

                // A long press on the attestation widget shows its edit icons; its delete offers the widgets not shown.
                app.Execute("longpress dashboard/5");
                app.Execute("tap deleteImageView");
                app.Execute("tap widgetsListView " + Row(app, "widgetsListView", AppOnDevice.Text("Tools")));
                var dashboard = app.Screen();
                Assert.Matches("#firstTitleTextView \"" + AppOnDevice.Text("Tools") + "\"\\s+\\S+ #firstValueTextView \"4\"", dashboard);
                Assert.DoesNotContain(AppOnDevice.Text("UnattestedHours"), dashboard);
            }

            using (var again = Start(Tablet))
            {
                var dashboard = again.Screen();
                Assert.Contains("#secondTitleTextView \"" + AppOnDevice.Text("MovedByMe") + "\"", dashboard);
                Assert.DoesNotContain(AppOnDevice.Text("UnattestedHours"), dashboard);
            }
        }

        [Fact]
        public void ATabletWidgetDraggedOntoAnotherCellSwapsPlacesForTheNextLoad()
        {
            using (var app = SignedIn(user: "worker", password: "worker123", screen: Tablet))
            {

                // The registered hours (first cell of 1280 px) dropped back on its own cell sends nothing.
                app.Execute("longpress dashboard/0");
                app.Execute("drag moveImageView 10 10 300 10");
                Assert.Null(Server.Stored("/WidgetList"));

                // Its move icon dragged onto the next cell, the hours per project's, swaps the two.
                app.Execute("longpress dashboard/5");
                app.Execute("drag moveImageView 10 10 1500 10");
                Assert.Equal(new[] { 111, 101, 115 }, Server.Stored("/WidgetList").Take(3).Select(w => (int)w["Id"]));
            }

            using (var again = Start(Tablet))
            {
                Assert.Matches("#dashboard\\s+\\S+\\s+\\S+\\s+\\S+ #titleTextView \"" + AppOnDevice.Text("WorkhourSummaryPerProject") + "\"", again.Screen());
            }
        }

        [Fact]
        public void FormAndWorkRouteShortcutsOpenTheirTargetsAndADeleteOfflineIsRefused()
        {
            using (var app = SignedIn(user: "worker", password: "worker123"))
            {
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Site inspection"));
                Assert.Contains("#value \"Railing at the north ramp\"", app.Screen());
                app.Execute("tap home_layout");

                app.Execute("gps 59.9140 10.7250");
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Bridge inspection round"));
                WaitFor(app, "#header_section \"Bridge inspection round\"");
                app.Execute("tap button1");
                app.Execute("tap home_layout");

                // Without a connection the delete shows the app's message and sends nothing.
                app.Execute("network off");
                app.Execute("tap shortcutDashboard/deleteFrameLayout");
                WaitFor(app, "#message \"" + AppOnDevice.Text("NoInternet") + "\"");
                app.Execute("tap button1");
                Assert.Contains("#titleTextView \"Find tools\"", app.Screen());
                Assert.Null(Server.Stored("/Buttons"));
            }
        }

        [Fact]
        public void AWorkRouteShortcutWithoutAPositionEndsItsLoading()
        {
            using (var app = SignedIn(user: "worker", password: "worker123"))
            {
                // Location left off: the loading ends when the dialog is declined.
                app.Execute("location off");
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Bridge inspection round"));
                app.Execute("tap button2");
                WaitFor(app, s => !s.Contains("#txtMessage"));

                // Location on, but the phone has no position: the loading ends and the user is told.
                app.Execute("location on");
                app.Execute("tap shortcutDashboard " + Row(app, "shortcutDashboard", "Bridge inspection round"));
                WaitFor(app, "#message \"" + AppOnDevice.Text("UnknownLocation") + "\"");
                WaitFor(app, s => !s.Contains("#txtMessage"));
            }
        }
    }
}
