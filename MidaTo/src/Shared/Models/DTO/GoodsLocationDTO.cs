/*
 * Stores a goods location as a SQLite row keyed by its own Id; the constructor copies Id, Name and
 * IsActive and leaves SortIndex at 0.
 */
using SQLite;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class GoodsLocationDTO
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

		public bool IsActive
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

		public GoodsLocationDTO()
		{

		}

		public GoodsLocationDTO(GoodsLocation location)
		{
			this.Id = location.Id;
			this.Name = location.Name;
			this.IsActive = location.IsActive;
		}

		#endregion

	}
}
