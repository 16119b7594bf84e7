/*
 * Carries one RelatedResources item; Item is null until set.
 */
using MidaTo.Shared.Models.WorkPlan;

namespace MidaTo.Shared.Models.Results.WorkPlan
{
    public class RelatedResourcesResult : BaseResult
    {
        public RelatedResources Item { get; set; }
    }
}
