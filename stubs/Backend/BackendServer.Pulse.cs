// Stand-in for the app's backend (the MobileAPI server): the cache pulse and the usage statistics. GET /Updates
// answers the server's time (UpdateItem) and the kinds of list (CollectionType, by number) of which something was
// posted, put or deleted since the client's lastUpdateDateTime, its previous pulse; POST /UsageStatistics keeps each
// statistic item sent (ItemId, Type) under /UsageStatistics.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The cache pulse and the usage statistics.
    /// </summary>
    public partial class BackendServer
    {
        #region Pulse

        /// <summary>
        /// The lists the app keeps in its cache, by the path that writes them, with their CollectionType number.
        /// </summary>
        private static readonly Dictionary<string, int> Kinds = new Dictionary<string, int>
        {
            ["/projects"] = 1,
            ["/subprojects"] = 2,
            ["/allowances"] = 3,
            ["/workdescriptions"] = 4,
            ["/wages"] = 5,
            ["/machines"] = 8,
            ["/departments"] = 9,
            ["/customers"] = 10,
            ["/area"] = 12,
            ["/goods"] = 14,
            ["/machinecategories"] = 16,
            ["/workdescriptioncategory"] = 33,
        };

        /// <summary>
        /// When each kind of list last changed (server time).
        /// </summary>
        private readonly ConcurrentDictionary<int, DateTime> changes = new ConcurrentDictionary<int, DateTime>();

        /// <summary>
        /// Notes that something under <paramref name="path"/> (or its item "/path/{id}") was posted, put or deleted.
        /// </summary>
        private void Changed(string path)
        {
            var key = Key(path);
            var slash = key.LastIndexOf('/');
            if (slash > 0 && int.TryParse(key[(slash + 1)..], out _))
            {
                key = key[..slash];
            }

            if (Kinds.TryGetValue(key, out var kind))
            {
                changes[kind] = DateTime.Now;
            }
        }

        /// <summary>
        /// GET /Updates?lastUpdateDateTime=: the server's time, and the kinds changed at or after the time given (none on
        /// the first pulse, which has no time).
        /// </summary>
        [Route("GET", "/Updates")]
        private JsonNode GetUpdates(string path, JsonNode body)
        {
            var since = CurrentRequest.Value.Query["lastUpdateDateTime"].ToString();
            var changed = new JsonArray();
            if (DateTime.TryParse(since, CultureInfo.InvariantCulture, DateTimeStyles.None, out var last))
            {
                foreach (var kind in changes.Where(c => c.Value >= last).Select(c => c.Key).OrderBy(k => k))
                {
                    changed.Add(kind);
                }
            }

            return new JsonObject
            {
                ["UpdateDateTimeStamp"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["ObjectsToBeUpdated"] = changed,
                ["UserObjectUpdate"] = false,
            };
        }

        /// <summary>
        /// POST /UsageStatistics [items]: keeps each statistic item.
        /// </summary>
        [Route("POST", "/UsageStatistics")]
        private JsonNode PostUsageStatistics(string path, JsonNode body)
        {
            foreach (var item in (body as JsonArray ?? new JsonArray()).ToList())
            {
                Keep("/UsageStatistics", item?.DeepClone());
            }

            return body;
        }

        #endregion
    }
}
