/*
 * Application states numbered 1 to 4; zero has no name.
 */
namespace MidaTo.Shared.Models
{
    public enum ApplicationState
    {
        Online = 1,
        Offline = 2,
        Overdue = 3,
        Syncing = 4
    }
}
