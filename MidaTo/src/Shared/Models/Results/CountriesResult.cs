/*
 * Result carrying a list of countries; the list starts null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Models.Results
{
    public class CountriesResult : BaseResult
    {
        public List<Country> Countries { get; set; }
    }
}
