/*
 * Carries a project's document-center root id as a string.
 */
namespace MidaTo.Shared.Models.Results.Projects
{
    public class ProjectDCRootProxyResult : BaseResult
    {

        public string ProjectDCRootId { get; set; }
    }
}
