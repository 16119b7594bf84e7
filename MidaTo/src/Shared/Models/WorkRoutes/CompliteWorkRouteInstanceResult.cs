/*
 * Extends BaseResult with a text message and the completed work route instance record.
 */
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.Models.WorkRoutes
{
    public class CompliteWorkRouteInstanceResult : BaseResult
    {
        public string Message { get; set; }
        public ComplitedWorkRouteInstance Result { get; set; }
    }
}
