// Stand-in for the Android platform (Xamarin.Android binding): android.view.KeyCharacterMap.DeviceHasKey.
namespace Android.Views
{
    /// <summary>
    /// The keys of the device's keyboard.
    /// </summary>
    public partial class KeyCharacterMap : Java.Lang.Object
    {
        /// <summary>
        /// Whether the device has a hardware key for <paramref name="keyCode"/>; this device has none, its
        /// keys are on screen.
        /// </summary>
        public static bool DeviceHasKey(Keycode keyCode)
        {
            return false;
        }
    }
}
