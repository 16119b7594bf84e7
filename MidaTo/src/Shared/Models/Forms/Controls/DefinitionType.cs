/*
 * Form definition control kinds numbered 1 to 10, with None at -1; the default value 0 has no
 * name.
 */
namespace MidaTo.Shared.Models.Forms.Controls
{
    public enum DefinitionType
    {
        None = -1,
        SDTitle = 1,
        SDSingleLineText = 2,
        SDCheckbox = 3,
        SDDropdown = 4,
        SDTable = 5,
        SDCheckboxWithTextInput = 6,
        SDCheckboxWithExtraDescription = 7,
        SDMultilineTextInput = 8,
        SDMachine = 9,
        SDSignature = 10
    }
}
