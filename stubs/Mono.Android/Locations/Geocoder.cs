// Stand-in for the Android platform (Xamarin.Android binding): Android.Locations.Geocoder and Address. The device
// has no geocoding service, so lookups find no address.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Locations
{
    /// <summary>
    /// An address with its position.
    /// </summary>
    public partial class Address : Java.Lang.Object
    {
        private double latitude;
        private double longitude;

        /// <summary>Creates an address for a locale.</summary>
        public Address(Java.Util.Locale locale)
        {
        }

        /// <summary>The country code.</summary>
        public string CountryCode { get; set; }

        /// <summary>The country name.</summary>
        public string CountryName { get; set; }

        /// <summary>The city.</summary>
        public string Locality { get; set; }

        /// <summary>The postal code.</summary>
        public string PostalCode { get; set; }

        /// <summary>The street.</summary>
        public string Thoroughfare { get; set; }

        /// <summary>The street number.</summary>
        public string SubThoroughfare { get; set; }

        /// <summary>Whether the latitude is set.</summary>
        public bool HasLatitude { get; private set; }

        /// <summary>Whether the longitude is set.</summary>
        public bool HasLongitude { get; private set; }

        /// <summary>The latitude.</summary>
        public double Latitude
        {
            get => latitude;
            set
            {
                latitude = value;
                HasLatitude = true;
            }
        }

        /// <summary>The longitude.</summary>
        public double Longitude
        {
            get => longitude;
            set
            {
                longitude = value;
                HasLongitude = true;
            }
        }
    }

    /// <summary>
    /// Turns names into addresses and positions (the device finds none).
    /// </summary>
    public sealed partial class Geocoder : Java.Lang.Object
    {
        /// <summary>Creates a geocoder.</summary>
        public Geocoder(Context context)
        {
        }

        /// <summary>Creates a geocoder for a locale.</summary>
        public Geocoder(Context context, Java.Util.Locale locale)
        {
        }

        /// <summary>The addresses of a name (none).</summary>
        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
        {
            return Task.FromResult<IList<Address>>(new List<Address>());
        }

        /// <summary>The addresses near a position (none).</summary>
        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            return Task.FromResult<IList<Address>>(new List<Address>());
        }
    }
}
