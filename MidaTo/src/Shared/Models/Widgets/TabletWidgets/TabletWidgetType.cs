/*
 * Widget kinds with explicit values 1 to 9; EmptyWidget and OfflineMode use 100501 and 100500, the
 * same numbers as EmptyDataId and OfflineData in WidgetDataId.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public enum TabletWidgetType
	{
		SimpleNumericTwo = 1,
		ColoredNumericTwo = 2,
		PieCollection = 3,
		StackedBarsCollection = 4,
		SimpleNumericThree = 5,
		SimpleNumericFour = 6,
		NewsFromCompany = 7,
        NewsFromMidaTo = 8,
        MyShortCuts = 9,

        EmptyWidget = 100501,
        OfflineMode = 100500
    }
}
