/*
 * Splits the outcome of moving tools into three lists: tools already at the target location, tools
 * whose location date is later than the move date, and tools that were moved.
 */
using System.Collections.Generic;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Shared.Models.Results.Tools
{
    public class MoveToolsResult : BaseResult
    {
        public List<Tool> ToolsAlreadyOnLocation { get; set; }

        public List<Tool> ToolsWithLocationDateLaterThanMovingDate { get; set; }

        public List<Tool> MovedTools { get; set; }

        /// <summary>
        /// All three lists start empty, so callers can read Count on each without a null check.
        /// </summary>
        public MoveToolsResult()
        {
            ToolsAlreadyOnLocation = new List<Tool>();

            ToolsWithLocationDateLaterThanMovingDate = new List<Tool>();

            MovedTools = new List<Tool>();
        }
    }
}
