/*
 * Sends GraphQL queries and mutations for a project lookup and a document center of folders and
 * files, and turns each HTTP response into a typed result object. Every method follows the same
 * path. It builds a variables object, pairs it with query text in a GQLRequest, and awaits
 * ExecuteAsync. It then checks the status, and usually the body, before parsing with
 * GetResponceErrorlessValue and unwrapping the Data and DocumentCenter levels. On a failed check,
 * most methods return a result holding only the status code, so callers must test both StatusCode
 * and the payload field for null. The shown methods read no instance fields, so the calls are
 * independent of one another.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Documents;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Internals.GraphQL;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Looks up a project by its integer ID and asks only for its hashId. A result with a null
        /// Project means either a non-OK status or an OK response that had no project in it.
        /// </summary>
        public async Task<GetProjectResult> GetGQLProject(int projectId)
        {
            var variables = new GQLProjectVariables { ID = projectId };
            var request = new GQLRequest(@"
            query getProject($ID: Int!) {
                project(ID: $ID) {
                    hashId
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            // The body is parsed only on a 200; otherwise parsedResult stays null, and the
            // null-conditional chain on the next line keeps the check from throwing.
            var parsedResult = httpResponse.StatusCode == HttpStatusCode.OK ? GetResponceErrorlessValue<GQLResponse<GQLProjectWrapper>>(httpResponse) : null;
            // Example: a 200 whose data.project is null lands here and returns StatusCode OK with
            // Project null, so an OK status alone does not prove the project exists.
            if (httpResponse.StatusCode != HttpStatusCode.OK || parsedResult?.Data?.Project == null)
            {
                return new GetProjectResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            return new GetProjectResult
            {
                StatusCode = httpResponse.StatusCode,
                Project = parsedResult.Data.Project
            };
        }

        /// <summary>
        /// Loads one folder under a given root, with its breadcrumb, its direct subfolders and its
        /// files with revision details. On failure it fills Title and Error with display text
        /// instead of leaving only a status.
        /// </summary>
        public async Task<NodeResult> GetDCMetaTreeAsync(string folderId, string rootId)
        {
            // Starts as OK. It is replaced at the end by the real response status, or set to
            // NotFound on the early return.
            NodeResult typedResult = new NodeResult { StatusCode = HttpStatusCode.OK };
            bool error = false;

            var variables = new GQLFolderVariables { FolderId = folderId, RootId = rootId };
            // The AdjacentFolderFields fragment adds one more level below each direct subfolder,
            // but only the ids and names of that subfolder's children. Deeper levels need another
            // call with the subfolder's id.
            var httpResponse = await new GQLRequest(@"
            query getFolder($folderId: UUID!, $rootId: UUID!) {
                documentCenter {
                    folder(folderId: $folderId, rootId: $rootId) {
                        id
                        name
                        type
                        breadcrumb {
                            id
                            name
                            type
                        }
                        content {
                            folders {
                            ...AdjacentFolderFields
                            }
                            files {
                                id
                                name
                                type
                                revision {
                                    link
                                    length
                                    created
                                    type
                                }
                            }
                        }
                    }
                }
            }

            fragment AdjacentFolderFields on DocumentCenterFolder {
                id
                name
                type
                content {
                    folders {
                        id
                        name
                    }
                    files {
                        id
                        name
                    }
                }
            }
        ", variables).ExecuteAsync();

            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // A non-empty error body is read as a ResponseMessage and its Message is shown. An
                // empty or whitespace body falls back to the generic unexpected-error text.
                if (!string.IsNullOrWhiteSpace(httpResponse.Content))
                {
                    var haandledError = GetResponceValue<ResponseMessage>(httpResponse);
                    typedResult.Error = haandledError.Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            else
            {
                // A null at any level (data, documentCenter or folder) yields a null folder here.
                var folder = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLFolderWrapper>>>(httpResponse)?.Data?.DocumentCenter?.Folder;
                if (folder == null)
                {
                    // A 200 with no folder is reported as NotFound. The early return stops the
                    // final assignment from putting the status back to OK.
                    typedResult.StatusCode = HttpStatusCode.NotFound;
                    return typedResult;
                }
                typedResult.Folder = folder;
            }

            // Copies the actual response status onto the result, so on the error branch the
            // initial OK is replaced by the failure status.
            if (!error)
                typedResult.StatusCode = httpResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Creates a folder under parentId, which is sent as the $folderId variable, and returns
        /// the new folder's id, name and type.
        /// </summary>
        public async Task<NodeResult> CreateFolder(string parentId, string name)
        {
            // The anonymous property names match the $folderId and $name variables that the
            // mutation declares.
            var variables = new { folderId = parentId, name = name };
            var request = new GQLRequest(@"
            mutation createFolder($folderId: UUID!, $name: String!) {
                documentCenter {
                    createFolder(folderId: $folderId, name: $name) {
                        id
                        name
                        type
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            // An empty body is treated as a failure even on a 200. In that case the caller gets
            // StatusCode OK with a null Folder.
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }

            // Folder can still be null here if the parsed response has no data or documentCenter
            // level.
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLCreateFolderWrapper>>>(httpResponse);
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                Folder = parsedResult?.Data?.DocumentCenter?.Folder
            };
        }

        /// <summary>
        /// Renames a folder and returns its id, type and new name in Folder, with the same failure
        /// handling as CreateFolder.
        /// </summary>
        public async Task<NodeResult> UpdateFolderName(string folderId, string name)
        {
            var variables = new { folderId = folderId, name = name };
            var request = new GQLRequest(@"
            mutation updateFolderName($folderId: UUID!, $name: String!) {
                documentCenter {
                    updateFolderName(folderId: $folderId, name: $name) {
                        id
                        type
                        name
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }

            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLUpdateFolderNameWrapper>>>(httpResponse);
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                Folder = parsedResult?.Data?.DocumentCenter?.Folder
            };
        }

        /// <summary>
        /// Renames a file. Unlike the folder methods, the payload is returned in File rather than
        /// Folder.
        /// </summary>
        public async Task<NodeResult> UpdateFileName(string fileId, string name)
        {
            var variables = new { fileId = fileId, name = name };
            var request = new GQLRequest(@"
            mutation updateFileName($fileId: UUID!, $name: String!) {
                documentCenter {
                    updateFileName(fileId: $fileId, name: $name) {
                        id
                        type
                        name
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLUpdateFileNameWrapper>>>(httpResponse);
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                File = parsedResult?.Data?.DocumentCenter?.File
            };
        }

        /// <summary>
        /// Deletes a file. The mutation returns a bare scalar with no selection set, which is read
        /// as DocumentCenter.Success.
        /// </summary>
        public async Task<NodeResult> DeleteFile(string id)
        {
            var variables = new { id = id };
            var request = new GQLRequest(@"
            mutation deleteFile($id: UUID!) {
                documentCenter {
                    deleteFile(id: $id)
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLDeleteFileWrapper>>>(httpResponse);
            // Success is true only when the parsed value is exactly true. A null (missing data)
            // and false both give false.
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                Success = parsedResult?.Data?.DocumentCenter?.Success == true
            };
        }

        /// <summary>
        /// Deletes a folder, with the same shape and Success rule as DeleteFile.
        /// </summary>
        public async Task<NodeResult> DeleteFolder(string id)
        {
            var variables = new { id = id };
            var request = new GQLRequest(@"
            mutation deleteFolder($id: UUID!) {
                documentCenter {
                    deleteFolder(id: $id)
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLDeleteFolderWrapper>>>(httpResponse);
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                Success = parsedResult?.Data?.DocumentCenter?.Success == true
            };
        }

        /// <summary>
        /// Queries the filesToDelete and accessToDelete fields for a node. A caller can read these
        /// before choosing to call DeleteFile or DeleteFolder.
        /// </summary>
        public async Task<NodeDeleteStatusResult> DeleteStatus(string nodeId)
        {
            var variables = new { nodeId = nodeId };
            var request = new GQLRequest(@"
            query deleteStatus($nodeId: UUID!) {
                documentCenter {
                    deleteStatus(nodeId: $nodeId) {
                        filesToDelete
                        accessToDelete
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeDeleteStatusResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            // DeleteStatus is null when the response carries no data, even though StatusCode is
            // OK.
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLDeleteStatusWrapper>>>(httpResponse);
            return new NodeDeleteStatusResult
            {
                StatusCode = httpResponse.StatusCode,
                DeleteStatus = parsedResult?.Data?.DocumentCenter?.DeleteStatus
            };
        }

        /// <summary>
        /// Creates a file entry in a folder and returns its id, fileId and uploadUrl. The upload
        /// itself is not done here, and CompleteUpload is a separate call.
        /// </summary>
        public async Task<CreateFileResult> CreateFile(string folderId, string name)
        {
            var variables = new { folderId = folderId, name = name };
            var request = new GQLRequest(@"
            mutation createFile($folderId: UUID!, $name: String!) {
                documentCenter {
                    createFile(folderId: $folderId, name: $name) {
                        id
                        fileId
                        uploadUrl
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new CreateFileResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLCreateFileWrapper>>>(httpResponse);
            return new CreateFileResult
            {
                StatusCode = httpResponse.StatusCode,
                CreateFile = parsedResult?.Data?.DocumentCenter?.CreateFile
            };
        }

        /// <summary>
        /// Runs the COMPLETE_UPLOAD mutation held in DocumentCenterMutations. The response body is
        /// never read, so the returned status code is the only outcome reported.
        /// </summary>
        public async Task<BaseResult> CompleteUpload(string requestId, string fileId)
        {
            var variables = new { requestId = requestId, fileId = fileId };
            var request = new GQLRequest(DocumentCenterMutations.COMPLETE_UPLOAD, variables);

            var httpResponse = await request.ExecuteAsync();

            // A NodeResult is returned through the BaseResult return type, and only StatusCode is
            // set on it.
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode
            };
        }

        /// <summary>
        /// Creates the project's root folder. Here the project id is a UUID string, unlike the
        /// integer ID that GetGQLProject takes.
        /// </summary>
        public async Task<CreateDocumentCenterResult> CreateDocumentCenter(string projectId)
        {
            var variables = new { projectId = projectId };
            var request = new GQLRequest(@"
            mutation createRoot($projectId: UUID!) {
                documentCenter {
                    createProjectRootFolder(projectId: $projectId) {
                        documentCenterRootId
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new CreateDocumentCenterResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }
            // The wrapper exposes the createProjectRootFolder payload through its Project
            // property, and RootId comes from its documentCenterRootId. RootId is null if any
            // level is missing.
            var parsedResult = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLCreateDocumentCenterWrapper>>>(httpResponse);
            return new CreateDocumentCenterResult
            {
                StatusCode = httpResponse.StatusCode,
                RootId = parsedResult?.Data?.DocumentCenter?.Project?.DocumentCenterRootId
            };
        }

        /// <summary>
        /// Fetches a node's id, name and type, plus its permission entries, each with an
        /// identifier, type, name and level. The result is returned in Node.
        /// </summary>
        public async Task<NodeResult> GetNodePermissions(string nodeId)
        {
            var variables = new { nodeId = nodeId };
            var request = new GQLRequest(@"
            query getNodePermissions($nodeId: UUID!) {
                documentCenter {
                    node(nodeId: $nodeId) {
                        id
                        name
                        type
                        permissions {
                            identifier
                            type
                            name
                            level
                        }
                    }
                }
            }
        ", variables);

            var httpResponse = await request.ExecuteAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(httpResponse.Content))
            {
                return new NodeResult
                {
                    StatusCode = httpResponse.StatusCode
                };
            }

            // Node is null when the parsed response lacks data, documentCenter or node, while
            // StatusCode still reports OK.
            var result = GetResponceErrorlessValue<GQLResponse<GQLDocumentCenterWrapper<GQLNodeWrapper>>>(httpResponse);
            return new NodeResult
            {
                StatusCode = httpResponse.StatusCode,
                Node = result?.Data?.DocumentCenter?.Node
            };
        }
    }
}
