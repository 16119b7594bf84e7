/*
 * Stores a goods item as a SQLite row keyed by its own Id, with its unit kept as JSON text and its
 * name without the unit.
 */
using SQLite;
using MidaTo.Shared.Models.Goods;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsItemDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id { get; set; }

		public string Unit { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }

		public double Amount { get; set; }

		public double Price { get; set; }

		public int SortIndex{ get; set; }

		public bool Active { get; set; }

		public int CategoryId
		{
			get;
			set;
		}

		public bool IsProduction
		{
			get; set;
		} 
		#endregion

		#region Constructor / Destructor

		public GoodsItemDTO()
		{

		}

		public GoodsItemDTO(GoodsItem item)
		{
			this.Id = item.Id;
			// The whole unit object is serialized, so reading it back needs JSON deserialization.
			this.Unit = JsonConvert.SerializeObject(item.Unit);
			this.Name = item.NameWithoutUnit;
			this.Number = item.Number;
			this.Amount = item.Amount;
			this.Price = item.Price;
			// An item with no category gets -1; SortIndex is not set here and stays 0.
			this.CategoryId = item.Category == null ? -1 : item.Category.Id;
			this.IsProduction = item.IsProduction;
			this.Active = item.Active;
		}

		#endregion
	}
}
