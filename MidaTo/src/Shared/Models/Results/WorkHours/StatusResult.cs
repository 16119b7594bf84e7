/*
 * Carries one UserStatus with the BaseResult fields.
 */
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class StatusResult : BaseResult
    {
        public UserStatus UserStatus { get; set; }
    }
}
