/*
 * Drives the app on a device through its GPS jobs: the gps command sets the phone's position, and
 * each test then checks the screen dump and what the server stored under each path. The road
 * reference, trip, tracking and building-card tests each run in their own signed-in app. FillTrip
 * is shared by two trip tests. It leaves a new trip with project, rate and both ends filled but no
 * purpose, so each caller decides what the save should meet. The tracking test closes a first app,
 * edits its stored preferences, then starts a second app on the same device folder, relying on the
 * session kept from the first.
 */
namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// GPS field work from the left menu's "Trips and GPS": the road reference at the phone's position (menu 2010),
    /// the trips (menu 1001, 1002).
    /// </summary>
    [Collection("Device")]
    public sealed class GpsTests : MenuJobTests
    {
        [Fact]
        public void TheRoadReferenceIsThatOfTheRoadNearestThePhoneAndGoesOutBySms()
        {
            using (var app = SignedIn())
            {
                // The position is set before the page opens, so the page's first reading is this
                // one and the nearest road shows without a refresh.
                app.Execute("gps 59.9140 10.7250");
                OpenMenuItem(app, "Trips and GPS", "Road reference");
                var screen = app.Screen();
                Assert.Contains("#front_text1 \"Drammensveien\"", screen);
                Assert.Contains("#front_text2 \"Oslo, Oslo\"", screen);
                Assert.Contains("#front_text3 \"EV18\"", screen);
                Assert.Contains("#front_text4 \"S63D1 m1376\"", screen);
                // Besides the road, the page prints the position's northing and its UTM zone,
                // checked exactly as printed.
                Assert.Contains("#back_northingTextView \"N = 6649544\"", screen);
                Assert.Contains("#back_utmZoneTextView \"UTM 33\"", screen);

                // Moving the phone alone is not asserted to change the page; only after the
                // refresh tap must the second road and its reference appear.
                app.Execute("gps 59.9220 10.7680");
                app.Execute("tap refreshButton");
                screen = app.Screen();
                Assert.Contains("#front_text1 \"Trondheimsveien\"", screen);
                Assert.Contains("#front_text3 \"RV4\"", screen);

                app.Execute("tap sendSmsWithRoadRef");
                // The intents command reports what the app handed to the system. The SMS goes out
                // as a VIEW intent on an sms: URI whose body must carry the refreshed road, not
                // the first.
                var sms = app.Execute("intents");
                Assert.StartsWith("intent android.intent.action.VIEW sms: sms_body=", sms);
                Assert.Contains("Trondheimsveien", sms);

                // The camera offers the roads within its position's accuracy (30 m at least), not those farther off.
                OpenMenuItem(app, "Projects", "Submit photos");
                // The position is set only once the camera activity runs, so its road list is
                // built from that reading; the wait passes as soon as the nearby road is listed.
                WaitFor(app, s => s.StartsWith("activity PhotoCaptureActivity"));
                app.Execute("gps 59.9140 10.7250");
                WaitFor(app, s => s.Contains("#roadListName \"EV18 S63D1 m1376\""));
                // A road farther off than the accuracy margin must not be offered.
                Assert.DoesNotContain("#roadListName \"KV1234", app.Screen());
            }
        }

        [Fact]
        public void ATripBetweenTwoPositionsIsRegisteredWithItsDistance()
        {
            using (var app = SignedIn())
            {
                // With no purpose typed, the save is refused with TriplogError19 and the trip path
                // stays null, so the refusal comes before anything is posted.
                FillTrip(app);
                app.Execute("tap OnSave");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("TriplogError19") + "\"");
                Assert.Null(Server.Stored("/Triplog"));
                // The refusal's notice is let close before the form is touched again and the
                // missing purpose typed.
                WaitForToasterToClose(app);

                app.Execute("type InpPurpose/midatoedittext_value Material to the bridge");
                app.Execute("tap OnSave");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("TripSaved") + "\"");
                var trip = Assert.Single(Server.Stored("/Triplog")).AsObject();
                Assert.Equal("Material to the bridge", (string)trip["Purpose"]);
                Assert.Equal(12, (int)trip["ProjectId"]);
                Assert.Equal(1, (int)trip["RateId"]);
                // 2.556 is the distance the form showed once FillTrip set both ends, and it
                // reaches the server unchanged.
                Assert.Equal(2.556, (double)trip["Distance"]);
                // The waypoints are stored start first, destination second, although FillTrip set
                // the destination first.
                Assert.Equal(new[] { "Drammensveien", "Trondheimsveien" }, trip["Waypoints"].AsArray().Select(w => (string)w["Name"]));
            }
        }

        [Fact]
        public void MyTripIsOpenedMadeARoundTripAndDeleted()
        {
            using (var app = SignedIn())
            {
                FillTrip(app);
                app.Execute("type InpPurpose/midatoedittext_value Fetch tools");
                app.Execute("tap InpAdditionsSection/include_field_list_select_row");
                // In the additions list, row 1's checkbox selects it and its quantity is typed in
                // that row, then row 2's save button closes the list; the reopened trip later
                // shows that row as Toll with 45.
                app.Execute("tap ListView/1/SelectedCheckBox");
                app.Execute("type ListView/1/QuantityEditText 45");
                app.Execute("tap ListView/2/SaveButton");
                app.Execute("tap OnSave");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("TripSaved") + "\"");
                WaitForToasterToClose(app);

                // The group that the new trip was opened from is still unfolded.
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "My trips"));
                // The list line shows distance and price: 2.556 km at the chosen 4.50 per km gives
                // 11.502, printed as 11.5.
                WaitFor(app, s => s.Contains("#mileageTextView \"2.556 " + AppOnDevice.Text("KmShort") + " / 11.5 " + AppOnDevice.Text("CurrencyShort") + "\""));
                Assert.Contains("#fromToTextView \"Drammensveien - Trondheimsveien\"", app.Screen());
                Assert.Contains("#projectSubProjectTextView \"Road works\"", app.Screen());
                // Tapping the list row reopens the trip in its form with project, purpose, rate
                // and addition filled back in.
                app.Execute("tap generalListView/contentLayout");
                WaitFor(app, s => s.Contains("#field_value_tv \"Road works\"") && s.Contains("#midatoedittext_value \"Fetch tools\""));
                Assert.Contains("#field_value_tv \"Car (4.50 per km)\"", app.Screen());
                Assert.Matches("#NameTextView \"Toll\"\\s+\\S+ #ValueTextView \"45\"", app.Screen());

                // Ticking round trip and saving again updates the one stored trip instead of
                // adding a second: the distance doubles to 5.112 km and the price to 23, as 5.112
                // × 4.50 = 23.004.
                app.Execute("tap InpRoundTripSection/midatocheckbox_value");
                app.Execute("tap OnSave");
                // Updated, the trip is shown in the list again, at twice the distance and price.
                WaitFor(app, s => s.Contains("#mileageTextView \"5.112 " + AppOnDevice.Text("KmShort") + " / 23 " + AppOnDevice.Text("CurrencyShort") + "\""));
                var trip = Assert.Single(Server.Stored("/Triplog")).AsObject();
                Assert.True((bool)trip["RoundTrip"]);
                Assert.Equal(5.112, (double)trip["Distance"]);
                Assert.Equal(45, (double)Assert.Single(trip["Additions"].AsArray())["Amount"]);

                // Deleting needs the confirmation's button1; afterwards the trip path holds an
                // empty list rather than null, since a trip was posted there before.
                app.Execute("tap generalListView/deleteFrameLayout");
                app.Execute("tap button1");
                WaitFor(app, s => !s.Contains("#mileageTextView"));
                Assert.Empty(Server.Stored("/Triplog"));
            }
        }

        [Fact]
        public void TrackedPositionsAreSentAndThoseOfftheNetworkWhenItReturns()
        {
            // A phone whose tracking interval is three minutes, so each position goes out at once (at the default five
            // seconds the app sends them in batches of two minutes).
            SignedIn().Dispose();
            // The preferences are edited only after the first app is disposed. The new entry goes
            // in just before the closing map tag, so the file stays one map, and Start reads it
            // without signing in again.
            var preferences = System.IO.Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml");
            System.IO.File.WriteAllText(preferences, System.IO.File.ReadAllText(preferences).Replace("</map>", "<int name=\"GpsIntervalSeconds\" value=\"180\" /></map>"));
            using (var app = Start())
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", AppOnDevice.Text("StartGPS")));
                app.Execute("gps 59.9140 10.7250");
                app.Execute("gps 59.9150 10.7300");
                // The null-conditional covers the time before any position reaches the server,
                // while the path still reads null.
                WaitFor(app, s => Server.Stored("/Gps")?.Count == 2);
                Assert.Equal(new[] { 59.914, 59.915 }, Server.Stored("/Gps").Select(p => (double)p["Latitude"]));
                app.Execute("tap menu_sector");
                // While tracking runs, the menu offers Stop GPS in the row right after Trips and
                // GPS.
                Assert.Equal(Row(app, "leftDrawer", AppOnDevice.Text("StopGPS")), Row(app, "leftDrawer", "Trips and GPS") + 1);

                // Offline, the third position is held back and the count stays 2; back online it
                // is sent as the third entry, carrying its longitude.
                app.SetOnline(false);
                app.Execute("gps 59.9220 10.7680");
                Assert.Equal(2, Server.Stored("/Gps").Count);
                app.SetOnline(true);
                WaitFor(app, s => Server.Stored("/Gps").Count == 3);
                Assert.Equal(10.768, (double)Server.Stored("/Gps")[2]["Longitude"]);

                // After Stop GPS, a new position is not sent: the count stays 3 and the menu
                // offers Start GPS again.
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", AppOnDevice.Text("StopGPS")));
                app.Execute("gps 59.9230 10.7700");
                app.Execute("tap menu_sector");
                Assert.Contains("\"" + AppOnDevice.Text("StartGPS") + "\"", app.Screen());
                Assert.Equal(3, Server.Stored("/Gps").Count);
            }
        }

        [Fact]
        public void TheSiteIsMonitoredAndTheCardChecksInOnlyInsideItAndThenOut()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Trips and GPS", "Byggekort");
                app.Execute("tap projectSection/stack_row_view");
                WaitFor(app, s => s.Contains("#listView"));
                app.Execute("tap listView " + app.RowOf("listView", "School extension"));
                WaitFor(app, s => s.Contains("#field_value_tv \"School extension\""));

                // The site is monitored once geofence monitoring is turned on.
                app.Execute("tap addGeofenceSection/midatocheckbox_value");
                // Switching monitoring on asks for confirmation, accepted with button1; the
                // checkbox then reads [x] and the server holds one switch with State true.
                app.Execute("tap button1");
                WaitFor(app, s => s.Contains("#midatocheckbox_value [x]"));
                var monitoring = Assert.Single(Server.Stored("/Geofence/SwitchMonitoringState"));
                // ParentId 2 is the same project id the check-in below carries as ProjectId.
                Assert.Equal(2, (int)monitoring["ParentId"]);
                Assert.True((bool)monitoring["State"]);

                // Oslo, far from the site in Bergen: the geofence check refuses.
                app.Execute("gps 59.9100 10.7200");
                // The register tap checks the position against the site, so a refused tap leaves
                // the smart-card path null.
                app.Execute("tap registerButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SmartCardError15") + "\"");
                Assert.Null(Server.Stored("/SmartCard"));
                WaitForToasterToClose(app);

                // Inside the site, the first register tap checks in and stores the phone's
                // latitude in the registration's location.
                app.Execute("gps 60.3915 5.3225");
                app.Execute("tap registerButton");
                WaitFor(app, s => s.Contains("#smartcard_status_textview"));
                var registration = Assert.Single(Server.Stored("/SmartCard")).AsObject();
                Assert.Equal(2, (int)registration["ProjectId"]);
                Assert.Equal(60.3915, (double)registration["Location"]["Latitude"]);
                Assert.Contains("#smartcard_project_name_textview \"School extension\"", app.Screen());
                WaitForToasterToClose(app);

                // A second tap on the same button sends a second registration with IsRegisteringIn
                // false, that is a check-out.
                app.Execute("tap registerButton");
                WaitFor(app, s => Server.Stored("/SmartCard").Count == 2);
                Assert.False((bool)Server.Stored("/SmartCard")[1]["IsRegisteringIn"]);
                WaitForToasterToClose(app);

                // The ID06 card lists the projects of the company's ID06 register only; Harbour road's site is fenced too.
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", "ID06"));
                app.Execute("tap projectSection/stack_row_view");
                // WaitFor's result is the screen text it matched, so the project list is checked
                // from that one dump.
                var projects = WaitFor(app, "#theView_text \"Harbour road\"");
                Assert.Contains("#theView_text \"School extension\"", projects);
                Assert.DoesNotContain("#theView_text \"Road works\"", projects);
                app.Execute("tap listView " + app.RowOf("listView", "Harbour road"));
                WaitFor(app, s => s.Contains("#field_value_tv \"Harbour road\""));
                Assert.True(app.Shows("addGeofenceSection"));
            }
        }

        /// <summary>
        /// Opens a new trip and fills it: the project Road works, the car rate, from the phone's position at
        /// Drammensveien to that at Trondheimsveien (the destination's "my position" button first).
        /// </summary>
        private static void FillTrip(AppOnDevice app)
        {
                // Only the project and rate pickers are opened here; purpose and additions are
                // left to the caller.
                OpenMenuItem(app, "Trips and GPS", "Register trip");
                app.Execute("tap InpProjectSection/stack_row_view");
                WaitFor(app, s => s.Contains("#listView"));
                app.Execute("tap listView " + app.RowOf("listView", "Road works"));
                app.Execute("tap InpRateSection/stack_row_view");
                WaitFor(app, s => s.Contains("#listView"));
                app.Execute("tap listView " + app.RowOf("listView", "Car (4.50 per km)"));

                // The destination's and then the start's "my position" button, each at the phone's position then.
                app.Execute("gps 59.9220 10.7680");
                app.Execute("tap TripBoxSection/currentLocationSection");
                WaitFor(app, s => s.Contains("#valueEditText \"Trondheimsveien\""));
                app.Execute("gps 59.9140 10.7250");
                app.Execute("tap TripBoxSection/currentLocationSection");
                // The form shows the distance 2.556 only once both ends are set, so this wait also
                // proves the distance was worked out.
                WaitFor(app, s => s.Contains("#valueEditText \"Drammensveien\"") && s.Contains("#valueEditText \"2.556\""));

        }
    }
}
