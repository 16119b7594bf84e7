/*
 * Returns Tool items with the BaseResult fields; Items starts as an empty list.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Shared.Models.Results.Tools
{
    public class ToolResult : BaseResult
    {
        public List<Tool> Items { get; set; }

        public ToolResult()
        {
            Items = new List<Tool>();
        }
    }
}
