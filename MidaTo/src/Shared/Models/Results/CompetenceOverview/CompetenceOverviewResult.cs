/*
 * Returns competences as a BaseResult, with Items set to an empty list in the constructor so it is
 * non-null before any assignment.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.CompetenceOverview;

namespace MidaTo.Shared.Models.Results.CompetenceOverview
{
    public class CompetenceOverviewResult : BaseResult
    {
        public CompetenceOverviewResult()
        {
            Items = new List<Competence>();
        }

        public List<Competence> Items { get; set; }
    }
}
