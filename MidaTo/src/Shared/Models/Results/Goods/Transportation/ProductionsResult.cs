/*
 * Returns GoodsProduction items; Items has no default and stays null until assigned.
 */
using MidaTo.Shared.Models.Projects;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Results.Goods.Transportation
{
    public class ProductionsResult : BaseResult
    {
        public List<GoodsProduction> Items { get; set; }
    }
}
