/*
 * Returns external approvers as a BaseResult; Items starts empty so it is not null unless a caller
 * assigns null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class ApproversResult : BaseResult
    {
        public ApproversResult()
        {
            Items = new List<ExternalApprover>();
        }

        public List<ExternalApprover> Items { get; set; }
    }
}
