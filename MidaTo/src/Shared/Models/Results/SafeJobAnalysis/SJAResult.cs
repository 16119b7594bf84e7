/*
 * Wraps one SJAnalysis record in a BaseResult.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJAResult : BaseResult
    {
        public SJAnalysis Item { get; set; }
    }
}
