/*
 * Carries one token string alongside the BaseResult fields.
 */
namespace MidaTo.Shared.Models.Results.Documents
{
    public class TokenResult : BaseResult
    {
        public string Token { get; set; }
    }
}
