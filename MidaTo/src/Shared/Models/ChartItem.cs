/*
 * Holds one named numeric value for a chart.
 */
namespace MidaTo.Shared.Models
{
    public class ChartItem
    {
        public ChartItem()
        {
        }

        public string Name { get; set; }
        public double Value { get; set; }
    }
}
