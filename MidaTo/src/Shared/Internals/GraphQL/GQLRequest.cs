/*
 * Wraps one GraphQL query or mutation sent to the BFF endpoint. The constructor reads the
 * operation name from the query text and builds the JSON body once; ExecuteAsync gets a bearer
 * token, posts the body and maps the reply to a ServerResponse status. Tokens live in Settings: a
 * Login request sends the Smart API token, every other request sends the cached BFF token, and a
 * missing or rejected BFF token is renewed by running a nested Login request.
 */
using Newtonsoft.Json;
using MidaTo.Geopositioning.Models;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Results.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals.GraphQL {
    public class GQLRequest {
        private readonly string _query;
        private readonly object _variables;
        private readonly string _operationName;
        private readonly string _request;

        /// <summary>
        /// The operation name is read first because GenerateRequest puts it in the body; a query
        /// without a recognisable name throws FormatException here.
        /// </summary>
        public GQLRequest(string query, object variables = null) {
            _query = query;
            _variables = variables;
            _operationName = GetOperationName();
            _request = GenerateRequest();
        }

        public async Task<ServerResponse> ExecuteAsync() {
            var tokenResult = await GetTokenAsync();
            // Without a usable token nothing is sent; the caller just gets Unauthorized.
            if (tokenResult.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(tokenResult.Token)) {
                return new ServerResponse { StatusCode = HttpStatusCode.Unauthorized };
            }
            string token = tokenResult.Token;
            var headers = new Dictionary<string, string> {
                { "Origin", Settings.Instance.WebUrl },
                { "Authorization", "Bearer " + token }
            };
            ServerResponse response = await RequestSender.SendPostPutRequest(
                    Settings.Instance.BffUrl,
                    HttpMethod.Post,
                    true,
                    _request,
                    false,
                    "application/json",
                    headers,
                    RequestPriority.Bff
            );
            return await CheckResponseAsync(response);
        }

        /// <summary>
        /// Order matters: a body that does not parse is BadRequest even on HTTP 200, an OK reply
        /// without errors passes through unchanged, and a failing reply without an errors list is
        /// also BadRequest.
        /// </summary>
        private async Task<ServerResponse> CheckResponseAsync(ServerResponse response) {
            GQLResponse<object> parsedResponse;
            try {
                parsedResponse = JsonConvert.DeserializeObject<GQLResponse<object>>(response.Content);
            } catch (Exception e) {
                Console.WriteLine("Failed to deserialize GQL response: " + e.Message);
                return new ServerResponse { StatusCode = HttpStatusCode.BadRequest };
            }
            if (response.StatusCode == HttpStatusCode.OK && parsedResponse?.Errors == null) {
                return response;
            }
            if (parsedResponse?.Errors == null) {
                return new ServerResponse { StatusCode = HttpStatusCode.BadRequest };
            }
            // On UNAUTHENTICATED the token is renewed and the call answers Unauthorized, so the
            // caller must retry itself. Login is excluded so a failing login cannot trigger
            // another login.
            if (parsedResponse.Errors.Any(error => error.Extensions.Code == GQLErrorExtensionCode.UNAUTHENTICATED) && _operationName != "Login") {
                await RenewTokenAsync();
                return new ServerResponse { StatusCode = HttpStatusCode.Unauthorized };
            }
            // A BAD_USER_INPUT error flagged PermissionDenied becomes Forbidden; every other error
            // list is logged and becomes BadRequest.
            if (parsedResponse.Errors.Any(error => error.Extensions.Code == GQLErrorExtensionCode.BAD_USER_INPUT && error.Extensions.Error == "PermissionDenied")) {
                return new ServerResponse { StatusCode = HttpStatusCode.Forbidden };
            }
            Console.WriteLine("GraphQL error: " + parsedResponse.ErrorsToString());
            return new ServerResponse { StatusCode = HttpStatusCode.BadRequest };
        }

        /// <summary>
        /// Login must send the Smart API token itself, which also keeps renewal from recursing
        /// without end.
        /// </summary>
        private async Task<TokenObject> GetTokenAsync() {
            if (_operationName == "Login") {
                return new TokenObject { StatusCode = HttpStatusCode.OK, Token = Settings.Instance.Token };
            }
            return Settings.Instance.BffToken == null 
                ? await RenewTokenAsync() 
                : new TokenObject { StatusCode = HttpStatusCode.OK, Token = Settings.Instance.BffToken };
        }

        /// <summary>
        /// Runs a nested Login request whose scope asks for MidaTo and DocumentCenter; on success
        /// the new BFF token replaces the cached one in Settings, otherwise the result is
        /// Unauthorized and the cache is left as it was.
        /// </summary>
        private async Task<TokenObject> RenewTokenAsync() {
            var variables = new GQLLoginVariables {
                Token = Settings.Instance.Token,
                Scope = new List<GQLLoginScope> {
                    GQLLoginScope.MidaTo,
                    GQLLoginScope.DocumentCenter
                }
            };
            var tokenRequest = new GQLRequest(AuthorizationQueries.GET_BFF_TOKEN, variables);
            var tokenResponse = await tokenRequest.ExecuteAsync();
            var parsedResponse = tokenResponse.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<GQLResponse<GQLLoginWrapper>>(tokenResponse.Content) : null;
            if (tokenResponse.StatusCode != HttpStatusCode.OK || parsedResponse?.Data?.Login == null) {
                Console.WriteLine("Error: Could not get BFF token");
                return new TokenObject { StatusCode = HttpStatusCode.Unauthorized };
            }
            Settings.Instance.BffToken = parsedResponse.Data.Login.Token;
            return new TokenObject { StatusCode = HttpStatusCode.OK, Token = Settings.Instance.BffToken };
        }

        private string GenerateRequest() {
            if (_query == null) {
                throw new ArgumentException("Query cannot be null");
            }
            // Collapses runs of two or more whitespace characters into one space, so "query X {\n
            // self" becomes "query X { self"; a lone space or newline is kept.
            string formattedQuery = Regex.Replace(_query.Trim(), @"\s{2,}", " ");
            // Without variables only the query is sent; operationName goes out only alongside
            // variables.
            return _variables == null 
                ? JsonConvert.SerializeObject(new { query = formattedQuery })
                : JsonConvert.SerializeObject(new { query = formattedQuery, variables = _variables, operationName = _operationName });
        }

        private string GetOperationName() {
            // Takes the word after "query " or "mutation " that is followed by "(" or " {":
            // "mutation Login($token..." gives "Login", and "query CheckToken {" gives
            // "CheckToken".
            var match = Regex.Match(_query, @"(query|mutation) (?<operationName>\w*)(\(| \{)");
            if (match.Success) {
                return match.Groups["operationName"].Value;
            }
            throw new FormatException("Invalid query string");
        }
    }
}
