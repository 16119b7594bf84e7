/*
 * Specific color kinds, whose only member is for a user's own work hour registrations on a chart.
 */
namespace MidaTo.Shared.Helpers
{
    public enum SpecificColorType
    {
        WorkhourRegistrationSelfOnChart
    }
}
