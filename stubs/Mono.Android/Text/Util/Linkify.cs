// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Util.MatchOptions and Linkify.
using System;

namespace Android.Text.Util
{
    /// <summary>
    /// Which kinds of links Linkify finds.
    /// </summary>
    [Flags]
    public enum MatchOptions
    {
        /// <summary>Web addresses.</summary>
        WebUrls = 1,
        /// <summary>E-mail addresses.</summary>
        EmailAddresses = 2,
        /// <summary>Phone numbers.</summary>
        PhoneNumbers = 4,
        /// <summary>Street addresses.</summary>
        MapAddresses = 8,
        /// <summary>All kinds.</summary>
        All = 15,
    }

    /// <summary>
    /// Turns text into links (the stand-in finds none).
    /// </summary>
    public partial class Linkify : Java.Lang.Object
    {
    }
}
