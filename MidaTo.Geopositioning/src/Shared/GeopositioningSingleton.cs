/*
 * Declares the delegate types shared across the library: single location updates, authorization
 * changes, and batches of received points. The batch delegate returns a Task so it can be awaited.
 * The others cover tracking state changes, selfzone changes, and geofence enter or exit, which is
 * reported through isIn.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Gms.Common.Apis;
using global::Android.Gms.Location;
using global::Android.Locations;
using Newtonsoft.Json;
using MidaTo.Geopositioning;
using MidaTo.Geopositioning.Managers;
using MidaTo.Geopositioning.Models;
using MidaTo.Geopositioning.Services;
using MidaTo.Shared.Models;
using Geofence = MidaTo.Shared.Models.Geofence;

namespace MidaTo.Shared
{
    public delegate void LocationUpdated(LocationPoint location);
    public delegate void OnAuthorizationPermissionChanged(bool isAuthorized);
    public delegate Task OnLocationPointReceived(List<LocationPoint> points);
    public delegate void OnTrackingStateChanged(bool isTracking);
    public delegate void OnSelfzoneStateChanged();
    public delegate void OnGeofenceStateChanged(Geofence fence, bool isIn);
}
