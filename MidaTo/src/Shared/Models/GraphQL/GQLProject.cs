/*
 * Holds a project's hash id and its document-center root id.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLProject
    {
        public string HashId { get; set; }

        public string DocumentCenterRootId { get; set; }
    }
}
