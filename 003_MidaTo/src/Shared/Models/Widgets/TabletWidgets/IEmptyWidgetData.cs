namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	/// <summary>
	/// A widget slot that shows no data.
	/// </summary>
	public interface IEmptyWidgetData : ITabletWidgetData
	{
	}
}
