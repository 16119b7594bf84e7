/*
 * Report control kinds: Nothing is -1, implicit values run from EventType 0 to Title 13, then
 * Project, SubProject and EventTime are set at 104 to 106.
 */
using System.ComponentModel;

namespace MidaTo.Shared.Models.RUH
{
	public enum RUHControlType
	{
        Nothing = -1,
		EventType,
		EventInvolved,
		CauseOfEvent,
		WorkOperation,
		Description,
		Severity,
        ImmediateMeasures,
        Position,
        SubmitAnonymously,
        Photos,

        Concerning,
        RelatesTo,
        Cause,
        Title,

        Project = 104,
        SubProject = 105,
        EventTime = 106
	}
}
