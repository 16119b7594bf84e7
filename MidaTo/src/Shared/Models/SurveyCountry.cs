/*
 * Survey countries; Unknown is 0 and so the default.
 */
namespace MidaTo.Shared.Models
{
    public enum SurveyCountry
    {
        Unknown = 0,
        Norway = 1,
        Sweden = 2
    }
}
