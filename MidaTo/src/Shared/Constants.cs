/*
 * Font size choices of medium or large, and profile contexts of none, profile, suggestions or
 * settings.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared
{
    public enum FontSizeType
	{
		Medium,
		Large
	}

    public enum ProfileContext
    {
        None,
        Profile,
        Suggestions,
        Settings
    }
}
