/*
 * Android-level contract for the platform location service, working with Android Location objects
 * rather than LocationPoint. It reports whether location services are enabled and whether tracking
 * has started, and it starts and stops updates. It registers or unregisters geofences, singly or
 * as a list, and asks for permission through an Activity and request code. Events report
 * authorization changes and new locations.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Gms.Common.Apis;
using global::Android.Locations;
using MidaTo.Geopositioning;
using MidaTo.Shared;
using MidaTo.Shared.Models;

namespace MidaTo.Geopositioning.Services
{
    public interface ILocationService
    {
        bool IsLocationServiceEnabled { get; }
        bool IsLocationTrackingStarted { get; }

        event OnAuthorizationPermissionChanged OnAuthorizationChanged;

        Task StartUpdatingLocation();
        Task StopUpdatingLocation();

        void StartGeofenceMonitoring(Type fServiceType = null, Type tServiceType = null);
        void StopGeofenceMonitoring(Type fServiceType = null, Type tServiceType = null);
        void RegisterFenceForMonitoring(Geofence fence, Type fServiceType = null, Type tServiceType = null);
        void UnregisterFenceForMonitoring(Geofence fence);
        void RegisterFenceForMonitoring(IList<Geofence> fences, Type fServiceType = null, Type tServiceType = null);

        Task<bool> RequestLocationUpdates(Activity currentActivity = null, int requestCode = 0);

        Location CurrentLocation { get; set; }

        event EventHandler<Location> LocationUpdated;

        Location GetLastLocation();
        /// <summary>
        /// waitTimeout and cts have the same shape and defaults as GetPointAsync in
        /// ILocationManagerBase.
        /// </summary>
        Task<Location> GetLocationAsync(int waitTimeout = 0, CancellationTokenSource cts = null);
        Task ChangeUpdateIterval(int millis);

        float DistanceBetweenPoint(Location firstPoint, Location secondPoint);
    }
}
