// Stand-in for the app's backend (the MobileAPI server): a small ASP.NET Core server on 127.0.0.1.
// It knows its users from data/users.json, hands out tokens on POST /Authorize and renews them on
// GET /Authorize (the tokens are kept in the state folder, so a session outlives a restart), and keeps
// what is posted or put under each path, returning it on GET. Seed data for a path (data/Menu.json for
// /Menu, …) is returned until something is stored there; what is posted under a seeded list joins its seeded
// items. Nothing else is served.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// The backend replacement: users, tokens and a store of what the app sends.
    /// </summary>
    public partial class BackendServer
    {
        private readonly string dataFolder;
        private readonly string stateFile;
        private readonly string tokensFile;
        private readonly object gate = new object();
        private readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
        private JsonObject store = new JsonObject();
        private int nextId = 1;
        private WebApplication app;

        /// <summary>
        /// The request being answered by a [Route] method, for its headers and query.
        /// </summary>
        private static readonly System.Threading.AsyncLocal<HttpRequest> CurrentRequest = new System.Threading.AsyncLocal<HttpRequest>();

        /// <summary>
        /// Creates the server over a data folder (users.json and seed files) and a state folder where what is posted is kept.
        /// </summary>
        public BackendServer(string dataFolder, string stateFolder)
        {
            this.dataFolder = dataFolder;
            Directory.CreateDirectory(stateFolder);
            stateFile = Path.Combine(stateFolder, "store.json");
            tokensFile = Path.Combine(stateFolder, "tokens.json");
            if (File.Exists(tokensFile))
            {
                // Tokens handed out before a restart stay valid, as on the real server.
                foreach (var pair in JsonNode.Parse(File.ReadAllText(tokensFile)).AsObject())
                {
                    tokens[pair.Key] = pair.Value.ToString();
                }
            }

            if (File.Exists(stateFile))
            {
                store = JsonNode.Parse(File.ReadAllText(stateFile)) as JsonObject ?? new JsonObject();
                nextId = store.Select(p => p.Value).OfType<JsonArray>().SelectMany(a => a).OfType<JsonObject>()
                    .Select(IdOf).DefaultIfEmpty(0).Max() + 1;
            }
        }

        /// <summary>
        /// The address the server listens on, once started.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// The user names that hold a token the server has handed out (signed in and not renewed since).
        /// </summary>
        public IReadOnlyCollection<string> SignedInUsers => tokens.Values.Distinct().ToList();

        /// <summary>
        /// What has been stored under a path (without its query), or null.
        /// </summary>
        public JsonArray Stored(string path)
        {
            lock (gate)
            {
                return store[Key(path)]?.DeepClone() as JsonArray;
            }
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the given port (0 picks a free one).
        /// </summary>
        public async Task StartAsync(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            app = builder.Build();
            app.Run(HandleAsync);
            await app.StartAsync();
            Url = app.Urls.First();
        }

        /// <summary>
        /// Waits until the server is told to stop (Ctrl+C or a termination signal).
        /// </summary>
        public Task WaitForShutdownAsync()
        {
            return app.WaitForShutdownAsync();
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public async Task StopAsync()
        {
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }

        private async Task HandleAsync(HttpContext context)
        {
            var request = context.Request;
            var path = request.Path.Value ?? "/";
            string body;
            if (request.HasFormContentType)
            {
                // A multipart upload (a picture, a signature): its JSON part "metadata" is the body; the routes read the
                // files from CurrentRequest's Form.
                body = (await request.ReadFormAsync())["metadata"].ToString();
            }
            else
            {
                using (var reader = new StreamReader(request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
            }

            if (path.Equals("/Authorize", StringComparison.OrdinalIgnoreCase))
            {
                await AuthorizeAsync(context, body);
                return;
            }

            if (path.Equals("/Connection", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 200;
                return;
            }

            var route = FindRoute(request.Method, path);
            if (!tokens.ContainsKey(request.Headers["Token"].ToString()) && route?.IsDefined(typeof(OpenAttribute), false) != true)
            {
                await WriteAsync(context, 401, new JsonObject { ["Message"] = "Authorization has been denied for this request." });
                return;
            }

            if (route != null)
            {
                CurrentRequest.Value = request;
                context.Items["RawBody"] = body;
                JsonNode answer;
                try
                {
                    // A file's bytes (an upload's PUT) may be no JSON: the route reads them from RawBody.
                    JsonNode json = null;
                    try
                    {
                        json = string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body);
                    }
                    catch (JsonException) when (HttpMethods.IsPut(request.Method))
                    {
                    }

                    answer = (JsonNode)route.Invoke(this, new object[] { path, json });
                }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException is BadHttpRequestException refused)
                {
                    // A route refuses a request by throwing: its status, with the message the app shows (ResponseMessage).
                    await WriteAsync(context, refused.StatusCode, new JsonObject { ["Message"] = refused.Message });
                    return;
                }

                // A route answers 200 unless it sets another status (a creation's 201) in the context's Items["Status"].
                await WriteAsync(context, context.Items["Status"] as int? ?? 200, answer);
            }
            else if (HttpMethods.IsGet(request.Method))
            {
                await WriteAsync(context, 200, Read(path));
            }
            else if (HttpMethods.IsPost(request.Method) || HttpMethods.IsPut(request.Method))
            {
                await WriteAsync(context, 200, Keep(path, body));
            }
            else if (HttpMethods.IsDelete(request.Method))
            {
                Remove(path);
                await WriteAsync(context, 200, new JsonObject { ["Id"] = 1000 });
            }
            else
            {
                context.Response.StatusCode = 405;
            }
        }

        private async Task AuthorizeAsync(HttpContext context, string body)
        {
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>().ToList();
            JsonObject user = null;
            if (HttpMethods.IsPost(context.Request.Method))
            {
                var login = string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body) as JsonObject;
                var name = login?["Username"]?.ToString();
                var password = login?["Password"]?.ToString();
                user = users.FirstOrDefault(u => string.Equals(u["Username"]?.ToString(), name, StringComparison.OrdinalIgnoreCase)
                    && PasswordOf(u) == password);
                if (user == null)
                {
                    // A refused log-in answers 400 with the message the app shows (ResponseMessage).
                    await WriteAsync(context, 400, new JsonObject { ["Message"] = "The user name or password is incorrect." });
                    return;
                }
            }
            else
            {
                var old = context.Request.Query["token"].ToString();
                var other = context.Request.Query["userName"].ToString();
                if (context.Request.Query.ContainsKey("userName") && tokens.TryGetValue(context.Request.Headers["Token"].ToString(), out var caller))
                {
                    // The signed-in user asks for a session as another user (change of company, super-user).
                    user = SwitchTo(users, caller, other);
                    if (user == null)
                    {
                        await WriteAsync(context, 400, new JsonObject { ["Message"] = "You cannot sign in as this user." });
                        return;
                    }
                }
                else if (!tokens.TryGetValue(old, out var name))
                {
                    await WriteAsync(context, 401, new JsonObject { ["Message"] = "Invalid token." });
                    return;
                }
                else
                {
                    user = users.First(u => u["Username"]?.ToString() == name);
                }
            }

            var token = user["Token"]?.ToString() ?? Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            tokens[token] = user["Username"].ToString();
            SaveTokens();
            await WriteAsync(context, 200, SessionOf(user, token));
        }

        /// <summary>
        /// The user object that a log-in answers: the user's entry with the token, without its name and password.
        /// </summary>
        private JsonObject SessionOf(JsonObject user, string token)
        {
            var result = (JsonObject)user.DeepClone();
            result.Remove("Password");
            result.Remove("Username");
            result["Token"] = token;
            result["WorkhourSuggestion"] = WorkhourSuggestionOf(user["Username"].ToString());
            return result;
        }

        /// <summary>
        /// The method that answers a request in its own way: one marked [Route(method, path)], where a path
        /// segment "*" matches any one segment. Such a method takes (string path, JsonNode body) and returns the answer.
        /// </summary>
        private static System.Reflection.MethodInfo FindRoute(string method, string path)
        {
            var segments = path.TrimEnd('/').Split('/');
            foreach (var candidate in typeof(BackendServer).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                foreach (RouteAttribute route in candidate.GetCustomAttributes(typeof(RouteAttribute), false))
                {
                    var pattern = route.Path.TrimEnd('/').Split('/');
                    if (string.Equals(route.Method, method, StringComparison.OrdinalIgnoreCase) && pattern.Length == segments.Length
                        && pattern.Zip(segments).All(p => p.First == "*" || string.Equals(p.First, p.Second, StringComparison.OrdinalIgnoreCase)))
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        private JsonNode Read(string path)
        {
            lock (gate)
            {
                if (store[Key(path)] is JsonArray kept)
                {
                    return kept.DeepClone();
                }

                // "/Projects/5" is item 5 of what is kept under "/Projects" (or, when none is, its seed file).
                var slash = path.LastIndexOf('/');
                var seeded = File.Exists(SeedFile(path));
                if (slash > 0 && int.TryParse(path[(slash + 1)..], out var id) && store[Key(path[..slash])] is JsonArray parent
                    && (parent.OfType<JsonObject>().Any(o => IdOf(o) == id) || !seeded))
                {
                    return parent.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id)?.DeepClone();
                }
            }

            var seed = SeedFile(path);
            return File.Exists(seed) ? JsonNode.Parse(File.ReadAllText(seed)) : new JsonArray();
        }

        private JsonNode Keep(string path, string body)
        {
            return Keep(path, string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body));
        }

        /// <summary>
        /// The seed file of a path: "/V2/Orders" is data/V2/Orders.json.
        /// </summary>
        private string SeedFile(string path)
        {
            return Path.Combine(dataFolder, path.Trim('/').Replace('/', Path.DirectorySeparatorChar) + ".json");
        }

        /// <summary>
        /// Keeps an item under a path: an object gets the next id unless it has one, and replaces the item of that id.
        /// The first item kept under a seeded list joins the seeded items, and new ids go past theirs.
        /// </summary>
        private JsonNode Keep(string path, JsonNode item)
        {
            lock (gate)
            {
                var list = store[Key(path)] as JsonArray;
                if (list == null)
                {
                    var seed = SeedFile(path);
                    list = (File.Exists(seed) ? JsonNode.Parse(File.ReadAllText(seed)) : null) as JsonArray ?? new JsonArray();
                    nextId = list.OfType<JsonObject>().Select(IdOf).Append(nextId - 1).Max() + 1;
                    store[Key(path)] = list;
                }

                if (item is JsonObject obj)
                {
                    var id = IdOf(obj);
                    if (id <= 0)
                    {
                        id = nextId++;
                        obj["Id"] = id;
                    }

                    var old = list.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id);
                    if (old != null)
                    {
                        list.Remove(old);
                    }
                }

                list.Add(item?.DeepClone());
                Save();
                Changed(path);
                return item;
            }
        }

        /// <summary>
        /// Marks a method that answers one kind of request, e.g. [Route("POST", "/WorkHour")].
        /// </summary>
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
        private sealed class RouteAttribute : Attribute
        {
            public RouteAttribute(string method, string path)
            {
                Method = method;
                Path = path;
            }

            public string Method { get; }

            public string Path { get; }
        }

        /// <summary>
        /// Marks a route that answers without a token (a request the app sends before log-in).
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        private sealed class OpenAttribute : Attribute
        {
        }

        private void Remove(string path)
        {
            lock (gate)
            {
                var slash = path.LastIndexOf('/');
                if (slash > 0 && int.TryParse(path[(slash + 1)..], out var id) && store[Key(path[..slash])] is JsonArray parent)
                {
                    var old = parent.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id);
                    parent.Remove(old);
                    Save();
                    Changed(path);
                }
            }
        }

        private void SaveTokens()
        {
            lock (gate)
            {
                var all = new JsonObject();
                foreach (var pair in tokens)
                {
                    all[pair.Key] = pair.Value;
                }

                File.WriteAllText(tokensFile, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        private void Save()
        {
            File.WriteAllText(stateFile, store.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        private static int IdOf(JsonObject o)
        {
            var id = o["Id"];
            return id != null && id.GetValueKind() == JsonValueKind.Number ? (int)double.Parse(id.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture) : 0;
        }

        private static string Key(string path)
        {
            return path.TrimEnd('/').ToLowerInvariant();
        }

        private static async Task WriteAsync(HttpContext context, int status, JsonNode node)
        {
            context.Response.StatusCode = status;
            if (status == 200 && context.Items["RawAnswer"] is { } raw)
            {
                // A file's content (a download, a file of data/files) goes as it is.
                context.Response.ContentType = "application/octet-stream";
                await context.Response.Body.WriteAsync(raw as byte[] ?? Encoding.UTF8.GetBytes((string)raw));
                return;
            }

            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(node?.ToJsonString() ?? "null");
        }
    }
}
