/*
 * Control status kinds; Invisible 0 is the default.
 */
namespace MidaTo.Shared.Models.RUH
{
    public enum ControlStatusType
    {
        Invisible = 0,
        Visible = 1,
        VisibleRequired = 2,
        InputRequired = 3
    }
}
