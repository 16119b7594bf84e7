/*
 * Carries a single UpdateItem with the BaseResult fields; Item is null until set.
 */
using MidaTo.Shared.Models.Pulse;

namespace MidaTo.Shared.Models.Results
{
    public class PulseResult : BaseResult
    {
        public UpdateItem Item { get; set; }
    }
}
