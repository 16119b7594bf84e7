// Stand-in for the app's backend (the MobileAPI server), the pictures of one item: GET /Picture/{id}?type= answers the
// addresses of the pictures kept by PUT /Picture/v2 (BackendServer.Pictures.cs) with that type whose ids name the
// item (OnlineDataManager.GetImages reads a list of URL strings), oldest first. A tool's last picture (type 20) is its
// PictureUrl (BackendServer.Tools.cs).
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
            var urls = ItemPictureUrls(CurrentRequest.Value.Query["type"].ToString(), id);
            return new JsonArray(urls.Select(u => (JsonNode)JsonValue.Create(u)).ToArray());
        }

        /// <summary>
        /// The URLs of the kept pictures of that type whose ids name the item, oldest first.
        /// </summary>
        private System.Collections.Generic.List<string> ItemPictureUrls(string type, int id)
        {
            return (Stored("/Picture") ?? new JsonArray()).OfType<JsonObject>()
                .Where(p => p["Type"]?.ToString() == type && (p["Ids"] as JsonArray)?.Any(i => i?.GetValue<int>() == id) == true)
                .Select(p => p["Url"]?.ToString()).ToList();
        }

        #endregion
    }
}
