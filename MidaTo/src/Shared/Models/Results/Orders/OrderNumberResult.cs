/*
 * Returns a single order number as a string with the BaseResult fields.
 */
namespace MidaTo.Shared.Models.Results.Orders
{
    public class OrderNumberResult : BaseResult
    {
        public string Number { get; set; }
    }
}
