/*
 * Participant errors: None -1, missing values 1 and 2, too-long values 3 and 4.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public enum SJAParticipantErrorType
    {
        None = -1,

        Name = 1,
        CompanyName = 2,
        NameTooLong = 3,
        CompanyNameTooLong = 4
    }
}
