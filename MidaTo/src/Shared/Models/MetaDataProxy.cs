/*
 * Plain transfer form of metadata: url, status and type, all settable.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
    public class MetaDataProxy
    {
        public MetaDataProxy()
        {
        }

        public string Url { get; set; }
        public MetaDataStatus MetaStatus { get; set; }

        [JsonProperty("Type")] // Ignore readonly property on server/openapi/web
        public MetaDataType MetaType { get; set; }
    }
}
