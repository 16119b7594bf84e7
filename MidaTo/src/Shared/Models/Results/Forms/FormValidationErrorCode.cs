/*
 * Form validation codes: None -1, UnknownError 0, missing ids and data 1 to 9, Overdue 10.
 */
namespace MidaTo.Shared.Models.Results.Forms
{
    public enum FormValidationErrorCode
    {
        None = -1,
        UnknownError = 0,

        ModuleIdIsRequired = 1,
        FormDefinitionIdIsRequired = 2,
        ModuleInstanceIdIsMissing = 3,
        ModuleSubInstanceIdIsMissing = 4,

        ProjectIsMissing = 5,
        MachineIsMissing = 6,

        DataRequired = 7,

        GPSFromIsMissing = 8,
		GPSToIsMissing = 9,
		Overdue = 10
	}
}
