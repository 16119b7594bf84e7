/*
 * Shortcut button kinds Menu 1, Form 2, WorkRoute 3; zero has no name.
 */
namespace MidaTo.Shared.Models.Shortcuts
{
    public enum ButtonType
    {
        Menu = 1,
        Form = 2,
        WorkRoute = 3
    }
}
