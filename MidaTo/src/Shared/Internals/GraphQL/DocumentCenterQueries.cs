/*
 * Holds the document center's GraphQL query texts as string constants. Callers send one as the
 * query body along with the named variables. Every variable is declared non-null (UUID! or Int!),
 * so under GraphQL rules a request that leaves one out fails validation.
 */
namespace MidaTo.Shared.Internals.GraphQL
{
	public static class DocumentCenterQueries
	{
		/// <summary>
		/// Gets one folder under a root, with its breadcrumb and its direct folders and files. Each
		/// file comes with its revision link, length, creation time and type. The
		/// AdjacentFolderFields fragment is defined in this same string and adds each subfolder's
		/// own child folder and file ids and names. The query refers to the fragment by name, so
		/// the fragment must stay in this constant.
		/// </summary>
		public const string GET_FOLDER = @"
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
        ";

		/// <summary>
		/// Gets a project's hashId from its integer ID.
		/// </summary>
		public const string GET_PROJECT = @"
            query getProject($ID: Int!) {
                project(ID: $ID) {
                    hashId
                }
            }
        ";

		/// <summary>
		/// Gets the filesToDelete and accessToDelete fields of one node's delete status.
		/// </summary>
		public const string GET_DELETE_STATUS = @"
            query deleteStatus($nodeId: UUID!) {
                documentCenter {
                    deleteStatus(nodeId: $nodeId) {
                        filesToDelete
                        accessToDelete
                    }
                }
            }
        ";

		/// <summary>
		/// Gets a node's id, name and type, plus each permission entry's identifier, type, name and
		/// level.
		/// </summary>
		public const string GET_NODE_PERMISSIONS = @"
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
        ";
    }
}
