/*
 * Bundles an outgoing HTTP request with its priority, options and a TaskCompletionSource that the
 * caller awaits for the ServerResponse.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MidaTo.Shared.Models
{
    public class RequestContainer
    {
        /// <summary>
        /// Defaults to normal priority with all options off and no extra headers.
        /// </summary>
        public RequestContainer()
        {
			Priority = RequestPriority.Normal;
			NeedRawBytes = false;
			Authenticate = false;
            UseIntegrationToken = false;
			AdditionalHeaders = null;
        }

        public RequestPriority Priority { get; set; }
        public HttpRequestMessage Request { get; set; }
        public TaskCompletionSource<ServerResponse> CompletionSource { get; set; }

        /// <summary>
        /// Only code in the same assembly can set these option flags.
        /// </summary>
        public bool NeedRawBytes { get; internal set; }
        public bool Authenticate { get; internal set; }
        public bool UseIntegrationToken { get; internal set; }
        public Dictionary<string, string> AdditionalHeaders { get; internal set; }

        /// <summary>
        /// Ingen annen system-vedlikehodld header blir lagt til request
        /// </summary>
        public bool SkipSystemHeaders { get; set; }
	}
}
