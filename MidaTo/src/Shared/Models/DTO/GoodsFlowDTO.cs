/*
 * Stores a goods flow as a SQLite row keyed by its own Id; the constructor copies Id and Direction
 * and leaves SortIndex at 0.
 */
using SQLite;
using MidaTo.Shared.Models;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsFlowDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id
		{
			get;
			set;
		}

		public string Direction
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

		public GoodsFlowDTO()
		{

		}

		public GoodsFlowDTO(GoodsFlow goodsFlow)
		{
			this.Id = goodsFlow.Id;
			this.Direction = goodsFlow.Direction;
		}

		#endregion
	}
}
