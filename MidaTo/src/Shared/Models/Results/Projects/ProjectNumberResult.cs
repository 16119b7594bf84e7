/*
 * Carries a single project number, as a string, alongside BaseResult.
 */
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Projects
{
    public class ProjectNumberResult : BaseResult
    {
        public string Number { get; set; }
    }
}
