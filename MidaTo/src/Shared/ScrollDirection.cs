/*
 * Scroll direction as a sign, with Left as -1, None as 0 and Right as 1, unlike the Android-side
 * ScrollDirection, which uses 0, 1 and 2.
 */
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using Newtonsoft.Json;
using Plugin.Connectivity;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared
{
	public enum ScrollDirection
	{
		Left = -1,
		None = 0,
		Right = 1
	}
}
