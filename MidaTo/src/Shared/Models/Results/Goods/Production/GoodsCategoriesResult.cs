/*
 * Returns goods categories; Categories has no default and is null until set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results.Goods.Production
{
    public class GoodsCategoriesResult : BaseResult
    {
        public List<GoodsCategory> Categories { get; set; }
    }
}
