/*
 * Wraps one CustomerEx record in a BaseResult.
 */
using MidaTo.Shared.Models.Customers;

namespace MidaTo.Shared.Models.Results.Customers
{
    public class CustomerResult : BaseResult
    {
        public CustomerEx Customer { get; set; }
    }
}
