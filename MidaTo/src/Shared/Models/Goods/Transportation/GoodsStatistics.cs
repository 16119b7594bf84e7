/*
 * Holds one goods statistics row: a commodity statistic, an amount and a goods type.
 */
namespace MidaTo.Shared.Models.Goods.Transportation
{
    public class GoodsStatistics
    {
        public CommodityStatistic Commodity { get; set; }
        public double Amount { get; set; }
        public GoodsType Type { get; set; }
    }
}
