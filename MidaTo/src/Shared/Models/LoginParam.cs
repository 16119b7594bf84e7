/*
 * Carries the username, password and integration token for a login as one object; the constructor
 * just assigns the three values.
 */
using SQLite;

namespace MidaTo.Shared.Models
{
    public class LoginParam
    {
        public LoginParam(string username, string password, string integrationToken)
        {
            Username = username;
            Password = password;
            IntegrationToken = integrationToken;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string IntegrationToken { get; set; }
    }
}
