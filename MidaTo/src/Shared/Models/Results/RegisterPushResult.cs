/*
 * Result carrying a handle string for push registration.
 */
namespace MidaTo.Shared.Models.Results
{
    public class RegisterPushResult : BaseResult
    {
        public string Handle { get; set; }
    }
}
