// Stand-in for the app's backend (the MobileAPI server): company news. GET /CompanyNews lists the
// articles (seed data/CompanyNews.json, or what is kept there); GET /CompanyNews/{id} answers one article of that list.
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The company news articles.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// One article of the company news list, by its id (the last path segment).
        /// </summary>
        [Route("GET", "/CompanyNews/*")]
        private JsonNode ReadCompanyNewsArticle(string path, JsonNode body)
        {
            int.TryParse(path.TrimEnd('/').Split('/').Last(), out var id);
            return (Read("/CompanyNews") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id)?.DeepClone();
        }
    }
}
