/*
 * Result carrying a list of BaseINamed items; the list starts null.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results
{
    public class BaseNamedResult : BaseResult
    {
        public List<BaseINamed> Items { get; set; }

        public BaseNamedResult() : base() { }
    }
}
