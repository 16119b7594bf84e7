/*
 * Returns SJA reasons, with Items created as an empty list by the constructor.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJAReasonsResult: BaseResult
    {
        public SJAReasonsResult()
        {
            Items = new List<SJAReason>();
        }

        public List<SJAReason> Items { get; set; }
    }
}
