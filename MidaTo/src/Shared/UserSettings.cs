/*
 * Plain holder for the user's font size choice and a reminder registration flag.
 */
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Views;

namespace MidaTo.Shared
{
    public class UserSettings
    {
        public FontSizeType FontSize { get; set; }
        public bool IsRegisteredReminder { get; set; }
    }
}
