/*
 * Goods kinds, implicitly Transportation 0, Production 1, Consumption 2.
 */
namespace MidaTo.Shared.Models.Goods.Transportation
{
	public enum GoodsType
	{
		Transportation,
		Production,
		Consumption
	}
}
