// Stand-in for the Android platform (Xamarin.Android binding): android.view.KeyCharacterMap, the keys
// of an input device.
namespace Android.Views
{
    /// <summary>
    /// The keys of an input device.
    /// </summary>
    public partial class KeyCharacterMap : Java.Lang.Object
    {
        KeyCharacterMap()
        {
        }

        /// <summary>
        /// Whether the device has a hardware key of this code. The stand-in device has none: its
        /// back and menu keys are on the screen's navigation bar.
        /// </summary>
        public static bool DeviceHasKey(Keycode keyCode)
        {
            return false;
        }
    }
}
