/*
 * Returns Machine items with the BaseResult fields; Items is null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class MachinesResult : BaseResult
    {
        public List<Machine> Items { get; set; }
    }
}
