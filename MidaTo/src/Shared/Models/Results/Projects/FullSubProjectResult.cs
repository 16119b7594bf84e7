/*
 * Wraps one FullSubProject record in a BaseResult.
 */
using MidaTo.Shared.Models.SubProjects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class FullSubProjectResult : BaseResult
    {
        public FullSubProject FullSubProject { get; set; }
    }
}
