/*
 * Returns MachinePartErrorType items with the BaseResult fields; the constructor sets Items to an
 * empty list, so it is not null unless reassigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class MachinePartErrorTypesResult : BaseResult
    {
        public List<MachinePartErrorType> Items { get; set; }

        public MachinePartErrorTypesResult()
        {
            Items = new List<MachinePartErrorType>();
        }
    }
}
