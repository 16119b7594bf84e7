/*
 * Two network connection states; Lost comes first, so it is the zero default value.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.Internals
{
    /// <summary>
    /// Network connection state.
    /// </summary>
    public enum ConnectionStatus
    {
		Lost,
		Active
    }
}
