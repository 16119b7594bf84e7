/*
 * Base for platform location services: subclasses override the tracking and lookup methods and
 * report points through OnLocationPointReceived, which forwards them to LocationPointReceived
 * subscribers. The defaults report disabled, start and stop nothing and return no point.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Services
{
    public abstract class LocationServiceBase
    {
        public event OnLocationPointReceived LocationPointReceived;

        public event OnTrackingStateChanged TrackingStateChanged;
        protected bool isTracking;

        /// <summary>
        /// Set by subclasses and exposed read-only as LastReceivedLocation.
        /// </summary>
        protected MidaTo.Shared.Models.LocationPoint lastReceivedLocation;

        public virtual bool IsEnabled => false;

        public TimeSpan UpdateInterval => updateInterval;

        /// <summary>
        /// Starts at one minute; UpdateIntervalAsync only stores a new value here, so any effect on
        /// a running tracker is up to an override.
        /// </summary>
        protected TimeSpan updateInterval = TimeSpan.FromMinutes(1);

        public bool IsTracking => this.isTracking;

        public LocationPoint LastReceivedLocation => this.lastReceivedLocation;

        public virtual async Task<bool> StartTracking()
        {
            // Do nothing
            return false;
        }

        public virtual async Task<bool> StopTracking()
        {
            // Do nothing
            return false;
        }

        public virtual async Task<LocationPoint> GetPointAsync(bool showAlertDialogWhenLocationNotFound = true)
        {
            //Do nothing
            return null;
        }

        public virtual async Task UpdateIntervalAsync(TimeSpan interval)
        {
            updateInterval = interval;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnLocationPointReceived(List<LocationPoint> points)
        {
            LocationPointReceived?.Invoke(points);
        }
    }
}
