namespace MidaTo.Shared.Internals.GraphQL {
    /// <summary>
    /// GraphQL mutations to use in requests to Document Center.
    /// </summary>
    public static class DocumentCenterMutations {
        /// <summary>
        /// Creates a DC root for a project.
        /// </summary>
        public const string CREATE_ROOT = @"
            mutation createRoot($projectId: UUID!) {
                documentCenter {
                    createProjectRootFolder(projectId: $projectId) {
                        documentCenterRootId
                    }
                }
            }
        ";
        /// <summary>
        /// Creates a folder.
        /// </summary>
        public const string CREATE_FOLDER = @"
            mutation createFolder($folderId: UUID!, $name: String!) {
                documentCenter {
                    createFolder(folderId: $folderId, name: $name) {
                        id
                        name
                        type
                    }
                }
            }
        ";
        /// <summary>
        /// Updates a folders name.
        /// </summary>
        public const string UPDATE_FOLDER_NAME = @"
            mutation updateFolderName($folderId: UUID!, $name: String!) {
                documentCenter {
                    updateFolderName(folderId: $folderId, name: $name) {
                        id
                        type
                        name
                    }
                }
            }
        ";
        /// <summary>
        /// Updates a files name.
        /// </summary>
        public const string UPDATE_FILE_NAME = @"
            mutation updateFileName($fileId: UUID!, $name: String!) {
                documentCenter {
                    updateFileName(fileId: $fileId, name: $name) {
                        id
                        type
                        name
                    }
                }
            }
        ";
        /// <summary>
        /// Deletes a folder.
        /// </summary>
        public const string DELETE_FOLDER = @"
            mutation deleteFolder($id: UUID!) {
                documentCenter {
                    deleteFolder(id: $id)
                }
            }
        ";
        /// <summary>
        /// Deletes a file.
        /// </summary>
        public const string DELETE_FILE = @"
            mutation deleteFile($id: UUID!) {
                documentCenter {
                    deleteFile(id: $id)
                }
            }
        ";
        /// <summary>
        /// Creates a file.
        /// </summary>
        public const string CREATE_FILE = @"
            mutation createFile($folderId: UUID!, $name: String!) {
                documentCenter {
                    createFile(folderId: $folderId, name: $name) {
                        id
                        fileId
                        uploadUrl
                    }
                }
            }
        ";
        /// <summary>
        /// Completes an upload.
        /// </summary>
        public static string COMPLETE_UPLOAD = @"
            mutation completeUpload($requestId: UUID!, $fileId: UUID!) {
                documentCenter {
                    completeUpload(requestId: $requestId, fileId: $fileId) {
                        id
                        name
                    }
                }
            }
        ";
    }
}
