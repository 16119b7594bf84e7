/*
 * Plain data types for Google Maps web service results. The classes marked with JsonProperty are
 * filled by Newtonsoft.Json from Directions and Geocoding responses, matching the JSON field
 * names. Route and GoogleApiAddressInfo are app-side results built from them: Route holds a
 * decoded directions path, and GoogleApiAddressInfo holds one geocoded address with its
 * coordinates.
 */
using System.Collections.Generic;
using global::Android.Gms.Maps.Model;
using Java.Util;
using Newtonsoft.Json;

namespace MidaTo.Android.Managers.Google
{
    public class Route
    {
        public LatLngBounds Bounds { get; set; }
        /// <summary>
        /// A Java ArrayList whose items are LatLng values in path order.
        /// </summary>
        public ArrayList Points { get; set; }
        /// <summary>
        /// The first leg's distance value from the response; it stays 0 when no leg distance is
        /// present.
        /// </summary>
        public int Distance { get; set; }
    }

    #region Serialization

    /// <summary>
    /// Deriving from Java.Lang.Object lets instances be passed into Java-side APIs; all three
    /// values are fixed at construction.
    /// </summary>
    public class GoogleApiAddressInfo : Java.Lang.Object
    {
        public string Address { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        public GoogleApiAddressInfo(string address, double latitude, double longitude)
        {
            Address = address;
            Latitude = latitude;
            Longitude = longitude;
        }
        public override string ToString()
        {
            // A null address yields an empty string rather than null, for callers that display the
            // text.
            if (Address == null)
            {
                return string.Empty;
            }

            return Address;
        }
    }

    #region Directions

    public class DirectionsResult
    {
        [JsonProperty("routes")]
        public List<RouteResult> Routes { get; set; }
    }

    public class RouteResult
    {
        [JsonProperty("overview_polyline")]
        public OverviewPolyLine OverviewPolyLine { get; set; }

        [JsonProperty("bounds")]
        public GoogleApiBounds Bounds { get; set; }

        [JsonProperty("legs")]
        public List<GoogleApiLegs> Legs { get; set; }
       
    }

    public class OverviewPolyLine
    {
        [JsonProperty("points")]
        public string Points { get; set; }
    }

    public class GoogleApiBounds
    {
        [JsonProperty("northeast")]
        public GoogleApiLocation Northeast { get; set; }

        [JsonProperty("southwest")]
        public GoogleApiLocation Southwest { get; set; }
    }

    public class GoogleApiLegs
    {
        [JsonProperty("distance")]
        public GoogleApiDistance Distance { get; set; }
    }

    public class GoogleApiDistance
    {
        [JsonProperty("value")]
        public int Value { get; set; }
    }

    public class GoogleApiLocation
    {
        /// <summary>
        /// Nullable so a missing lat or lng stays null after deserialization; callers test HasValue
        /// before using it.
        /// </summary>
        [JsonProperty("lat")]
        public double? Latitude { get; set; }

        [JsonProperty("lng")]
        public double? Longitude { get; set; }
    }

    #endregion

    #region Addresses

    public class GoogleApiGeometry
    {
        [JsonProperty("location")]
        public GoogleApiLocation Location { get; set; }
    }

    public class GoogleApiAddress
    {
        [JsonProperty("formatted_address")]
        public string Text { get; set; }

        [JsonProperty("geometry")]
        public GoogleApiGeometry Geometry { get; set; }
    }

    public class GoogleApiAddressResult
    {
        [JsonProperty("results")]
        public List<GoogleApiAddress> Addresses { get; set; }
    }

    #endregion

    #endregion
}
