/*
 * Forms a GraphQL response envelope: a data payload of type T plus a list of errors. Each error
 * carries a message and extensions holding an error string and a code. GQLData<T> makes Data
 * virtual so subclasses can bind it under a different JSON name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLResponse<T> : IGraphQLable<T> 
    {
        [JsonProperty("data")]
        public T Data { get; set; }

        public List<GQLError> Errors { get; set; }

        public string ErrorsToString()
        {
            // Produces one line per error, such as "Message: X, Code: Y", joined by newlines.
            // Errors and every Extensions must be non-null, or this throws.
            return String.Join("\n", Errors.Select(error => String.Format("Message: {0}, Code: {1}", error.Message, error.Extensions.Code)));
        }
    }

    public class GQLData<T> {

        public virtual T Data { get; set; }
    }

    /// <summary>
    /// https://spec.graphql.org/June2018/#sec-Errors
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLError
    {
        public string Message { get; set; }

        public GQLErrorExtensions Extensions { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLErrorExtensions {
        public string Error { get; set; }

        public GQLErrorExtensionCode Code { get; set; }
    }

}
