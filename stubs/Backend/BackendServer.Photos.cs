// Stand-in for the app's backend (the MobileAPI server), the pictures of one item: GET /Picture/{id}?type= answers the
// addresses of the pictures kept by PUT /Picture/v2 (BackendServer.Pictures.cs) with that type whose ids name the
// item (OnlineDataManager.GetImages reads a list of URL strings), oldest first.
namespace MidaTo.Backend
{
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The pictures of one item.
    /// </summary>
    public partial class BackendServer
    {
        #region Photos

        /// <summary>
        /// GET /Picture/{id}?type=: the URLs of the item's pictures of that type.
        /// </summary>
        [Route("GET", "/Picture/*")]
        private JsonNode GetItemPictures(string path, JsonNode body)
        {
            var id = int.Parse(path.TrimEnd('/').Split('/').Last(), CultureInfo.InvariantCulture);
            var type = CurrentRequest.Value.Query["type"].ToString();
            var urls = (Stored("/Picture") ?? new JsonArray()).OfType<JsonObject>()
                .Where(p => p["Type"]?.ToString() == type && (p["Ids"] as JsonArray)?.Any(i => i?.GetValue<int>() == id) == true)
                .Select(p => (JsonNode)JsonValue.Create(p["Url"]?.ToString()));
            return new JsonArray(urls.ToArray());
        }

        #endregion
    }
}
