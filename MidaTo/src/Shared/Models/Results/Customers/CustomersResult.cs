/*
 * Returns Customer items; unlike most sibling results, Items has no default and stays null until
 * set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Customers
{
    public class CustomersResult : BaseResult
    {
        public List<Customer> Items { get; set; }
    }
}
