// Stand-in for Visual Studio App Center (Microsoft.AppCenter, Microsoft.AppCenter.Analytics and
// Microsoft.AppCenter.Crashes packages). Analytics and crash reporting are not rebuilt: starting does
// nothing and tracked errors are dropped.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The entry point of App Center.
    /// </summary>
    public static partial class AppCenter
    {
        /// <summary>
        /// Starts App Center with the app secret and the services to run.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// The analytics service of App Center.
    /// </summary>
    public partial class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// The crash reporting service of App Center.
    /// </summary>
    public partial class Crashes
    {
        /// <summary>
        /// Reports a handled error with optional properties.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
        }
    }
}
