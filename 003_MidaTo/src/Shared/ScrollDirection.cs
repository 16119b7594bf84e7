using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Command;
using MidaTo.Shared.Models.Commands;
using MidaTo.Shared.Models.MobileApps;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.WebServiceConsumer.WebServices;
using MidaTo.Shared.WebServiceConsumer.WebServices.Implementations;
using Newtonsoft.Json;
using MidaTo.Shared.Files;
using Plugin.Connectivity;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkHours.External;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared
{
	/// <summary>
	/// Signed step values, unlike the Android ScrollDirection where Left is 1 and Right is 2.
	/// </summary>
	public enum ScrollDirection
	{
		Left = -1,
		None = 0,
		Right = 1
	}
}
