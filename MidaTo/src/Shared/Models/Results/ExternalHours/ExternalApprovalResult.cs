/*
 * Adds nothing to BaseResult, so callers get only its fields.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class ExternalApprovalResult : BaseResult
    {
    }
}
