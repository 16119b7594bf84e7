/*
 * Adds fetching a project hash id result from an integer project id.
 */
using MidaTo.Shared.Models.Results.Documents;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public interface IDCProjectCapable : IDCCapable
    {
        Task<GetProjectResult> GetProjectHashId(int projectId);
    }
}
