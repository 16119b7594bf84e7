/*
 * Stores a goods unit as a SQLite row keyed by its own Id; the constructor copies Id and Name and
 * leaves SortIndex at 0.
 */
using SQLite;
using MidaTo.Shared;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsUnitDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public int SortIndex
		{
			get;
			set;
		}

		#endregion

		#region Constructor / Destructor

		public GoodsUnitDTO()
		{

		}

		public GoodsUnitDTO(GoodsUnit item)
		{
			this.Id = item.Id;
			this.Name = item.Name;
		}

		#endregion
	}
}
