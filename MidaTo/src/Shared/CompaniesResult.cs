/*
 * Result type that carries a list of companies along with the status fields inherited from
 * BaseResult.
 */
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using System.Collections.Generic;

namespace MidaTo.Shared
{
    public class CompaniesResult : BaseResult
    {
        public List<Company> Companies { get; set; }
    }
}
