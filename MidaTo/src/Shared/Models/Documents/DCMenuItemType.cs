/*
 * Document menu item kinds, implicitly numbered EditName 0 to MoveToRecycleBin 6.
 */
namespace MidaTo.Shared.Models.Documents
{
    public enum DCMenuItemType
    {
        EditName,
        NewFolder,
        NewFile,
        ShareFolder,
        ViewDetails,
        SetPermission,
        MoveToRecycleBin
    }
}
