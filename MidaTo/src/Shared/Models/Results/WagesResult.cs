/*
 * Returns wage data as a list of Output items; Wages is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Wage;

namespace MidaTo.Shared.Models.Results
{
    public class WagesResult : BaseResult
    {
        public List<Output> Wages { get; set; }
    }
}
