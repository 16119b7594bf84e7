/*
 * Wraps a list of Allowance items in the shared BaseResult fields; there is no constructor, so
 * Items is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Allowances;

namespace MidaTo.Shared.Models.Results.Allowances
{
    public class AllowanceResult : BaseResult
    {
        public List<Allowance> Items { get; set; }
    }
}
