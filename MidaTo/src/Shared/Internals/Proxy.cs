using System;
using System.Net;

namespace MidaTo.Shared.Internals
{
    /// <summary>
    /// Sends every request to one fixed proxy, whatever the destination.
    /// </summary>
    public class Proxy : IWebProxy
    {
        private readonly Uri _proxyUri;

        public ICredentials Credentials { get; set; }

        public Proxy(Uri proxyUri)
        {
            _proxyUri = proxyUri;
        }

        public Uri GetProxy(Uri destination) => _proxyUri;

        /// <summary>
        /// No host is ever bypassed.
        /// </summary>
        public bool IsBypassed(Uri host) => false; // Return false to force all requests to use the proxy
    }
}
