/*
 * Wraps one GoodsConsumption record in a BaseResult.
 */
using MidaTo.Shared.Models.Goods.Consumption;

namespace MidaTo.Shared.Models.Results.Goods.Consumption
{
    public class ConsumptionItemResult : BaseResult
    {
        public GoodsConsumption Consumption { get; set; }
    }
}
