/*
 * Serializable version-check data: the mobile OS, a version string and whether the update is
 * forced.
 */
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class AppVersionControl
    {
        public string MobileOs { get; set; }
        public string Version { get; set; }
        public bool ForcedUpdate { get; set; }
    }
}
