/*
 * Carries one comment string alongside the BaseResult fields.
 */
namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class WHCOmmentResult : BaseResult
    {
        public string Comment { get; set; }
    }
}
