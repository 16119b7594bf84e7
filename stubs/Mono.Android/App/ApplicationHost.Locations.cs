// Stand-in for the Android platform: the device's location service.
using System;
using Android.Content;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        static partial void RegisterLocationServices()
        {
            SystemServices[Context.LocationService] = c => Shared(Context.LocationService, () => new Android.Locations.LocationManager());
        }
    }
}
