/*
 * Returns WorkDescription items with the BaseResult fields; Items starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkDescriptions;

namespace MidaTo.Shared.Models.Results.WorkDescriptions
{
    public class WorkDescriptionsResult : BaseResult
    {
        public List<WorkDescription> Items { get; set; }
    }
}
