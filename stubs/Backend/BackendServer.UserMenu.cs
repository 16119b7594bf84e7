// Stand-in for the app's backend (the MobileAPI server): what the user menu's pages read beyond the general
// store. GET /MidaToNews lists the vendor's articles (seed data/MidaToNews.json, or what is kept there);
// GET /MidaToNews/{id} answers one article of that list. GET /User/GetPrivacyPolicy?language=… answers the
// address of the privacy policy in that language (data/PrivacyPolicy.json, by culture name, else by its language
// part, else English).
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The user menu's requests: MidaTo news, privacy policy, …
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// One article of the MidaTo news list, by its id (the last path segment).
        /// </summary>
        [Route("GET", "/MidaToNews/*")]
        private JsonNode ReadMidaToNewsArticle(string path, JsonNode body)
        {
            int.TryParse(path.TrimEnd('/').Split('/').Last(), out var id);
            return (Read("/MidaToNews") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id)?.DeepClone();
        }

        /// <summary>
        /// The address of the privacy policy in the language the app asks for, as a JSON string.
        /// </summary>
        [Route("GET", "/User/GetPrivacyPolicy")]
        private JsonNode GetPrivacyPolicy(string path, JsonNode body)
        {
            var language = CurrentRequest.Value.Query["language"].ToString();
            var addresses = (JsonObject)Read("/PrivacyPolicy");
            return (addresses[language] ?? addresses[language.Split('-')[0]] ?? addresses["en"]).DeepClone();
        }
    }
}
