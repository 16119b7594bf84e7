/*
 * Checks that geofences parsed from the server's JSON survive a round trip through GeoDataManager
 * over a new SQLite file: three fences under two parents are added, parent 1's pair is read back
 * and one is found again by its own id, then deleting parent 1 leaves only the other parent's
 * fence.
 */
namespace MidaTo.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using MidaTo.Geopositioning.Managers;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.DTO;
    using Newtonsoft.Json;
    using SQLite;
    using Xunit;

    /// <summary>
    /// The geofences of the geopositioning library: read from the server's JSON and kept in
    /// SQLite, found by project and by their own id, and removed by project.
    /// </summary>
    [Collection("Device")]
    public class GeofenceStoreTests
    {
        [Fact]
        public void ServerGeofencesAreStoredAndFoundByProjectAndId()
        {
            string json = "[{\"LocationId\":11,\"Latitude\":59.91,\"Longitude\":10.75,\"GeofenceRadius\":null,\"ParentId\":1,\"ParentName\":\"Bridge\",\"Context\":1},"
                + "{\"LocationId\":12,\"Latitude\":59.92,\"Longitude\":10.76,\"GeofenceRadius\":300,\"ParentId\":1,\"ParentName\":\"Bridge\",\"Context\":1},"
                + "{\"LocationId\":13,\"Latitude\":60.39,\"Longitude\":5.32,\"GeofenceRadius\":200,\"ParentId\":2,\"ParentName\":\"Tunnel\",\"Context\":1}]";
            var fences = JsonConvert.DeserializeObject<Geofence[]>(json);
            // A new file name for each run, so no rows from an earlier run are read back.
            var connection = new SQLiteConnection(Path.Combine(TestDevice.Folder, "geo-" + Guid.NewGuid().ToString("N") + ".db3"));
            var manager = new GeoDataManager(connection);

            manager.AddGeofenceAll(fences);

            // Ordering by latitude puts 59.91 first and 59.92 second, so bridge[1] is the fence
            // with radius 300.
            var bridge = manager.GetGeofencesByParent(1).OrderBy(f => f.Lat).ToList();
            Assert.Equal(new[] { 150d, 300d }, bridge.Select(f => f.Radius)); // no radius from the server gives 150 m
            Assert.All(bridge, f => Assert.Equal(TypeGeofence.Project, f.Type));
            Geofence found = manager.GetGeofenceByGeofenceId(bridge[1].GeofenceId);
            // The stored name is expected to be the JSON's ParentName.
            Assert.Equal(("Bridge", 59.92, 10.76), (found.Name, found.Lat, found.Lon));

            manager.DeleteGeofenceByParentId(1);

            // Only the Tunnel fence with LocationId 13 and parent 2 should remain.
            Assert.Equal(new[] { "Tunnel" }, manager.GetAllGeofences().Select(f => f.Name));
        }
    }
}
