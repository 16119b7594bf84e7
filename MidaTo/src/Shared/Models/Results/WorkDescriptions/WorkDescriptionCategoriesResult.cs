/*
 * Returns WorkDescriptionCategory items with the BaseResult fields; the constructor starts Items
 * as an empty list, so it is non-null until replaced.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkDescriptions;

namespace MidaTo.Shared.Models.Results.WorkDescriptions
{
    public class WorkDescriptionCategoriesResult : BaseResult
    {
        public List<WorkDescriptionCategory> Items { get; set; }

        public WorkDescriptionCategoriesResult()
        {
            Items = new List<WorkDescriptionCategory>();
        }
    }
}
