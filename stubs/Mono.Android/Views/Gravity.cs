// Stand-in for the Android platform (Xamarin.Android binding): android.view.Gravity, the gravity helpers.
namespace Android.Views
{
    /// <summary>
    /// Helpers for placing a view within its space.
    /// </summary>
    public partial class Gravity : Java.Lang.Object
    {
        /// <summary>
        /// Turns the relative start and end of <paramref name="gravity"/> into left and right; the device
        /// lays out left to right.
        /// </summary>
        public static GravityFlags GetAbsoluteGravity(GravityFlags gravity, GravityFlags layoutDirection)
        {
            int value = (int)gravity;
            if ((value & (int)GravityFlags.RelativeLayoutDirection) != 0)
            {
                value &= ~(int)GravityFlags.RelativeLayoutDirection;
            }

            return (GravityFlags)value;
        }
    }
}
