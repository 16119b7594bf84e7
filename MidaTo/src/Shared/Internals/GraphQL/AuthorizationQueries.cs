namespace MidaTo.Shared.Internals.GraphQL {
    /// <summary>
    /// Queries to authorize a Smart Server token and check validity.
    /// </summary>
    public class AuthorizationQueries {
        /// <summary>
        /// Query for getting a BFF token from a Smart API token.
        /// </summary>
        public const string GET_BFF_TOKEN = @"
          mutation Login($token: String!, $scope: [Scope!]) {
            login: loginWithSmartApiToken(token: $token, scope: $scope) {
              token
            }
          }
        ";
        /// <summary>
        /// Query to check whether a token is valid.
        /// </summary>
        public const string CHECK_TOKEN = @"
          query CheckToken {
            self {
              id
              name
              role
            }
          }
        ";
    }
}
