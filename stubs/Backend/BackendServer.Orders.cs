// Stand-in for the app's backend (the MobileAPI server), orders (/V2/Orders). An order is kept as the app writes
// it (OrderWriter: OrderType, CustomerId, recipient and permission user ids) with what the server adds to it:
// CreatedDate, Workers (user ids) and Completed/Billable. It is answered in the shape Order reads: OrderType,
// Customer, Recipients, Workers and Permissions as the items they name, CompletedIn, Location, DocumentUrl.
// An order nobody works on is available to its recipients; accepting it (PUT /V2/Orders/My/Accept/{id}) makes
// the signed-in user its worker, and it is then one of "my" orders until it is completed. The seeded orders
// (data/V2/Orders.json) are the server's own and stay beside those the app adds. An order's hours are the kept
// /WorkHour registrations made for it (OrderId), its goods the kept /GoodsConsumptions whose Project is its id.
// A customer made from an order (POST /Customers, with /Customers/NextAvailableCustomerNumber) joins /Customers/Get.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The order endpoints.
    /// </summary>
    public partial class BackendServer
    {
        #region Orders

        /// <summary>
        /// GET /V2/Orders: every order, in the shape the app reads.
        /// </summary>
        [Route("GET", "/V2/Orders")]
        private JsonNode GetAllOrders(string path, JsonNode body)
        {
            return new JsonArray(Orders().Select(AsOrder).ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /V2/Orders/Available (not completed, nobody works on it, the user is a recipient), /V2/Orders/My
        /// (the user works on it, not completed), /V2/Orders/types (the seed) and /V2/Orders/{id}.
        /// </summary>
        [Route("GET", "/V2/Orders/*")]
        private JsonNode GetOrders(string path, JsonNode body)
        {
            var which = path.TrimEnd('/').Split('/').Last();
            var user = SignedInUserId();
            var open = Orders().Where(o => o["Completed"]?.GetValue<bool>() != true).ToList();
            switch (which.ToLowerInvariant())
            {
                case "available":
                    return new JsonArray(open.Where(o => Ids(o["Workers"]).Length == 0 && Ids(o["Recipients"]).Contains(user)).Select(AsOrder).ToArray<JsonNode>());
                case "my":
                    return new JsonArray(open.Where(o => Ids(o["Workers"]).Contains(user)).Select(AsOrder).ToArray<JsonNode>());
                case "types":
                    return Read(path);
                default:
                    var order = Order(path);
                    return order == null ? null : AsOrder(order);
            }
        }

        /// <summary>
        /// POST /V2/Orders (a new order) and PUT /V2/Orders (an edited one): keeps it and answers SaveOrderResult
        /// {Id: 1000, Result: [the order]}.
        /// </summary>
        [Route("POST", "/V2/Orders")]
        [Route("PUT", "/V2/Orders")]
        private JsonNode SaveOrder(string path, JsonNode body)
        {
            var written = body as JsonObject ?? new JsonObject();
            var old = IdOf(written) > 0 ? Orders().FirstOrDefault(o => IdOf(o) == IdOf(written)) : null;
            if (old == null)
            {
                written["Id"] = Orders().Select(IdOf).DefaultIfEmpty(500).Max() + 1;
                written["CreatedDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                written["Workers"] = new JsonArray();
                written["Completed"] = false;
                written["Billable"] = false;
            }
            else
            {
                // What the server adds (the creation time, the workers, completion) is not part of what the app writes.
                foreach (var kept in new[] { "CreatedDate", "Workers", "Completed", "Billable" }.Where(k => old[k] != null))
                {
                    written[kept] = old[kept].DeepClone();
                }
            }

            KeepOrder(written);
            return new JsonObject { ["Id"] = 1000, ["Message"] = null, ["Result"] = new JsonArray(AsOrder(written)) };
        }

        /// <summary>
        /// PUT /V2/Orders/My/Accept/{id}: the signed-in user becomes the worker of an available order.
        /// </summary>
        [Route("PUT", "/V2/Orders/My/Accept/*")]
        private JsonNode AcceptOrder(string path, JsonNode body)
        {
            var order = Order(path);
            if (order == null || Ids(order["Workers"]).Length > 0)
            {
                return new JsonObject { ["Id"] = 0, ["Message"] = "The order is no longer available." };
            }

            order["Workers"] = new JsonArray(JsonValue.Create(SignedInUserId()));
            return OrderResult(order);
        }

        /// <summary>
        /// PUT /V2/Orders/{id}/Workers: the workers of an order, as the user ids the app sends.
        /// </summary>
        [Route("PUT", "/V2/Orders/*/Workers")]
        private JsonNode SaveOrderWorkers(string path, JsonNode body)
        {
            var order = Order(path.Substring(0, path.LastIndexOf('/')));
            if (order == null)
            {
                return new JsonObject { ["Id"] = 0, ["Message"] = "The order does not exist." };
            }

            order["Workers"] = new JsonArray(Ids(body).Select(id => (JsonNode)JsonValue.Create(id)).ToArray());
            return OrderResult(order);
        }

        /// <summary>
        /// PUT /V2/Orders/{id}/Completed: the order is done; the body is the bare billable flag.
        /// </summary>
        [Route("PUT", "/V2/Orders/*/Completed")]
        private JsonNode CompleteOrder(string path, JsonNode body)
        {
            var order = Order(path.Substring(0, path.LastIndexOf('/')));
            if (order == null)
            {
                return new JsonObject { ["Id"] = 0, ["Message"] = "The order does not exist." };
            }

            order["Completed"] = true;
            order["Billable"] = body?.GetValue<bool>() ?? false;
            return OrderResult(order);
        }

        /// <summary>
        /// GET /V2/Orders/hours/{id}: the work hours registered for an order (WorkhourItemCompact: worker, work description, times).
        /// </summary>
        [Route("GET", "/V2/Orders/hours/*")]
        private JsonNode GetOrderHours(string path, JsonNode body)
        {
            var id = path.TrimEnd('/').Split('/').Last();
            var hours = (Stored("/WorkHour") ?? new JsonArray()).OfType<JsonObject>().Where(h => h["OrderId"]?.ToString() == id).Select(h =>
            {
                var item = (JsonObject)h.DeepClone();
                item["Worker"] = Referenced("/PermissionsUsers", new JsonArray(h["WorkerId"]?.DeepClone()), "Id").FirstOrDefault()?.DeepClone();
                return (JsonNode)item;
            });
            return new JsonArray(hours.ToArray());
        }

        /// <summary>
        /// GET /V2/Orders/goodsconsumptions/{id}?offset&amp;limit: the goods consumed on an order (the consumptions whose
        /// Project is the order), one item for each goods line, as GoodsConsumption reads it.
        /// </summary>
        [Route("GET", "/V2/Orders/goodsconsumptions/*")]
        private JsonNode GetOrderGoods(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var offset = int.TryParse(query["offset"].ToString(), out var o) ? o : 0;
            var limit = int.TryParse(query["limit"].ToString(), out var l) ? l : int.MaxValue;
            return new JsonArray(OrderGoods(path.TrimEnd('/').Split('/').Last()).Skip(offset).Take(limit).ToArray<JsonNode>());
        }

        private JsonObject[] OrderGoods(string id)
        {
            return ConsumptionLines().Where(c => c["Project"]?["Id"]?.ToString() == id).ToArray();
        }

        /// <summary>
        /// The kept consumptions (GoodsConsumptionsWriter: Project, Goods [{Id, Amount}] or Commodity and Amount) in the shape
        /// GoodsConsumption reads: one item for each goods line, with its project or order, goods item, cost and user.
        /// </summary>
        private JsonObject[] ConsumptionLines()
        {
            var goods = Read("/Goods") as JsonArray ?? new JsonArray();
            var projects = (Read("/Projects") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Concat(Orders()).ToList();
            var user = Referenced("/PermissionsUsers", new JsonArray(JsonValue.Create(SignedInUserId())), "Id").FirstOrDefault();
            return (Stored("/GoodsConsumptions") ?? new JsonArray()).OfType<JsonObject>()
                .SelectMany(c => (c["Goods"] as JsonArray ?? new JsonArray(new JsonObject { ["Id"] = c["Commodity"]?.DeepClone(), ["Amount"] = c["Amount"]?.DeepClone() }))
                    .OfType<JsonObject>().Select(line =>
                    {
                        var item = goods.OfType<JsonObject>().FirstOrDefault(g => IdOf(g) == IdOf(line))?.DeepClone() as JsonObject ?? new JsonObject();
                        var amount = line["Amount"]?.GetValue<double>() ?? 0;
                        var price = item["Price"]?.GetValue<double>() ?? 0;
                        var project = projects.FirstOrDefault(p => p["Id"]?.ToString() == c["Project"]?.ToString());
                        item["Amount"] = amount;
                        return new JsonObject
                        {
                            ["Id"] = IdOf(c),
                            ["Date"] = c["Date"]?.DeepClone(),
                            ["Comment"] = c["Comment"]?.DeepClone(),
                            ["Project"] = project == null ? null : new JsonObject { ["Id"] = IdOf(project), ["Name"] = project["Name"]?.DeepClone(), ["Number"] = project["Number"]?.DeepClone() },
                            ["Commodity"] = new JsonArray(item),
                            ["Amount"] = amount,
                            ["Price"] = price,
                            ["TotalCost"] = amount * price,
                            ["User"] = user?.DeepClone(),
                        };
                    })).ToArray();
        }

        /// <summary>
        /// GET /OrderNumber: the next free order number, one above the highest in use, as the bare body text.
        /// </summary>
        [Route("GET", "/OrderNumber")]
        private JsonNode GetOrderNumber(string path, JsonNode body)
        {
            return JsonValue.Create(Orders().Select(o => long.TryParse(o["Number"]?.ToString(), out var n) ? n : 0).DefaultIfEmpty(1000).Max() + 1);
        }

        /// <summary>
        /// GET /Customers/NextAvailableCustomerNumber: one above the highest customer number in use, as a JSON string.
        /// </summary>
        [Route("GET", "/Customers/NextAvailableCustomerNumber")]
        private JsonNode GetNextCustomerNumber(string path, JsonNode body)
        {
            var customers = (Read("/Customers/Get") as JsonArray ?? new JsonArray()).OfType<JsonObject>();
            return JsonValue.Create((customers.Select(c => long.TryParse(c["CustomerNumber"]?.ToString(), out var n) ? n : 0).DefaultIfEmpty(100).Max() + 1).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// POST /Customers: a new customer (CustomerEx), kept in the list of /Customers/Get with the next id, active and
        /// named; answers the customer as kept.
        /// </summary>
        [Route("POST", "/Customers")]
        private JsonNode SaveCustomer(string path, JsonNode body)
        {
            var customer = body as JsonObject ?? new JsonObject();
            lock (gate)
            {
                var customers = Read("/Customers/Get") as JsonArray ?? new JsonArray();
                if (Stored("/Customers/Get") == null)
                {
                    foreach (var seeded in customers)
                    {
                        Keep("/Customers/Get", seeded);
                    }
                }

                customer["Id"] = customers.OfType<JsonObject>().Select(IdOf).DefaultIfEmpty(0).Max() + 1;
                customer["Active"] = true;

                // The app writes the name as CustomerName (CustomerEx) and reads it as Name (Customer).
                customer["Name"] = customer["CustomerName"]?.DeepClone();
                return Keep("/Customers/Get", customer);
            }
        }

        private JsonNode OrderResult(JsonObject order)
        {
            KeepOrder(order);
            return new JsonObject { ["Id"] = 1000, ["Message"] = null, ["Result"] = new JsonArray(AsOrder(order)) };
        }

        /// <summary>
        /// Keeps an order under /V2/Orders; the first one kept brings the seeded orders into the store with it.
        /// </summary>
        private void KeepOrder(JsonObject order)
        {
            lock (gate)
            {
                if (Stored("/V2/Orders") == null)
                {
                    foreach (var seeded in SeededOrders())
                    {
                        Keep("/V2/Orders", seeded);
                    }
                }

                Keep("/V2/Orders", order);
            }
        }

        private JsonObject[] Orders()
        {
            return (Stored("/V2/Orders") ?? SeededOrders()).OfType<JsonObject>().ToArray();
        }

        private JsonArray SeededOrders()
        {
            var seed = Path.Combine(dataFolder, "V2", "Orders.json");
            return File.Exists(seed) ? JsonNode.Parse(File.ReadAllText(seed)).AsArray() : new JsonArray();
        }

        /// <summary>
        /// The order named by the last segment of a path, or null.
        /// </summary>
        private JsonObject Order(string path)
        {
            return int.TryParse(path.TrimEnd('/').Split('/').Last(), out var id) ? Orders().FirstOrDefault(o => IdOf(o) == id) : null;
        }

        /// <summary>
        /// An order as kept (ids) in the shape Order reads (the items of those ids).
        /// </summary>
        private JsonObject AsOrder(JsonObject kept)
        {
            var item = (JsonObject)kept.DeepClone();
            var type = kept["OrderType"]?.ToString();
            item["OrderType"] = (Read("/V2/Orders/types") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(t => IdOf(t).ToString(CultureInfo.InvariantCulture) == type)?.DeepClone();
            var customer = kept["CustomerId"]?.ToString();
            item["Customer"] = customer == null ? null : (Read("/Customers/Get") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(c => IdOf(c).ToString(CultureInfo.InvariantCulture) == customer)?.DeepClone();
            item["Recipients"] = Referenced("/PermissionsUsers", kept["Recipients"], "Id");
            item["Workers"] = Referenced("/PermissionsUsers", kept["Workers"], "Id");
            item["Permissions"] = Referenced("/PermissionsUsers", kept["Permissions"], "Id");
            item["CompletedIn"] = kept["CompletedBefore"]?.DeepClone();
            item["Location"] = kept["PositionDetails"]?.DeepClone();
            item["DocumentUrl"] = kept["LinkToDocuments"]?.DeepClone();

            // Hours and goods may be registered on an order until it is completed; the order sums them up.
            item["ShowInRegistrations"] = kept["Completed"]?.GetValue<bool>() != true;
            var path = "/V2/Orders/hours/" + IdOf(kept);
            item["SumHours"] = GetOrderHours(path, null).AsArray().OfType<JsonObject>()
                .Sum(h => TimeSpan.Parse(h["TimeTotal"]?.ToString() ?? "0", CultureInfo.InvariantCulture).TotalHours);
            item["SumGoods"] = OrderGoods(IdOf(kept).ToString(CultureInfo.InvariantCulture)).Sum(g => g["TotalCost"].GetValue<double>());
            return item;
        }

        /// <summary>
        /// The user id (a Guid) of the user whose token the request carries.
        /// </summary>
        private string SignedInUserId()
        {
            tokens.TryGetValue(CurrentRequest.Value.Headers["Token"].ToString(), out var name);
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>();
            return users.FirstOrDefault(u => u["Username"]?.ToString() == name)?["User"]?["Id"]?.ToString();
        }

        private static string[] Ids(JsonNode list)
        {
            return (list as JsonArray ?? new JsonArray()).Select(i => i?.ToString()).Where(i => i != null).ToArray();
        }

        #endregion
    }
}
