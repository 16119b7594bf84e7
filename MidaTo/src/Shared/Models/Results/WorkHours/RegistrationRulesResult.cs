/*
 * Returns registration rules as a single string in Content.
 */
namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class RegistrationRulesResult : BaseResult
    {
        public string Content { get; set; }
    }
}
