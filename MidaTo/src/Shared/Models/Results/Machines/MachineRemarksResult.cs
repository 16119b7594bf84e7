/*
 * Returns machine remarks, held as MachineReport objects; the constructor sets Items to an empty
 * list so it starts non-null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class MachineRemarksResult : BaseResult
    {
        public List<MachineReport> Items { get; set; }

        public MachineRemarksResult()
        {
            Items = new List<MachineReport>();
        }
    }
}
