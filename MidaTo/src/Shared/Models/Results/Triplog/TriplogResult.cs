/*
 * Returns triplogs. The qualified name Models.Triplog.Triplog is needed because, inside this
 * namespace, a bare Triplog resolves to the namespace.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Shared.Models.Results.Triplog
{
    public class TriplogResult : BaseResult
    {
        public List<Models.Triplog.Triplog> Items { get; set;}
    }
}
