/*
 * Extends BaseResult with a settable Items list of GoodsLocation entries, which stays null until
 * assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared
{
    public class GoodsLocationsResult : BaseResult
    {
        public List<GoodsLocation> Items { get; set; }
    }
}
