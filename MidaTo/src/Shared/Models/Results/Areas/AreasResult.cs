/*
 * Returns a list of Area items with the BaseResult fields; there is no constructor, so Items stays
 * null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Departments;

namespace MidaTo.Shared.Models.Results.Areas
{
    public class AreasResult : BaseResult
    {
        public List<Area> Items { get; set; }
    }
}
