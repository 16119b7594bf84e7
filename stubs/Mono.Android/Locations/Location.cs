// Stand-in for the Android platform (Xamarin.Android binding): Android.Locations.Location, a position with
// android.location.Location's distance and bearing computed on the WGS84 ellipsoid (Vincenty's inverse formula).
using System;

namespace Android.Locations
{
    /// <summary>
    /// A geographic position.
    /// </summary>
    public partial class Location : Java.Lang.Object
    {
        private float accuracy;
        private double altitude;
        private float bearing;
        private float speed;

        /// <summary>Creates a position from <paramref name="provider"/>.</summary>
        public Location(string provider)
        {
            Provider = provider;
        }

        /// <summary>Creates a copy of <paramref name="l"/>.</summary>
        public Location(Location l)
        {
            Set(l);
        }

        /// <summary>The provider that made the position.</summary>
        public string Provider { get; set; }

        /// <summary>The latitude in degrees.</summary>
        public double Latitude { get; set; }

        /// <summary>The longitude in degrees.</summary>
        public double Longitude { get; set; }

        /// <summary>When the position was taken (ms since 1970, UTC).</summary>
        public long Time { get; set; }

        /// <summary>When the position was taken (ns since boot).</summary>
        public long ElapsedRealtimeNanos { get; set; }

        /// <summary>The horizontal accuracy in metres (0 when unknown).</summary>
        public float Accuracy
        {
            get => accuracy;
            set
            {
                accuracy = value;
                HasAccuracy = true;
            }
        }

        /// <summary>The altitude in metres (0 when unknown).</summary>
        public double Altitude
        {
            get => altitude;
            set
            {
                altitude = value;
                HasAltitude = true;
            }
        }

        /// <summary>The bearing in degrees (0 when unknown).</summary>
        public float Bearing
        {
            get => bearing;
            set
            {
                // Bearing is stored exactly as given, with no wrapping, whereas Android's
                // setBearing converts the value into the range [0, 360); a bearing of 370 reads
                // back as 370 in this stub but as 10 on Android, and -90 stays -90 here but
                // becomes 270 there.
                bearing = value;
                HasBearing = true;
            }
        }

        /// <summary>The speed in metres per second (0 when unknown).</summary>
        public float Speed
        {
            get => speed;
            set
            {
                speed = value;
                HasSpeed = true;
            }
        }

        /// <summary>Whether the accuracy is known.</summary>
        public bool HasAccuracy { get; private set; }

        /// <summary>Whether the altitude is known.</summary>
        public bool HasAltitude { get; private set; }

        /// <summary>Whether the bearing is known.</summary>
        public bool HasBearing { get; private set; }

        /// <summary>Whether the speed is known.</summary>
        public bool HasSpeed { get; private set; }

        /// <summary>Copies another position.</summary>
        public void Set(Location l)
        {
            Provider = l.Provider;
            Latitude = l.Latitude;
            Longitude = l.Longitude;
            Time = l.Time;
            ElapsedRealtimeNanos = l.ElapsedRealtimeNanos;
            accuracy = l.accuracy;
            HasAccuracy = l.HasAccuracy;
            altitude = l.altitude;
            HasAltitude = l.HasAltitude;
            bearing = l.bearing;
            HasBearing = l.HasBearing;
            speed = l.speed;
            HasSpeed = l.HasSpeed;
        }

        /// <summary>The distance in metres to <paramref name="dest"/>.</summary>
        public float DistanceTo(Location dest)
        {
            var results = new float[2];
            ComputeDistanceAndBearing(Latitude, Longitude, dest.Latitude, dest.Longitude, results);
            return results[0];
        }

