/*
 * Returns FaultReport items with the BaseResult fields; the constructor starts Items as an empty
 * list, so it is non-null until reassigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines.FaultReports;

namespace MidaTo.Shared.Models.Results.Machines
{
    public class FaultReportsResult : BaseResult
    {
        public List<FaultReport> Items { get; set; }

        public FaultReportsResult()
        {
            Items = new List<FaultReport>();
        }
    }
}
