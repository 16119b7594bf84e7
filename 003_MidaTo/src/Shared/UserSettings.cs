using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace MidaTo.Shared
{
    /// <summary>
    /// Per-user display and reminder preferences.
    /// </summary>
    public class UserSettings
    {
        public FontSizeType FontSize { get; set; }
        public bool IsRegisteredReminder { get; set; }
    }
}
