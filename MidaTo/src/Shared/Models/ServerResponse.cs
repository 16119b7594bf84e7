/*
 * Text body and HTTP status code of a server reply.
 */
using System.Net;

namespace MidaTo.Shared.Models
{
    public class ServerResponse: IServerResponse
    {

        public ServerResponse() {
        }

        public string Content { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }
}
