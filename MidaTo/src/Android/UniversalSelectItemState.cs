/*
 * Visual state of an item in a universal select list.
 */
namespace MidaTo.Android
{
    public enum UniversalSelectItemState
    {
        Selected,
        Pressed,
        Normal
    }
}
