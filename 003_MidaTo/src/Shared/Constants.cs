using MidaTo.Shared.WebServiceConsumer.WebServices;
using MidaTo.Shared.Models;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.WebServiceConsumer.WebServices.Implementations;
using MidaTo.Shared.Models.Command;
using MidaTo.Shared.Models.Commands;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Web_Services;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared
{
    /// <summary>
    /// Text size choice; Medium is the default value.
    /// </summary>
    public enum FontSizeType
	{
		Medium,
		Large
	}

    /// <summary>
    /// Which profile area is shown; None is the default value.
    /// </summary>
    public enum ProfileContext
    {
        None,
        Profile,
        Suggestions,
        Settings
    }
}
