/*
 * Wraps one GoodsTransportation record in a BaseResult.
 */
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results.Goods.Transportation
{
    public class TransportationItemResult : BaseResult
    {
        public GoodsTransportation Transportation { get; set; }
    }
}
