/*
 * Wraps one Project record in a BaseResult.
 */
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class CompletedProjectResult: BaseResult
    {
        public Project Project { get; set; }
    }
}
