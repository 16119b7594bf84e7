/*
 * Returns MachineCategory items alongside the BaseResult fields; there is no constructor, so Items
 * starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class MachineCategoriesResult : BaseResult
    {
        public List<MachineCategory> Items { get; set; }
    }
}
