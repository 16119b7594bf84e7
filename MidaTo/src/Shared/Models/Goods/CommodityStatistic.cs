/*
 * Plain data holder pairing a commodity's id, name and number with its unit, with no logic of its
 * own.
 */
using MidaTo.Shared.Models.DTO;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Goods
{
    public class CommodityStatistic
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }

        public GoodsUnit Unit { get; set; }
    }
}
