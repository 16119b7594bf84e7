/*
 * Pie chart widget contract whose content comes from a list of pie chart series.
 */
using System.Collections.Generic;

namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IPieChartWidget : IWidget
    {
		void SetSource(IList<MidaToPieChartSerie> source);
    }
}
