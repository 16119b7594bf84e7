/*
 * Form control kinds numbered 0 to 14. None is zero and so the default, and each kind keeps its
 * own fixed number.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public enum FormControlType
    {
        None = 0,
        Headline = 1,
        Description = 2,
        Question = 3,
        QuestionFullWidth = 4,
        Checkbox = 5,
        Dropdown = 6,
        Datetime = 7,
        Table = 8,
        Radio = 9,
        Signature = 10,
        ProjectsList = 11,
        Machine = 12,
        MachinesList = 13,
        EmployeeList = 14
    }
}
