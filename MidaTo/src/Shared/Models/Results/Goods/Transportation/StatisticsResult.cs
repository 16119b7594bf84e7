/*
 * Returns GoodsStatistics items; Items has no default and stays null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Goods.Transportation;

namespace MidaTo.Shared.Models.Results.Goods.Transportation
{
    public class StatisticsResult : BaseResult
    {
        public List<GoodsStatistics> Items { get; set; }
    }
}
