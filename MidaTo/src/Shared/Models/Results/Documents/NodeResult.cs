/*
 * Returns document-tree data in one shape for several replies: a node list, a single folder, a
 * file or a generic node, plus a Success flag. Only Items is pre-filled, with an empty list.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Shared.Models.Results.Documents
{
    public class NodeResult : BaseResult
    {
        public NodeResult()
        {
            Items = new List<GQLNode>();
        }

        // Folder list
        public List<GQLNode> Items { get; set; }

        // Single folder
        public GQLFolder Folder { get; set; }

        // File
        public GQLFile File { get; set; }

        public GQLNode Node { get; set; }

        public bool Success { get; set; }
    }
}
