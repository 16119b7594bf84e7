/*
 * Competence error codes: None -1, UnknownError 0, fields 1 to 3.
 */
namespace MidaTo.Shared.Models.CompetenceOverview
{
    internal enum CompetenceErrorCode
    {
        None = -1,
        UnknownError = 0,

        Name = 1,
        Category = 2,
        CompletionDate = 3,
    }
}
