/*
 * Wraps one FullProject record in a BaseResult.
 */
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class ProjectItemResult : BaseResult
    {
        public FullProject Project { get; set; }
    }
}
