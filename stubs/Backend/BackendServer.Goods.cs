// Stand-in for the app's backend (the MobileAPI server), goods registrations: POST/PUT /Transportations,
// /GoodsProductions and /GoodsConsumptions keep the registration the app writes (GoodsTransportationWriter,
// GoodsProductionsWriter, GoodsConsumptionsWriter) and answer SaveGoodsRegistrationResult {Id: 1000, Message,
// Result: [{Id}]}, the id it is kept under. The offline sync replays its queue through these.
// GET /Goods/HasBarcode answers a bare true/false (OnlineDataManager.GetCompanyHasBarcode bool.Parses the body).
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The goods registrations.
    /// </summary>
    public partial class BackendServer
    {
        #region Goods

        /// <summary>
        /// Keeps a goods registration (new on POST, changed on PUT) under its path and answers the save result.
        /// </summary>
        [Route("POST", "/Transportations")]
        [Route("PUT", "/Transportations")]
        [Route("POST", "/GoodsProductions")]
        [Route("PUT", "/GoodsProductions")]
        [Route("POST", "/GoodsConsumptions")]
        [Route("PUT", "/GoodsConsumptions")]
        private JsonNode SaveGoodsRegistration(string path, JsonNode body)
        {
            var kept = Keep(path, body?.DeepClone() ?? new JsonObject()) as JsonObject;
            return new JsonObject
            {
                ["Id"] = 1000,
                ["Message"] = null,
                ["Result"] = new JsonArray(new JsonObject { ["Id"] = kept?["Id"]?.DeepClone() }),
            };
        }

        /// <summary>
        /// GET /Goods/HasBarcode: whether any goods item kept (or seeded) under /Goods has a barcode.
        /// </summary>
        [Route("GET", "/Goods/HasBarcode")]
        private JsonNode GetCompanyHasBarcode(string path, JsonNode body)
        {
            var goods = Read("/Goods") as JsonArray ?? new JsonArray();
            return JsonValue.Create(goods.OfType<JsonObject>().Any(g => !string.IsNullOrEmpty(g["Barcode"]?.ToString())));
        }

        #endregion
    }
}
