/*
 * Navigation targets: None -1, then Dashboard 0 (the default) to Suggestions 2.
 */
namespace MidaTo.Shared.Models.Results
{
    public enum SubsequentNavTarget
    {
        None = -1,
        Dashboard = 0,
        UserGuide = 1,
        Suggestions = 2
    }
}
