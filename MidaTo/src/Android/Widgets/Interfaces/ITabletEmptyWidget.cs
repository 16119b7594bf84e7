namespace MidaTo.Android.Widgets.Interfaces
{
    /// <summary>
    /// The placeholder tile of the tablet dashboard: a widget with no data of its own.
    /// </summary>
    public interface ITabletEmptyWidget : IWidget
    {
    }
}
