/*
 * Returns OrderType items with the BaseResult fields; Items is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Orders;

namespace MidaTo.Shared.Models.Results.Orders
{
    public class OrderTypeResult : BaseResult
    {
        public List<OrderType> Items { get; set; }
    }
}
