/*
 * Returns OnProjectStatus items; the constructor sets Items to an empty list so it starts
 * non-null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class StatusesResult : BaseResult
    {
        public List<OnProjectStatus> Items { get; set; }

        public StatusesResult()
        {
            Items = new List<OnProjectStatus>();
        }
    }
}
