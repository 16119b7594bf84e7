/*
 * Gives the result types for dashboard widgets: a forms and images total, a tools count and work
 * hours. Each holds summary numbers and a per-day ObservableCollection named Range. All of them
 * derive from the empty abstract WidgetDataResultBase, so they can be handled through one type.
 * Only ToolsResult creates Range in its constructor; in the other two, Range is null until
 * assigned.
 */
using System.Collections.ObjectModel;
using MidaTo.Shared.Models.Widgets;

namespace MidaTo.Shared.Models.Results
{
    public class FormsAndImagesResult : WidgetDataResultBase
    {
        public double TotalUploadedImages { get; set; }
        public double TotalUnprocessedForms { get; set; }
        public ObservableCollection<DayFormImage> Range { get; set; }
    }
    
    
    public class ToolsResult : WidgetDataResultBase
    {
        public double ToolsToday { get; set; }
        public double ToolsAvailable { get; set; }
        public ObservableCollection<DayTool> Range { get; set; }

        public ToolsResult()
        {
            Range = new ObservableCollection<DayTool>();
        }
    }
    
    /// <summary>
    /// Adds no members. It gives the widget results a shared abstract base type above BaseResult.
    /// </summary>
    public abstract class WidgetDataResultBase : BaseResult
    {
    }
    
    
    public class WorkHoursResult : WidgetDataResultBase
    {
        public double TodayCount { get; set; }
        public double RangeCount { get; set; }

        public double BreakToday { get; set; }
        public double BreakCurrentWeek { get; set; }
        
        public double MachineHoursCurrentWeek { get; set; }
        
        public ObservableCollection<DayWorkHour> Range { get; set; }
    }
}
