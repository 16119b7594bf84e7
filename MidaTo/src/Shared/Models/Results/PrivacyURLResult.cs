/*
 * Result carrying the privacy policy URL as a string.
 */
namespace MidaTo.Shared.Models.Results
{
    public class PrivacyURLResult : BaseResult
    {
        public string PrivacyPolicyURL { get; set; }
    }
}
