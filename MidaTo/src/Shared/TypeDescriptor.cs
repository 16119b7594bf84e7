/*
 * Describes whether input is entered or selected.
 */
namespace MidaTo.Shared
{
    public enum TypeDescriptor
    {
        Enter,
        Select
    }
}
