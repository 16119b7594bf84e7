/*
 * Deviation report validation codes: None -1, UnknownError 0, then failures 1 to 8, with Overdue
 * last at 9.
 */
namespace MidaTo.Shared.Models.Projects
{
    public enum DeviationReportValidationErrorCode
    {
        None = -1,
        UnknownError = 0,

        ProjectIdIsRequired = 1,
        ReasonIsRequired = 2,
        RelationIsRequired = 3,
        TopicIsRequired = 4,
        DescriptionIsRequired = 5,
        NotFound = 6,
        SeverityIsRequired = 7,
        DateIsRequired = 8,
        Overdue = 9
    }
}
