/*
 * Exposes the response field "latestDocument" as Data, stored in the inherited GQLData<T>.Data.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class DocumentData<T> : GQLData<T>
    {
        [JsonProperty("latestDocument")]
        public override T Data
        {
            get { return base.Data; }
            set { base.Data = value; }
        }
    }
}
