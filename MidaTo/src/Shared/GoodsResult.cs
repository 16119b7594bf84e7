/*
 * Extends BaseResult with a settable Productions list of GoodsItem entries, which stays null until
 * assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared
{
    public class GoodsResult : BaseResult
    {
        public List<GoodsItem> Productions { get; set; }
    }
}
