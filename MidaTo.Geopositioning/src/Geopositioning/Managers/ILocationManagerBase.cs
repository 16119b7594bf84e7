/*
 * Contract for a location manager. It exposes tracking state, update interval and the last
 * received point, and raises events when points arrive or tracking starts or stops. It also starts
 * and stops tracking and geofence monitoring, requests single points and measures distances.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared;
using MidaTo.Shared.Models;

namespace MidaTo.Geopositioning.Managers
{
    public interface ILocationManagerBase
    {
        event OnLocationPointReceived LocationPointReceived;
        event OnTrackingStateChanged TrackingStateChanged;

        bool IsEnabled { get; }

        TimeSpan UpdateInterval { get; }
        bool IsTracking { get; }

        LocationPoint LastReceivedLocation { get; }

        Task UpdateIntervalAsync(TimeSpan interval);
        Task<bool> StartTracking();
        Task<bool> StopTracking();
        Task<LocationPoint> GetPointAsync(int waitTimeout = 0, CancellationTokenSource cts = null);
        /// <summary>
        /// Returns a whole number, whereas ILocationService.DistanceBetweenPoint returns a float
        /// for Android Location objects.
        /// </summary>
        int DistanceBetweenPoint(LocationPoint firstPoint, LocationPoint secondPoint);
        void StartGeofenceMonitoring();
        void StopGeofenceMonitoring(bool saveState = true);
    } 
}
