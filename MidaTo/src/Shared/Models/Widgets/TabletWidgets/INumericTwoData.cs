namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	/// <summary>
	/// Two values, Left and Right, with their titles.
	/// </summary>
	public interface INumericTwoData : INumericData, ITabletWidgetData
	{
	}
}
