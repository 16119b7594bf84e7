// Stand-in for the app's backend (the MobileAPI server), goods registrations: POST/PUT /Transportations,
// /GoodsProductions and /GoodsConsumptions keep the registration the app writes (GoodsTransportationWriter,
// GoodsProductionsWriter, GoodsConsumptionsWriter) and answer SaveGoodsRegistrationResult {Id: 1000, Message,
// Result: [{Id}]}, the id it is kept under. The offline sync replays its queue through these.
// GET /Transportations[/{id}] answers the kept transportations in the shape GoodsTransportation reads: the ids the
// writer sent (Vehicle, Trailer, Project, SubProject, Product, PickedUpAt, DeliveredTo) as the items they name.
// GET /Goods/HasBarcode answers a bare true/false (OnlineDataManager.GetCompanyHasBarcode bool.Parses the body).
namespace MidaTo.Backend
{
    using System;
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
        /// GET /Transportations?offset&amp;limit: a page of the kept transportations, as the app reads them.
        /// </summary>
        [Route("GET", "/Transportations")]
        private JsonNode GetTransportations(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var offset = int.TryParse(query["offset"].ToString(), out var o) ? o : 0;
            var limit = int.TryParse(query["limit"].ToString(), out var l) ? l : int.MaxValue;
            var kept = (Stored("/Transportations") ?? new JsonArray()).OfType<JsonObject>().Reverse().Skip(offset).Take(limit);
            return new JsonArray(kept.Select(AsTransportation).ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /Transportations/{id}: one kept transportation, as the app reads it.
        /// </summary>
        [Route("GET", "/Transportations/*")]
        private JsonNode GetTransportation(string path, JsonNode body)
        {
            var kept = Read(path) as JsonObject;
            return kept == null ? null : AsTransportation(kept);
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

        /// <summary>
        /// A transportation as written (ids) turned into the shape GoodsTransportation reads (the items of those ids).
        /// </summary>
        private JsonObject AsTransportation(JsonObject written)
        {
            var item = written.DeepClone().AsObject();
            JsonNode Named(string list, JsonNode id)
            {
                var wanted = id?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? id.GetValue<int>() : 0;
                return (Read(list) as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => IdOf(i) == wanted)?.DeepClone();
            }

            item["Vehicle"] = Named("/Machines", written["Vehicle"]);
            item["Trailer"] = Named("/Machines", written["Trailer"]);
            item["Project"] = Named("/Projects", written["Project"]);
            item["SubProject"] = Named("/SubProjects", written["SubProject"]);
            item["Product"] = Named("/Goods", written["Product"]);
            item["PickedUpLocation"] = Named("/Locations", written["PickedUpAt"]);
            item["DeliveredLocation"] = Named("/Locations", written["DeliveredTo"]);
            item["PickedUpLocationString"] = written["PickedUpAtString"]?.DeepClone();
            item["DeliveredLocationString"] = written["DeliveredToString"]?.DeepClone();
            return item;
        }

        #endregion
    }
}
