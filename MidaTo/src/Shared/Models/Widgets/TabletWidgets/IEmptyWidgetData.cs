namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	/// <summary>
	/// The data of the placeholder widget: nothing beyond the name every widget data has.
	/// </summary>
	public interface IEmptyWidgetData : ITabletWidgetData
	{
	}
}
