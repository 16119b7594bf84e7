namespace MidaTo.Shared.Models.Results.Goods.Production
{
    public class ProductionItemResult : BaseResult
    {
        /// <summary>
        /// Fully qualified to pick the GoodsProduction type in the MidaTo.Shared namespace.
        /// </summary>
        public MidaTo.Shared.GoodsProduction Production { get; set; }
    }
}
