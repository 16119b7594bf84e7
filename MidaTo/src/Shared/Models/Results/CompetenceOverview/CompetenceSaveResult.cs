/*
 * Reports a competence save as a BaseResult plus the SavedId integer.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.CompetenceOverview;

namespace MidaTo.Shared.Models.Results.CompetenceOverview
{
    public class CompetenceSaveResult : BaseResult
    {
        public int SavedId { get; set; }
    }
}
