/*
 * Result carrying one UserProfile, null until set.
 */
namespace MidaTo.Shared.Models.Results
{
    public class UserProfileResult : BaseResult
    {
        public MidaTo.Shared.Models.UserProfile UserProfile { get; set; }
    }
}
