/*
 * Carries a single customer number, as a string, alongside BaseResult.
 */
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Results.Customers
{
    public class CustomerNumberResult : BaseResult
    {
        public string Number { get; set; }
    }
}
