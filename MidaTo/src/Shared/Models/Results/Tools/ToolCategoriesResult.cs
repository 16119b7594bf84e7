/*
 * Returns ToolCategory items with the BaseResult fields; the constructor makes Items an empty
 * list.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Shared.Models.Results.Tools
{
    public class ToolCategoriesResult : BaseResult
    {
        public List<ToolCategory> Items { get; set; }

        public ToolCategoriesResult()
        {
            Items = new List<ToolCategory>();
        }
    }
}
