namespace MidaTo.Tests.Geopositioning
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Android.OS;
    using MidaTo.Android;
    using MidaTo.Backend;
    using MidaTo.Geopositioning.Managers;
    using MidaTo.Shared;
    using MidaTo.Shared.Internals;
    using MidaTo.Shared.LocalCache;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.DTO;
    using MidaTo.Shared.ViewModels;
    using Xunit;

    /// <summary>
    /// The geofences of the smart card job as the app handles them: a user signed in against the
    /// backend replacement switches monitoring of a site on, the app stores the site's geofences
    /// through 001 in its own SQLite database, and the check-in notice finds them there again.
    /// Then the rules the geofencing rests on: what is stored follows the switches, and a position
    /// is inside a fence when its distance is below the radius.
    /// </summary>
    [Collection("Device")]
    public sealed class GeofenceMonitoringTests : IAsyncLifetime
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "midato-geo-" + Guid.NewGuid().ToString("N"));
        private BackendServer server;

        public async Task InitializeAsync()
        {
            TestDevice.Prepare();
            server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(folder, "backend"));
            await server.StartAsync(0);
            Settings.Instance.MainUrl = server.Url;
            Settings.Instance.SuppressUrlLookup = true;
            var login = await new OnlineDataManager().LoginAsync("demo", "demo123");
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
            // As MainApplication does it: 001 keeps its geofences in the app's database.
            ViewModelBase.GeoDManager = new GeoDataManager(ViewModelBase.DBService.Connection);
        }

        public async Task DisposeAsync()
        {
            // The sign-in set the user's language (en); the other tests expect the test device's.
            Settings.Instance.SetApplicationCulture("en-GB");
            await server.StopAsync();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public async Task ASiteSwitchedOnIsStoredAndFoundByTheCheckInLookUp()
        {
            var bridge = new MonitoringInput { ParentId = 1, Type = TypeGeofence.Project, State = true };
            Assert.Equal(HttpStatusCode.OK, (await ViewModelBase.GeoDManager.SwitchMonitoringState(bridge)).StatusCode);

            var stored = await CollectionCache.Instance.GetGeofencesAsync();

            Assert.Equal(HttpStatusCode.OK, stored.StatusCode);
            var fence = GeoDataManager.Instance.GetGeofenceByGeofenceId(stored.Geofences.First(f => f.Radius == 200).GeofenceId);
            Assert.Equal(("Bjørvika bridge", 1, TypeGeofence.Project, 59.9127, 10.7461), (fence.Name, fence.ParentId, fence.Type, fence.Lat, fence.Lon));
            Assert.Equal(new[] { 150d, 200d }, GeoDataManager.Instance.GetGeofencesByParent(1).Select(f => f.Radius).OrderBy(r => r));
            var checkIn = await GeoDataManager.Instance.CheckState(new MonitoringInput { ParentId = 1, Type = TypeGeofence.Project });
            Assert.Equal((HttpStatusCode.OK, false), (checkIn.StatusCode, checkIn.MonitoredObject.State));
        }

        [Fact]
        public async Task TheStoredGeofencesFollowTheLastSwitchOfEachSite()
        {
            await ViewModelBase.GeoDManager.SwitchMonitoringState(new MonitoringInput { ParentId = 1, Type = TypeGeofence.Project, State = true });
            await ViewModelBase.GeoDManager.SwitchMonitoringState(new MonitoringInput { ParentId = 21, Type = TypeGeofence.SubProject, State = true });
            await CollectionCache.Instance.GetGeofencesAsync();
            Assert.Equal(new[] { 1, 1, 21 }, GeoDataManager.Instance.GetAllGeofences().Select(f => f.ParentId).OrderBy(p => p));

            await ViewModelBase.GeoDManager.SwitchMonitoringState(new MonitoringInput { ParentId = 1, Type = TypeGeofence.Project, State = false });
            await CollectionCache.Instance.GetGeofencesAsync();
            Assert.Equal(new[] { (21, TypeGeofence.SubProject) }, GeoDataManager.Instance.GetAllGeofences().Select(f => (f.ParentId, f.Type)));

            await ViewModelBase.GeoDManager.SwitchMonitoringState(new MonitoringInput { ParentId = 21, Type = TypeGeofence.SubProject, State = false });
            await CollectionCache.Instance.GetGeofencesAsync();
            Assert.Empty(GeoDataManager.Instance.GetAllGeofences());
        }

        [Fact]
        public void APositionIsInsideAFenceWhenItsDistanceIsBelowTheRadius()
        {
            EnsureUiThread();
            var centre = new LocationPoint { Lat = 59.9127, Lon = 10.7461 };
            var hundredMetresNorth = new LocationPoint { Lat = 59.9127 + 100 / 111195.0, Lon = 10.7461 };

            int distance = LocationManager.Instance.DistanceBetweenPoint(centre, hundredMetresNorth);

            Assert.InRange(distance, 99, 101);
            Assert.True(distance < 150); // inside a fence of the default radius
            Assert.False(distance < 50);
            Assert.Equal(-1, LocationManager.Instance.DistanceBetweenPoint(centre, null));
        }

        /// <summary>
        /// The location service connects to Play services through the UI thread's looper, which
        /// the phone always has: a thread that runs the main looper, made once.
        /// </summary>
        internal static void EnsureUiThread()
        {
            if (Looper.MainLooper != null)
            {
                return;
            }

            using (var ready = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" }.Start();
                ready.Wait();
            }
        }
    }
}
