/*
 * Error body from the server: a message plus an exception message.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
    public class ResponseMessage
    {

        public ResponseMessage()
        { }
 
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "ExceptionMessage")]
        public string ExceptionMessage { get; set; }


    }
}
