// Stand-in for the app's backend (the MobileAPI server), goods registrations: POST/PUT /Transportations,
// /GoodsProductions and /GoodsConsumptions keep the registration the app writes (GoodsTransportationWriter,
// GoodsProductionsWriter, GoodsConsumptionsWriter) and answer SaveGoodsRegistrationResult {Id: 1000, Message,
// Result: [{Id}]}, the id it is kept under. The offline sync replays its queue through these.
namespace MidaTo.Backend
{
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

        #endregion
    }
}
