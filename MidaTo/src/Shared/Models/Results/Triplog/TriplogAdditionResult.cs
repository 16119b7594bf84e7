/*
 * Returns TriplogAddition items with the BaseResult fields; Items is null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Shared.Models.Results.Triplog
{
    public class TriplogAdditionResult : BaseResult
    {
        public List<TriplogAddition> Items { get; set;}
    }
}
