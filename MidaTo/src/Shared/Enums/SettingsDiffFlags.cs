/*
 * Settings difference flags, where each power of two marks one changed setting and the flags
 * combine bitwise.
 */
using System;

namespace MidaTo.Shared.Enums
{
    [Flags]
    public enum SettingsDiffFlags
    {
        None = 0,
        ScaleState = 1,
        ReminderState = 2,
        GeofenceState = 4
    }
}
