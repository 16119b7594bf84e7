/*
 * Returns the list of WidgetBase entries; Widgets is null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Widgets;

namespace MidaTo.Shared.Models.Results
{
    public class WidgetListResult : BaseResult
    {
        public List<WidgetBase> Widgets { get; set; }
    }
}
