/*
 * Holds only the integer Id of a goods record.
 */
namespace MidaTo.Shared.Models.Goods
{
	public class GoodsProxy
	{
		public int Id { get; set; }
	}
}
