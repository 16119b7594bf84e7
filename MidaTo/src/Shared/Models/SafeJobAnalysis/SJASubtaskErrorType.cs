/*
 * Subtask validation errors: None -1 and field codes 1 to 8; zero has no name.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public enum SJASubtaskErrorType
    {
        None = -1,

        Title = 1,
        Desctiption = 2,
        Hazards = 3,
        Severity = 4,
        ResponsibleParticipant = 5,
        PreventiveMeasures = 6,
        OtherHazardDescription = 7,
        InactiveResponsibleParticipant = 8
    }
}
