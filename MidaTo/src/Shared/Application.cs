/*
 * Shared direction and orientation values. Direction maps Left, None and Right to -1, 0 and 1, so
 * it works as a sign. Orientation starts at 2, so no member equals 0, which is the default value
 * of the type.
 */
using System.Security;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Shared
{
	public enum Direction
	{
		Left = -1,
		None = 0,
		Right = 1
	}

    public enum Orientation
    {
        Portrait       = 2,
        Landscape      = 3
    }
}
