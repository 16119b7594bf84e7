/*
 * Contract for a view model that browses a folder tree: it exposes the current folder,
 * breadcrumbs, root id, nodes and a menu, and offers async calls to fetch, rename, create and
 * delete folders and files, start and complete uploads, and read permissions.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Documents;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public interface IDCCapable
    {
        List<GQLFolder> Breadcrumbs { get; }
        string RootId { get; }
        GQLFolder CurrentFolder { get; }
        ObservableList<GQLNode> Nodes { get; }

        List<DCMenuItem> MenuItems { get; }
        DCMenuContext MenuContext { get; set; }

        Task<NodeResult> GetFolderAsync(string folderId, string rootId);
        Task<NodeResult> RenameFolderAsync(string nodeId, string name);
        Task<NodeResult> RenameFileAsync(string nodeId, string name);
        Task<NodeResult> CreateFolderAsync(string parentId, string name);
        /// <summary>
        /// Delete status is requested separately from the delete calls and returns its own result
        /// type.
        /// </summary>
        Task<NodeDeleteStatusResult> DeleteStatus(string nodeId);
        Task<NodeResult> DeleteFileAsync(string nodeId);
        Task<NodeResult> DeleteFolderAsync(string nodeId);
        Task<CreateFileResult> CreateFile(string folderId, string name);
        Task<BaseResult> CompleteUpload(string requestId, string fileId);
        Task<GQLPermissionLevel> GetNodePermissions(string nodeId);
        /// <summary>
        /// UserPermissionLevel is a settable property, while GetNodePermissions fetches a level for
        /// one given node.
        /// </summary>
        GQLPermissionLevel UserPermissionLevel { get; set; }
    }
}
