/*
 * Contract carrying a settable HttpStatusCode.
 */
using System.Net;

namespace MidaTo.Shared.Models
{
    public interface IServerResponse
    {
        HttpStatusCode StatusCode { get; set; }
    }
}
