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
            // A new consumption or production lists its goods under "Goods": each becomes a registration of its own, in
            // the shape an edit writes (the goods id under "Commodity" or "Product", with its "Amount").
            var written = body?.DeepClone() as JsonObject ?? new JsonObject();
            var single = path.EndsWith("Consumptions", StringComparison.OrdinalIgnoreCase) ? "Commodity" : "Product";
            var items = written["Goods"] is JsonArray goods && !path.EndsWith("Transportations", StringComparison.OrdinalIgnoreCase)
                ? goods.OfType<JsonObject>().Select(g =>
                {
                    var one = written.DeepClone().AsObject();
                    one["Goods"] = null;
                    one[single] = g["Id"]?.DeepClone();
                    one["Amount"] = g["Amount"]?.DeepClone();
                    if (g["Source"] != null)
                    {
                        one["Source"] = g["Source"].DeepClone();
                    }

                    return one;
                }).ToList()
                : new System.Collections.Generic.List<JsonObject> { written };
            var kept = items.Select(i => Keep(path, i) as JsonObject).ToList();
            return new JsonObject
            {
                ["Id"] = 1000,
                ["Message"] = null,
                ["Result"] = new JsonArray(kept.Select(k => (JsonNode)new JsonObject { ["Id"] = k?["Id"]?.DeepClone() }).ToArray()),
            };
        }

        /// <summary>
        /// GET /GoodsConsumptions or /GoodsProductions ?offset&amp;limit: a page of the kept registrations, newest first, as
        /// the app reads them.
        /// </summary>
        [Route("GET", "/GoodsConsumptions")]
        [Route("GET", "/GoodsProductions")]
        private JsonNode GetGoodsRegistrations(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var offset = int.TryParse(query["offset"].ToString(), out var o) ? o : 0;
            var limit = int.TryParse(query["limit"].ToString(), out var l) ? l : int.MaxValue;
            var kept = (Stored(path) ?? new JsonArray()).OfType<JsonObject>().Reverse().Skip(offset).Take(limit);
            return new JsonArray(kept.Select(AsGoodsRegistration).ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /GoodsConsumptions/{id} or /GoodsProductions/{id}: one kept registration, as the app reads it.
        /// </summary>
        [Route("GET", "/GoodsConsumptions/*")]
        [Route("GET", "/GoodsProductions/*")]
        private JsonNode GetGoodsRegistration(string path, JsonNode body)
        {
            var kept = Read(path) as JsonObject;
            return kept == null ? null : AsGoodsRegistration(kept);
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
        /// POST/PUT /Goods: keeps a goods item of the catalogue (CommodityWriter's CategoryId and UnitId as the category
        /// and unit they name) beside the seeded ones, and answers the save result with its id.
        /// </summary>
        [Route("POST", "/Goods")]
        [Route("PUT", "/Goods")]
        private JsonNode SaveGoodsItem(string path, JsonNode body)
        {
            if (Stored("/Goods") == null)
            {
                // The first item kept joins the seeded catalogue, which the store then holds.
                foreach (var seeded in (Read("/Goods") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    Keep("/Goods", seeded);
                    lock (gate)
                    {
                        // New ids go past the seeded ones, so no new item replaces one of them.
                        nextId = Math.Max(nextId, IdOf(seeded) + 1);
                    }
                }
            }

            var item = body?.DeepClone() as JsonObject ?? new JsonObject();
            item["Category"] = Named("/GoodsCategories", item["CategoryId"]);
            item["Unit"] = Named("/GoodsUnits", item["UnitId"]);
            var kept = Keep("/Goods", item) as JsonObject;
            return new JsonObject
            {
                ["Id"] = 1000,
                ["Message"] = null,
                ["Result"] = new JsonArray(new JsonObject { ["Id"] = kept?["Id"]?.DeepClone(), ["Name"] = kept?["Name"]?.DeepClone() }),
            };
        }

        /// <summary>
        /// GET /TransportStatistics, /GoodsProductionStatistics, /GoodsConsumptionStatistics ?from&amp;to[&amp;projectId[&amp;subprojectId]]:
        /// the amounts of the kept registrations dated from..to (and of that project), summed up a goods item, in the
        /// shape GoodsStatistics reads.
        /// </summary>
        [Route("GET", "/TransportStatistics")]
        [Route("GET", "/GoodsProductionStatistics")]
        [Route("GET", "/GoodsConsumptionStatistics")]
        private JsonNode GetGoodsStatistics(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            var from = DateTime.Parse(query["from"].ToString(), culture);
            var to = DateTime.Parse(query["to"].ToString(), culture);
            var (list, type) = path.StartsWith("/Transport", StringComparison.OrdinalIgnoreCase) ? ("/Transportations", 0)
                : path.Contains("Production", StringComparison.OrdinalIgnoreCase) ? ("/GoodsProductions", 1) : ("/GoodsConsumptions", 2);
            bool Matches(JsonObject r, string key, string wanted) => string.IsNullOrEmpty(wanted) || r[key]?.ToString() == wanted;
            var sums = (Stored(list) ?? new JsonArray()).OfType<JsonObject>()
                .Where(r => DateTime.TryParse(r["Date"]?.ToString(), culture, System.Globalization.DateTimeStyles.None, out var d) && d >= from && d <= to)
                .Where(r => Matches(r, "Project", query["projectId"].ToString()) && Matches(r, "SubProject", query["subprojectId"].ToString()))
                .GroupBy(r => (r["Product"] ?? r["Commodity"])?.ToString())
                .Select(g => new JsonObject
                {
                    ["Commodity"] = Named("/Goods", g.First()["Product"] ?? g.First()["Commodity"]) ?? Named("/FenvarixVvs", g.First()["Product"] ?? g.First()["Commodity"]),
                    ["Amount"] = g.Sum(r => r["Amount"]?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? r["Amount"].GetValue<double>() : 0),
                    ["Type"] = type,
                });
            return new JsonArray(sums.ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /Goods/BarcodeSearch?Barcode=: the id of the goods item with that barcode, or null.
        /// </summary>
        [Route("GET", "/Goods/BarcodeSearch")]
        private JsonNode SearchGoodsByBarcode(string path, JsonNode body)
        {
            var barcode = CurrentRequest.Value.Query["Barcode"].ToString();
            var goods = Read("/Goods") as JsonArray ?? new JsonArray();
            var found = goods.OfType<JsonObject>().FirstOrDefault(g => !string.IsNullOrEmpty(barcode) && g["Barcode"]?.ToString() == barcode);
            return found == null ? null : JsonValue.Create(IdOf(found));
        }

        /// <summary>
        /// GET /FenvarixVvs?searchQuery&amp;offset&amp;limit: the supplier's products (seed FenvarixVvs.json) whose name or number
        /// holds the query, a page of them.
        /// </summary>
        [Route("GET", "/FenvarixVvs")]
        private JsonNode SearchSupplierProducts(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var term = query["searchQuery"].ToString();
            var offset = int.TryParse(query["offset"].ToString(), out var o) ? o : 0;
            var limit = int.TryParse(query["limit"].ToString(), out var l) && l > 0 ? l : int.MaxValue;
            var found = (Read(path) as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(p => (p["Name"] + " " + p["Number"]).Contains(term, StringComparison.OrdinalIgnoreCase));
            return new JsonArray(found.Skip(offset).Take(limit).Select(p => p.DeepClone()).ToArray());
        }

        /// <summary>
        /// A consumption or production as written (ids) turned into the shape GoodsConsumption and GoodsProduction read:
        /// the items of those ids, the goods item with its amount as the one commodity.
        /// </summary>
        private JsonObject AsGoodsRegistration(JsonObject written)
        {
            var item = written.DeepClone().AsObject();
            var goodsId = written["Commodity"] ?? written["Product"];
            var goods = (Named("/Goods", goodsId) ?? Named("/FenvarixVvs", goodsId)) as JsonObject;
            if (goods != null)
            {
                goods["Amount"] = written["Amount"]?.DeepClone();
                if (written["Source"] != null)
                {
                    goods["Source"] = written["Source"].DeepClone();
                }
            }

            if (written.ContainsKey("Product"))
            {
                // A production reads its one product (which the app then lists as its commodity).
                item["Product"] = goods;
                item.Remove("Commodity");
            }
            else
            {
                item["Commodity"] = goods == null ? new JsonArray() : new JsonArray(goods);
            }

            item["Goods"] = null;
            item["Project"] = Named("/Projects", written["Project"]);
            item["SubProject"] = Named("/SubProjects", written["SubProject"]);
            item["Flow"] = Named("/GoodsLocations/Flows", written["FlowId"]);
            item["Location"] = Named("/GoodsLocations", written["LocationId"]);
            item["Vehicle"] = Named("/Machines", written["Machine"]);
            item["Hours"] = written["Duration"]?.DeepClone();
            return Marked(item);
        }

        /// <summary>
        /// A registration as read, marked signed when a signature is kept for it (the app then reads /Signature/{id}).
        /// </summary>
        private JsonObject Marked(JsonObject item)
        {
            var id = IdOf(item);
            item["IsSigned"] = (Stored("/Signature") ?? new JsonArray()).OfType<JsonObject>().Any(s => s["ItemId"]?.GetValue<int>() == id);
            return item;
        }

        /// <summary>
        /// The item of the given id in the list read under a path, or null.
        /// </summary>
        private JsonNode Named(string list, JsonNode id)
        {
            var wanted = id?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? id.GetValue<int>() : 0;
            return (Read(list) as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => IdOf(i) == wanted)?.DeepClone();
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
            return Marked(item);
        }

        #endregion
    }
}
