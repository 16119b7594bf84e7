/*
 * Returns goods consumptions; the constructor sets Items to an empty list so it is non-null by
 * default.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Goods.Consumption;

namespace MidaTo.Shared.Models.Results.Goods.Consumption
{
    public class ConsumptionsResult : BaseResult
    {
	    public ConsumptionsResult()
	    {
		    Items = new List<GoodsConsumption>();
	    }

        public List<GoodsConsumption> Items { get; set; }
    }
}
