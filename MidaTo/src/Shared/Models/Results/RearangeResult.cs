/*
 * Result carrying widget ids as an ordered array, null until set.
 */
namespace MidaTo.Shared.Models.Results
{
    public class RearangeResult: BaseResult
    {
        public int[] WidgetIdsOrder { get; set; }

        public RearangeResult() : base() { }
    }
}
