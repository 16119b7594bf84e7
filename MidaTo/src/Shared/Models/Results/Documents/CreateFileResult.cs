/*
 * Models a GraphQL createFile reply: the wrapper maps the createFile field, GQLCreateFile reads
 * id, fileId and uploadUrl through camel-case naming, and CreateFileResult hands that object on in
 * a BaseResult.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.Results.Documents
{
    public class CreateFileResult : BaseResult
    {
        public GQLCreateFile CreateFile { get; set; }
    }

    public class GQLCreateFileWrapper
    {
        [JsonProperty("createFile")]
        public GQLCreateFile CreateFile { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLCreateFile
    {
        public string Id { get; set; }

        public string FileId { get; set; }

        public string UploadUrl { get; set; }
    }
}
