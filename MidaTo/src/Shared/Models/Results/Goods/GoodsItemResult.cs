/*
 * Wraps one GoodsItem record in a BaseResult.
 */
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results.Goods
{
    public class GoodsItemResult : BaseResult
    {
        public GoodsItem Goods { get; set; }
    }
}
