// Stand-in for the BFF's document center (GraphQL at Settings.BffUrl, POST /graphql): the operations the app sends,
// by their operation name. A project's folders and files are nodes kept under /documents (seeded from
// data/documents/nodes.json), each with its UUID, its parent's UUID, its name, its type and its creator, who owns it
// (an Individual permission at level Owner). A file's bytes are taken by the PUT to the upload URL that createFile
// answers and become the file's content when the upload is completed; its link downloads them.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The document center requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// Answers a document center operation by its name (the whole response), or null for an operation it does not know.
        /// </summary>
        private JsonNode Documents(string operation, JsonObject variables, string token)
        {
            string V(string name) => variables?[name]?.ToString();
            switch (operation)
            {
                case "Login":
                    return new JsonObject { ["data"] = new JsonObject { ["login"] = new JsonObject { ["token"] = token } } };
                case "getFolder":
                    return DocumentCenter("folder", FolderOf(Node(V("folderId")), V("rootId"), token));
                case "createFolder":
                case "createFile":
                    var parent = Node(V("folderId"));
                    if (parent == null || (string)parent["Type"] != "Folder" || string.IsNullOrWhiteSpace(V("name")))
                    {
                        return Refused("NotFound");
                    }

                    var node = new JsonObject
                    {
                        ["Uuid"] = Guid.NewGuid().ToString(),
                        ["ParentUuid"] = V("folderId"),
                        ["Name"] = V("name"),
                        ["Type"] = operation == "createFolder" ? "Folder" : "File",
                        ["OwnerId"] = UserOf(token)["Id"]?.DeepClone(),
                        ["Created"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                    };
                    if (operation == "createFolder")
                    {
                        KeepNode(node);
                        return DocumentCenter("createFolder", Brief(node));
                    }

                    // The file is kept once its upload is completed.
                    var requestId = Guid.NewGuid().ToString();
                    Keep("/documents/uploads", new JsonObject { ["RequestId"] = requestId, ["Node"] = node });
                    var request = CurrentRequest.Value;
                    return DocumentCenter("createFile", new JsonObject
                    {
                        ["id"] = requestId,
                        ["fileId"] = node["Uuid"]?.DeepClone(),
                        ["uploadUrl"] = request.Scheme + "://" + request.Host + "/documents/upload/" + requestId,
                    });
                case "completeUpload":
                    var upload = (Read("/documents/uploads") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .FirstOrDefault(u => (string)u["RequestId"] == V("requestId") && (string)u["Node"]?["Uuid"] == V("fileId"));
                    if (upload?["Content"] == null)
                    {
                        return Refused("NotFound");
                    }

                    var file = upload["Node"].AsObject();
                    file["Content"] = upload["Content"].DeepClone();
                    KeepNode(file);
                    return DocumentCenter("completeUpload", Brief(file));
                case "updateFolderName":
                case "updateFileName":
                    var renamed = Node(V(operation == "updateFolderName" ? "folderId" : "fileId"));
                    if (renamed == null || string.IsNullOrWhiteSpace(V("name")))
                    {
                        return Refused("NotFound");
                    }

                    renamed["Name"] = V("name");
                    KeepNode(renamed);
                    return DocumentCenter(operation, Brief(renamed));
                case "deleteFile":
                case "deleteFolder":
                    var deleted = Node(V("id"));
                    if (deleted == null || !Owns(deleted, token))
                    {
                        return DocumentCenter(operation, false);
                    }

                    KeepNode(deleted);
                    foreach (var gone in Below(deleted).Append(deleted))
                    {
                        Remove("/documents/" + IdOf(gone));
                    }

                    return DocumentCenter(operation, true);
                case "deleteStatus":
                    var doomed = Node(V("nodeId"));
                    return DocumentCenter("deleteStatus", doomed == null ? null : new JsonObject
                    {
                        ["filesToDelete"] = Below(doomed).Count(n => (string)n["Type"] == "File"),
                        ["accessToDelete"] = Owns(doomed, token),
                    });
                case "getNodePermissions":
                    var asked = Node(V("nodeId"));
                    if (asked == null)
                    {
                        return DocumentCenter("node", null);
                    }

                    var owner = asked["OwnerId"]?.ToString();
                    var ownerName = (JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>()
                        .FirstOrDefault(u => u["User"]?["Id"]?.ToString() == owner)?["User"]?["Name"])?.DeepClone();
                    var permissions = Brief(asked);
                    permissions["permissions"] = new JsonArray(new JsonObject
                    {
                        ["identifier"] = "user:" + owner,
                        ["type"] = "Individual",
                        ["name"] = ownerName,
                        ["level"] = "Owner",
                    });
                    return DocumentCenter("node", permissions);
                default:
                    return null;
            }
        }

        /// <summary>
        /// PUT /documents/upload/{requestId}: takes the bytes of a file that createFile registered.
        /// </summary>
        [Open]
        [Route("PUT", "/documents/upload/*")]
        private JsonNode TakeUpload(string path, JsonNode body)
        {
            var upload = (Read("/documents/uploads") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .FirstOrDefault(u => (string)u["RequestId"] == path[(path.LastIndexOf('/') + 1)..])
                ?? throw new BadHttpRequestException("The upload is not found.", 404);
            upload["Content"] = CurrentRequest.Value.HttpContext.Items["RawBody"] as string ?? body?.ToJsonString() ?? string.Empty;
            Keep("/documents/uploads", upload);
            return new JsonObject();
        }

        /// <summary>
        /// GET /documents/file/{uuid}: a file's content; a file listed whose content the server lacks is not found.
        /// </summary>
        [Open]
        [Route("GET", "/documents/file/*")]
        private JsonNode DownloadFile(string path, JsonNode body)
        {
            var file = Node(path[(path.LastIndexOf('/') + 1)..]);
            if (file?["Content"] == null)
            {
                throw new BadHttpRequestException("The file is not found.", 404);
            }

            CurrentRequest.Value.HttpContext.Items["RawAnswer"] = (string)file["Content"] ?? string.Empty;
            return null;
        }

        /// <summary>
        /// The answer { data: { documentCenter: { name: value } } }.
        /// </summary>
        private static JsonObject DocumentCenter(string name, JsonNode value)
        {
            return new JsonObject { ["data"] = new JsonObject { ["documentCenter"] = new JsonObject { [name] = value } } };
        }

        /// <summary>
        /// A GraphQL error the app reads (BAD_USER_INPUT with its error).
        /// </summary>
        private static JsonObject Refused(string error)
        {
            return new JsonObject
            {
                ["errors"] = new JsonArray(new JsonObject
                {
                    ["message"] = error,
                    ["extensions"] = new JsonObject { ["code"] = "BAD_USER_INPUT", ["error"] = error },
                }),
            };
        }

        /// <summary>
        /// The kept nodes; the seeds until the first change.
        /// </summary>
        private JsonObject[] Nodes()
        {
            return (Read("/documents") is JsonArray kept && kept.Count > 0 ? kept : Read("/documents/nodes").AsArray()).OfType<JsonObject>().ToArray();
        }

        /// <summary>
        /// Keeps a node, the seeds with it the first time.
        /// </summary>
        private void KeepNode(JsonObject node)
        {
            if (Stored("/documents") == null)
            {
                foreach (var seeded in Read("/documents/nodes").AsArray())
                {
                    Keep("/documents", seeded);
                }
            }

            // A new node follows the seeds' ids.
            node["Id"] ??= Nodes().Select(IdOf).DefaultIfEmpty(0).Max() + 1;
            Keep("/documents", node);
        }

        private JsonObject Node(string uuid)
        {
            return Nodes().FirstOrDefault(n => string.Equals((string)n["Uuid"], uuid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every node under a folder, at any depth.
        /// </summary>
        private JsonObject[] Below(JsonObject folder)
        {
            var children = Nodes().Where(n => (string)n["ParentUuid"] == (string)folder["Uuid"]).ToArray();
            return children.Concat(children.SelectMany(Below)).ToArray();
        }

        private bool Owns(JsonObject node, string token)
        {
            return node["OwnerId"]?.ToString() == UserOf(token)["Id"]?.ToString();
        }

        private JsonNode UserOf(string token)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>()
                .First(u => u["Username"]?.ToString() == tokens[token])["User"];
        }

        private static JsonObject Brief(JsonObject node)
        {
            return new JsonObject { ["id"] = node["Uuid"]?.DeepClone(), ["name"] = node["Name"]?.DeepClone(), ["type"] = node["Type"]?.DeepClone() };
        }

        /// <summary>
        /// A folder with its path from the root, its folders (each with its own content's names) and its files with their
        /// revision; null when the folder is not under the root.
        /// </summary>
        private JsonObject FolderOf(JsonObject folder, string rootId, string token)
        {
            var trail = new System.Collections.Generic.List<JsonObject>();
            for (var at = folder; at != null; at = (string)at["Uuid"] == rootId ? null : Node((string)at["ParentUuid"]))
            {
                trail.Insert(0, at);
                if ((string)at["Uuid"] == rootId)
                {
                    break;
                }

                if (at["ParentUuid"] == null)
                {
                    return null;
                }
            }

            if (folder == null || (string)folder["Type"] != "Folder")
            {
                return null;
            }

            var request = CurrentRequest.Value;
            var children = Nodes().Where(n => (string)n["ParentUuid"] == (string)folder["Uuid"]).ToArray();
            JsonObject Content(JsonObject of, bool deep) => new JsonObject
            {
                ["folders"] = new JsonArray(Nodes().Where(n => (string)n["ParentUuid"] == (string)of["Uuid"] && (string)n["Type"] == "Folder")
                    .Select(f => { var b = Brief(f); if (deep) { b["content"] = Content(f, false); } return (JsonNode)b; }).ToArray()),
                ["files"] = new JsonArray(Nodes().Where(n => (string)n["ParentUuid"] == (string)of["Uuid"] && (string)n["Type"] == "File")
                    .Select(f =>
                    {
                        var b = Brief(f);
                        b["revision"] = new JsonObject
                        {
                            ["link"] = request.Scheme + "://" + request.Host + "/documents/file/" + f["Uuid"],
                            ["length"] = ((string)f["Content"] ?? string.Empty).Length,
                            ["created"] = f["Created"]?.DeepClone(),
                            ["type"] = Path.GetExtension((string)f["Name"]).TrimStart('.'),
                        };
                        return (JsonNode)b;
                    }).ToArray()),
            };
            var answer = Brief(folder);
            answer["breadcrumb"] = new JsonArray(trail.Select(t => (JsonNode)Brief(t)).ToArray());
            answer["content"] = Content(folder, true);
            return answer;
        }
    }
}
