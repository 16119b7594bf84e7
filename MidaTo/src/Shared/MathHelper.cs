/*
 * Numeric helpers for clamping, angle conversion and wrapping, linear interpolation, and distance
 * between latitude/longitude points given in degrees.
 */
using System;

namespace MidaTo.Shared
{
    class MathHelper
    {
        #region Clamp

        internal static double Clamp(double value, double min, double max)
        {
            // The min check runs last, so when min exceeds max the result is min.
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }

        #endregion

        #region Angle

        /// <summary>
        /// To wrap an angle within the range of -PI to PI. This is useful when you want to add a
        /// value to an angle and have it remain within the range.
        /// </summary>
        public static double WrapAngle(double angle)
        {
            // Values pass through float, so the result has float precision. IEEERemainder leaves
            // -π to π, and the checks below turn -π into π, giving (-π, π]; for example, 3π/2
            // becomes -π/2.
            angle = (float)Math.IEEERemainder((double)angle, (double)(float)(Math.PI * 2.0));
            if (angle <= -(float)Math.PI)
            {
                angle += (float)(Math.PI * 2.0);
            }
            else if (angle > (float)Math.PI)
            {
                angle -= (float)(Math.PI * 2.0);
            }
            return angle;
        }

        public static double ToDegrees(double radians)
        {
            return radians * (180.0 / Math.PI);
        }

        public static double ToRadians(double degrees)
        {
            return degrees * (Math.PI / 180.0);
        }

        #endregion

        #region Interpolate

        public static float Lerp(float value1, float value2, float amount)
        {
            // An amount of 0 gives value1 and 1 gives value2; amount is not clamped, so values
            // outside 0 to 1 extrapolate.
            return value1 + (value2 - value1) * amount;
        }

        public static double Lerp(double value1, double value2, double amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        #endregion

        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            var x = Deg2Rad(lon2) - Deg2Rad(lon1);
            // Spherical law of cosines on a 6371000 m radius, so the result is in metres; clamping
            // keeps rounding just past ±1 from turning acos into NaN.
            var dist = Math.Acos(Clamp(Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) * Math.Cos(x) + Math.Sin(Deg2Rad(lat1)) * Math.Sin(Deg2Rad(lat2)), -1.0, 1.0)) * 6371000;
            return dist;
        }

        static double Deg2Rad(double deg)
        {
            return deg * Math.PI / 180;
        }

        static double Rad2Deg(double rad)
        {
            return rad / Math.PI * 180;
        }
    }
}
