// Stand-in for the app's backend (the MobileAPI server) and its SMS gateway: password recovery before log-in.
// POST /PasswordRecovery makes a code for a known user, keeps it and "sends" it by writing it to the log;
// PUT /PasswordRecovery with the right code makes a new password, keeps it (it outranks the one in
// data/users.json on the next log-in) and sends that the same way; a wrong code is refused.
// PUT /UserPassword/UpdatePassword with the signed-in user's password as the old one keeps the new one the same way
// and answers the user object, as a log-in does; a wrong old password is refused.
// GET /Authorize?userName=… (with the signed-in user's token) hands out a session as another user: one of
// the user's LinkedUsers (change of company), or, for a user marked "SuperUser" in data/users.json, any user
// of the same company (impersonation). GET /UserMenu offers "Change company" only to a user with linked
// users and "Super user" only to a super-user and the users it acts as; GET /Menu only the groups of the user's
// company where data/users.json lists them ("MenuGroups"). It also stands in for the developer
// portal's list of environments (GET /environments.json, data/environments.json), whose addresses it gives
// as paths on itself.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The sign-in requests beyond the plain log-in.
    /// </summary>
    public partial class BackendServer
    {
        #region Password recovery

        /// <summary>
        /// POST /PasswordRecovery {"UserName"}: makes an SMS code for the user and writes the SMS to the log.
        /// </summary>
        [Route("POST", "/PasswordRecovery")]
        [Open]
        private JsonNode RequestRecoveryCode(string path, JsonNode body)
        {
            var name = UserEntry(body?["UserName"]?.ToString())?["Username"]?.ToString()
                ?? throw new BadHttpRequestException("There is no user with this user name.");
            var code = Random.Shared.Next(100000, 1000000).ToString();
            KeepRecovery(name, new JsonObject { ["UserName"] = name, ["Code"] = code });
            Console.WriteLine($"SMS to {name}: your code to restore the password is {code}");
            return new JsonObject { ["Message"] = "The code is sent by SMS." };
        }

        /// <summary>
        /// PUT /PasswordRecovery {"UserName", "Code"}: with the code last sent to the user, makes a new password
        /// and writes the SMS with it to the log; any other code is refused.
        /// </summary>
        [Route("PUT", "/PasswordRecovery")]
        [Open]
        private JsonNode RecoverPassword(string path, JsonNode body)
        {
            var name = UserEntry(body?["UserName"]?.ToString())?["Username"]?.ToString();
            var code = body?["Code"]?.ToString();
            if (name == null || string.IsNullOrEmpty(code) || Recovery(name)?["Code"]?.ToString() != code)
            {
                throw new BadHttpRequestException("The SMS code is wrong.");
            }

            var password = "pw" + Random.Shared.Next(100000, 1000000);
            KeepRecovery(name, new JsonObject { ["UserName"] = name, ["Password"] = password });
            Console.WriteLine($"SMS to {name}: your new password is {password}");
            return new JsonObject { ["Message"] = "The new password is sent by SMS." };
        }

        /// <summary>
        /// PUT /UserPassword/UpdatePassword {"OldPassword", "NewPassword"}: with the signed-in user's password as the old
        /// one, keeps the new one (and the request under its path, as any put) and answers the user object with the same
        /// token; any other old password is refused.
        /// </summary>
        [Route("PUT", "/UserPassword/UpdatePassword")]
        private JsonNode UpdatePassword(string path, JsonNode body)
        {
            var token = CurrentRequest.Value.Headers["Token"].ToString();
            var user = UserEntry(tokens[token]);
            var name = user["Username"].ToString();
            if (PasswordOf(user) != body?["OldPassword"]?.ToString())
            {
                throw new BadHttpRequestException("The old password is wrong.");
            }

            KeepRecovery(name, new JsonObject { ["UserName"] = name, ["Password"] = body["NewPassword"]?.ToString() });
            Keep(path, body);
            return SessionOf(user, token);
        }

        /// <summary>
        /// The user's password: the one last made by password recovery or a change, else the one in data/users.json.
        /// </summary>
        private string PasswordOf(JsonObject user)
        {
            return Recovery(user["Username"]?.ToString())?["Password"]?.ToString() ?? user["Password"]?.ToString();
        }

        /// <summary>
        /// What password recovery keeps for a user (its code, or the new password), or null.
        /// </summary>
        private JsonObject Recovery(string name)
        {
            lock (gate)
            {
                return (store[Key("/PasswordRecovery")] as JsonArray)?.OfType<JsonObject>()
                    .FirstOrDefault(r => string.Equals(r["UserName"]?.ToString(), name, StringComparison.OrdinalIgnoreCase))?.DeepClone() as JsonObject;
            }
        }

        private void KeepRecovery(string name, JsonObject recovery)
        {
            lock (gate)
            {
                var list = store[Key("/PasswordRecovery")] as JsonArray;
                if (list == null)
                {
                    list = new JsonArray();
                    store[Key("/PasswordRecovery")] = list;
                }

                var old = list.OfType<JsonObject>().FirstOrDefault(r => r["UserName"]?.ToString() == name);
                if (old != null)
                {
                    list.Remove(old);
                }

                list.Add(recovery);
                Save();
            }
        }

        /// <summary>
        /// The entry in data/users.json with the given user name, or null.
        /// </summary>
        private JsonObject UserEntry(string name)
        {
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>();
            return users.FirstOrDefault(u => string.Equals(u["Username"]?.ToString(), name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Change of company and super-user

        /// <summary>
        /// The users.json entry that the signed-in user <paramref name="caller"/> may have a session as: a linked
        /// user, or for a super-user one of its company, which then gets the token made here. Null when not allowed.
        /// </summary>
        private JsonObject SwitchTo(List<JsonObject> users, string caller, string other)
        {
            var from = users.First(u => string.Equals(u["Username"]?.ToString(), caller, StringComparison.OrdinalIgnoreCase));
            var to = users.FirstOrDefault(u => string.Equals(u["Username"]?.ToString(), other, StringComparison.OrdinalIgnoreCase));
            if (to == null)
            {
                return null;
            }

            if ((from["LinkedUsers"] as JsonArray)?.OfType<JsonObject>().Any(l => string.Equals(l["UserName"]?.ToString(), other, StringComparison.OrdinalIgnoreCase)) == true)
            {
                return to;
            }

            if (IsSuperUser(from) && to["Company"]?["Id"]?.ToString() == from["Company"]?["Id"]?.ToString())
            {
                var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                Keep("/SuperUser/Impersonations", new JsonObject { ["Token"] = token, ["By"] = from["Username"]?.ToString() });
                var acting = (JsonObject)to.DeepClone();
                acting["Token"] = token;
                return acting;
            }

            return null;
        }

        /// <summary>
        /// GET /UserMenu: the items of data/UserMenu.json that the signed-in user may use.
        /// </summary>
        [Route("GET", "/UserMenu")]
        private JsonNode GetUserMenu(string path, JsonNode body)
        {
            var token = CurrentRequest.Value.Headers["Token"].ToString();
            var user = UserEntry(tokens[token]);
            bool impersonating;
            lock (gate)
            {
                impersonating = (store[Key("/SuperUser/Impersonations")] as JsonArray)?.OfType<JsonObject>().Any(i => i["Token"]?.ToString() == token) == true;
            }

            var menu = (JsonObject)Read(path);
            var items = (JsonArray)menu["Instances"];
            foreach (var item in items.OfType<JsonObject>().ToList())
            {
                var icon = item["IconName"]?.ToString() ?? string.Empty;
                if ((icon.StartsWith("changecompany", StringComparison.OrdinalIgnoreCase) && !(user["LinkedUsers"] is JsonArray { Count: > 1 }))
                    || (IdOf(item) == int.MaxValue && !IsSuperUser(user) && !impersonating))
                {
                    items.Remove(item);
                }
            }

            return menu;
        }

        /// <summary>
        /// GET /Menu: the groups of data/Menu.json, only those of the company's "MenuGroups" (in data/users.json) where it lists them.
        /// </summary>
        [Route("GET", "/Menu")]
        private JsonNode GetMenu(string path, JsonNode body)
        {
            var menu = (JsonObject)Read(path);
            if (UserEntry(tokens[CurrentRequest.Value.Headers["Token"].ToString()])["Company"]?["MenuGroups"] is JsonArray groups)
            {
                var items = (JsonArray)menu["Instances"];
                foreach (var item in items.OfType<JsonObject>().Where(i => !groups.Any(g => (int)g == IdOf(i))).ToList())
                {
                    items.Remove(item);
                }
            }

            return menu;
        }

        /// <summary>
        /// GET /environments.json: the servers of data/environments.json, their addresses (paths there) on this server.
        /// </summary>
        [Route("GET", "/environments.json")]
        [Open]
        private JsonNode GetEnvironments(string path, JsonNode body)
        {
            var self = CurrentRequest.Value.Scheme + "://" + CurrentRequest.Value.Host;
            var environments = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "environments.json"))).AsArray();
            foreach (var urls in environments.Select(e => e["urls"]).OfType<JsonObject>())
            {
                foreach (var key in urls.Select(u => u.Key).ToList())
                {
                    urls[key] = self + urls[key];
                }
            }

            return environments;
        }

        private static bool IsSuperUser(JsonObject user)
        {
            return user["SuperUser"]?.GetValueKind() == System.Text.Json.JsonValueKind.True;
        }

        #endregion
    }
}
