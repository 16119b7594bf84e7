/*
 * Survey roles numbered 1 to 6; zero has no name.
 */
namespace MidaTo.Shared.Models
{
    public enum SurveyRole
    {
        User = 1,
        Foreman = 2,
        ProjectAdministrator = 3,
        Administrator = 4,
        Super = 5,
        Guest = 6
    }
}
