/*
 * QD validation results. Field failures start at Project 0, so the default value is a failure;
 * Success is 1000, and 101 to 103 and 108 cover definitions, reports and title.
 */
namespace MidaTo.Shared.Models.Results.RUH
{
	public enum QDValidationResult
	{
		Success = 1000,

        Project = 0,
        SubProject = 1,
        Description = 2,
        Concerning = 3,
        RelatesTo = 4,
        Cause = 5,
        CaseWorker = 6,
        Severity = 7,
        ImmediateMeasures = 8,
        DefinitionNotFound = 101,
        DefinitionBroken = 102,
        ReportNotFound = 103,
        Title = 108
	}
}
