/*
 * Returns goods units, with Items created empty by the constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Results.Goods
{
    public class GoodsUnitsResult : BaseResult
    {
        public GoodsUnitsResult()
        {
            Items = new List<GoodsUnit>();
        }

        public List<GoodsUnit> Items { get; set; }
    }
}
