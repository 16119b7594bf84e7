/*
 * Extends BaseResult with a settable Items list of GoodsFlow entries, which stays null until
 * assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared
{
    public class GoodsFlowsResult : BaseResult
    {
        public List<GoodsFlow> Items { get; set; }
    }
}
