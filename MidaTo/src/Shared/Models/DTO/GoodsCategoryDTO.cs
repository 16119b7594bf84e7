/*
 * Stores a goods category as a SQLite row keyed by its own Id. The constructor copies Id, Name and
 * Production; SortIndex stays 0 until a caller sets it.
 */
using SQLite;
using MidaTo.Shared.Models.Goods;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsCategoryDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id { get; set; }


		public string Name { get; set; }

		public bool Production { get; set; } 
		#endregion

		public int SortIndex { get; set; }

		#region Constructor / Destructor

		public GoodsCategoryDTO()
		{

		}

		public GoodsCategoryDTO(GoodsCategory item)
		{
			this.Id = item.Id;
			this.Name = item.Name;
			this.Production = item.Production;
		}

		#endregion
	}
}
