/*
 * Bar chart widget with two titles, to which value series are added.
 */
namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IBarChartTwoTitleWidget : IWidget
    {
        string FirstTitle { get; set; }
        string SecondTitle { get; set; }

        void AddSerie(MidaToChartValueSerie serie);
    }
}
