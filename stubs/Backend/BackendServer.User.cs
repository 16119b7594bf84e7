// Stand-in for the app's backend (the MobileAPI server): the profile of the signed-in user. GET /User
// answers the profile kept for the user whose token the request carries, or, before any edit, the one
// made from that user's entry in data/users.json; PUT /User/UpdateUser keeps the profile the app sends.
namespace MidaTo.Backend
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The user profile requests.
    /// </summary>
    public partial class BackendServer
    {
        #region User profile

        /// <summary>
        /// GET /User: the signed-in user's profile (UserProfile).
        /// </summary>
        [Route("GET", "/User")]
        private JsonNode GetUserProfile(string path, JsonNode body)
        {
            var user = RequestUser();
            var id = user["Id"]?.ToString();
            lock (gate)
            {
                var kept = (store[Key("/User")] as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(p => p["Id"]?.ToString() == id);
                if (kept != null)
                {
                    return kept.DeepClone();
                }
            }

            return new JsonObject
            {
                ["Id"] = id,
                ["Name"] = user["Name"]?.DeepClone(),
                ["Email"] = user["Email"]?.DeepClone(),
                ["LanguageCode"] = user["Language"]?.DeepClone(),
                ["Role"] = user["Role"]?.ToString(),
                ["DepartmentId"] = user["DepartmentId"]?.DeepClone() ?? 0,
            };
        }

        /// <summary>
        /// PUT /User/UpdateUser: keeps the profile the app sends for the signed-in user and answers it.
        /// </summary>
        [Route("PUT", "/User/UpdateUser")]
        private JsonNode UpdateUserProfile(string path, JsonNode body)
        {
            var profile = (JsonObject)body.DeepClone();

            // The profile belongs to the user who sends it, whatever id it carries.
            profile["Id"] = RequestUser()["Id"]?.ToString();
            lock (gate)
            {
                var list = store[Key("/User")] as JsonArray;
                if (list == null)
                {
                    list = new JsonArray();
                    store[Key("/User")] = list;
                }

                var old = list.OfType<JsonObject>().FirstOrDefault(p => p["Id"]?.ToString() == profile["Id"]?.ToString());
                if (old != null)
                {
                    list.Remove(old);
                }

                list.Add(profile.DeepClone());
                Save();
            }

            return profile;
        }

        /// <summary>
        /// The "User" entry in data/users.json of the user whose token the request carries.
        /// </summary>
        private JsonObject RequestUser()
        {
            var name = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>();
            return (JsonObject)users.First(u => string.Equals(u["Username"]?.ToString(), name, StringComparison.OrdinalIgnoreCase))["User"];
        }

        #endregion
    }
}