        /// <summary>Vincenty's inverse formula on the WGS84 ellipsoid, as android.location.Location computes it.</summary>
        private static void ComputeDistanceAndBearing(double lat1, double lon1, double lat2, double lon2, float[] results)
        {
            const int MaxIterations = 20;
            lat1 *= Math.PI / 180.0;
            lat2 *= Math.PI / 180.0;
            lon1 *= Math.PI / 180.0;
            lon2 *= Math.PI / 180.0;

            const double a = 6378137.0;
            const double b = 6356752.3142;
            const double f = (a - b) / a;
            double aSqMinusBSqOverBSq = (a * a - b * b) / (b * b);

            double l = lon2 - lon1;
            double aa = 0.0;
            double u1 = Math.Atan((1.0 - f) * Math.Tan(lat1));
            double u2 = Math.Atan((1.0 - f) * Math.Tan(lat2));

            double cosU1 = Math.Cos(u1);
            double cosU2 = Math.Cos(u2);
            double sinU1 = Math.Sin(u1);
            double sinU2 = Math.Sin(u2);
            double cosU1cosU2 = cosU1 * cosU2;
            double sinU1sinU2 = sinU1 * sinU2;

            double sigma = 0.0;
            double deltaSigma = 0.0;
            double cosSqAlpha;
            double cos2SM;
            double cosSigma;
            double sinSigma;
            double cosLambda = 0.0;
            double sinLambda = 0.0;

            double lambda = l;
            for (int iter = 0; iter < MaxIterations; iter++)
            {
                double lambdaOrig = lambda;
                cosLambda = Math.Cos(lambda);
                sinLambda = Math.Sin(lambda);
                double t1 = cosU2 * sinLambda;
                double t2 = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
                double sinSqSigma = t1 * t1 + t2 * t2;
                sinSigma = Math.Sqrt(sinSqSigma);
                cosSigma = sinU1sinU2 + cosU1cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = (sinSigma == 0) ? 0.0 : cosU1cosU2 * sinLambda / sinSigma;
                cosSqAlpha = 1.0 - sinAlpha * sinAlpha;
                cos2SM = (cosSqAlpha == 0) ? 0.0 : cosSigma - 2.0 * sinU1sinU2 / cosSqAlpha;

                double uSquared = cosSqAlpha * aSqMinusBSqOverBSq;
                aa = 1 + (uSquared / 16384.0) * (4096.0 + uSquared * (-768 + uSquared * (320.0 - 175.0 * uSquared)));
                double bb = (uSquared / 1024.0) * (256.0 + uSquared * (-128.0 + uSquared * (74.0 - 47.0 * uSquared)));
                double cc = (f / 16.0) * cosSqAlpha * (4.0 + f * (4.0 - 3.0 * cosSqAlpha));
                double cos2SMSq = cos2SM * cos2SM;
                deltaSigma = bb * sinSigma * (cos2SM + (bb / 4.0) * (cosSigma * (-1.0 + 2.0 * cos2SMSq) - (bb / 6.0) * cos2SM * (-3.0 + 4.0 * sinSigma * sinSigma) * (-3.0 + 4.0 * cos2SMSq)));

                lambda = l + (1.0 - cc) * f * sinAlpha * (sigma + cc * sinSigma * (cos2SM + cc * cosSigma * (-1.0 + 2.0 * cos2SM * cos2SM)));

                double delta = (lambda - lambdaOrig) / lambda;
                if (Math.Abs(delta) < 1.0e-12)
                {
                    break;
                }
            }

            results[0] = (float)(b * aa * (sigma - deltaSigma));
            if (results.Length > 1)
            {
                float initialBearing = (float)Math.Atan2(cosU2 * sinLambda, cosU1 * sinU2 - sinU1 * cosU2 * cosLambda);
                results[1] = (float)(initialBearing * (180.0 / Math.PI));
                if (results.Length > 2)
                {
                    float finalBearing = (float)Math.Atan2(cosU1 * sinLambda, -sinU1 * cosU2 + cosU1 * sinU2 * cosLambda);
                    results[2] = (float)(finalBearing * (180.0 / Math.PI));
                }
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Location[{0} {1:F6},{2:F6} acc={3}]", Provider, Latitude, Longitude, Accuracy);
        }
    }
}
