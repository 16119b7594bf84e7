/*
 * SJA validation codes. ProjectIsRequired is 0, so the default value is a real error rather than
 * None (-1); Success is 1000.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public enum SJAErrorType
    {
        None = -1,

        /// <summary>
        /// The document-level required fields take 0 to 4; the Subtask-prefixed codes run from 5 to
        /// 13, apart from the document title and description length codes at 14 and 15.
        /// </summary>
        ProjectIsRequired = 0,
        SubProjectIsRequired = 1,
        TitleIsRequired = 2,
        DescriptionIsRequired = 3,
        ReasonsIsRequired = 4,
        SubtaskIsRequired = 5,
        SubtaskTitleIsRequired = 6,
        SubtaskDescriptionIsRequired = 7,
        SubtaskPotentialHazardIsRequired = 8,
        SubtaskUnderControlIsRequired = 9,
        SubtaskPreventiveMeasuresIsRequired = 10,
        SubtaskResponsibleParticipantNotFond = 11,
        SubtaskTitleMaxLength50 = 12,
        SubtaskDescriptionMaxLength2500 = 13,
        TitleMaxLength50 = 14,
        DescriptionMaxLength2500 = 15,
        ResponsibleForActivityIsRequired = 16,
        ParticipantsIsRequired = 17,
        SubmitterIsMissedInParticipantList = 18,
        ExternalParticipantNameIsRequired = 19,
        ExternalParticipantCompanyIsRequired = 20,
        /// <summary>
        /// Codes 21 to 24 cover closed documents, other reasons and inactive participants.
        /// </summary>
        ForbiddenToEditClosedDocument = 21,
        OtherReasonDescription = 22,

        InactiveParticipant = 23,

        InactiveResponsibleParticipantInSubtask = 24,

        Success = 1000
    }
}
