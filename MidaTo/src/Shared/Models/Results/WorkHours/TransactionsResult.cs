/*
 * Returns hour bank Transaction items; Items starts as an empty list rather than null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours.HourBank;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class TransactionsResult : BaseResult
    {
        public List<Transaction> Items { get; set; }

        public TransactionsResult()
        {
            Items = new List<Transaction>();
        }
    }
}
