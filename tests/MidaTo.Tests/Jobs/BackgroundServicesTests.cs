namespace MidaTo.Tests.Jobs
{
    using Xunit;

    /// <summary>
    /// The location services and receivers: geofence monitoring keeps PullLocationService in the foreground until
    /// its stop action, a restart of the phone starts it again through BootReceiver, switching location
    /// off brings LocationServiceStateReceiver's request to turn it on, whose refusal stops monitoring, and
    /// Start GPS's tracking keeps TrackLocationService in the foreground until its stop action reaches TrackingActionReceiver.
    /// </summary>
    [Collection("Device")]
    public sealed class BackgroundServicesTests : MenuJobTests
    {
        [Fact]
        public void GeofenceMonitoringRunsItsServiceUntilItsStopActionAndAgainAfterARestart()
        {
            using (var app = SignedIn())
            {
                var service = "\"" + AppOnDevice.Text("GeofenceTrackingTitle") + "\" \"" + AppOnDevice.Text("GeofenceTrackingMessage") + "\" [" + AppOnDevice.Text("GeoServiceActionTitle") + "]";
                TurnOnGeofenceReminders(app);
                Assert.Equal("notification 0  " + service + "\n", app.Execute("notifications"));

                app.Execute("boot");
                Assert.Equal("notification 0  " + service + "\n", app.Execute("notifications"));
                app.Execute("tap notification 0 " + AppOnDevice.Text("GeoServiceActionTitle"));
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }

            using (var app = Start())
            {
                OpenUserMenuItem(app, "Settings");
                Assert.Contains("#geofencingEnableSwitchButton [ ]", app.Screen());
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }

        [Fact]
        public void SwitchingLocationOffWhileMonitoringAsksToTurnItOnAndARefusalStopsMonitoring()
        {
            using (var app = SignedIn())
            {
                TurnOnGeofenceReminders(app);
                app.Execute("location off");
                WaitFor(app, s => s.Contains("activity LocationSettingsResolutionActivity"));
                app.Execute("tap button2");
                WaitFor(app, s => s.Contains("activity MainPage"));
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }

        [Fact]
        public void TrackingRunsItsServiceUntilItsStopAction()
        {
            using (var app = SignedIn())
            {
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", AppOnDevice.Text("StartGPS")));
                Assert.Equal("notification 0  \"" + AppOnDevice.Text("TrackLocationChannelName") + "\" \"" + AppOnDevice.Text("WorkrouteTrackingMessage") + "\" [" + AppOnDevice.Text("GeoServiceActionTitle") + "]\n", app.Execute("notifications"));

                app.Execute("tap notification 0 " + AppOnDevice.Text("GeoServiceActionTitle"));
                Assert.Equal(string.Empty, app.Execute("notifications"));
                app.Execute("tap menu_sector");
                Assert.Contains("\"" + AppOnDevice.Text("StartGPS") + "\"", app.Screen());
            }
        }

        /// <summary>
        /// Turns the geofence reminders on in the settings, at a position in Oslo.
        /// </summary>
        private static void TurnOnGeofenceReminders(AppOnDevice app)
        {
            app.Execute("gps 59.91 10.75");
            OpenUserMenuItem(app, "Settings");
            app.Execute("tap geofencingEnableSwitchButton");
            app.Execute("tap saveButton");
            WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("SettingsSaved") + "\"");
        }
    }
}
