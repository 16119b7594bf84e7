/*
 * Returns FullMachine items with the BaseResult fields; Items is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class FullMachinesResult : BaseResult
    {
        public List<FullMachine> Items { get; set; }
    }
}
