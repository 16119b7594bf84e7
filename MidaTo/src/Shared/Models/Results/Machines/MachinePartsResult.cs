/*
 * Returns MachinePart items with the BaseResult fields; the constructor gives Items an empty list
 * rather than null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class MachinePartsResult : BaseResult
    {
        public List<MachinePart> Items { get; set; }

        public MachinePartsResult()
        {
            Items = new List<MachinePart>();
        }
    }
}
