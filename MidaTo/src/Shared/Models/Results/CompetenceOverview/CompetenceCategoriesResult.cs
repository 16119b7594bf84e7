/*
 * Carries a list of competence categories on top of BaseResult, with Items set to an empty list so
 * it is non-null until reassigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.CompetenceOverview;

namespace MidaTo.Shared.Models.Results.CompetenceOverview
{
    public class CompetenceCategoriesResult : BaseResult
    {
        public CompetenceCategoriesResult()
        {
            Items = new List<CompetenceCategory>();
        }

        public List<CompetenceCategory> Items { get; set; }
    }
}
