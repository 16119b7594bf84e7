/*
 * Returns GoodsTransportation items; Items stays null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results.Goods.Transportation
{
    public class TransportationsResult : BaseResult
    {
        public List<GoodsTransportation> Items { get; set; }
    }
}
