/*
 * Stores a machine category as a SQLite row keyed by its own Id; the mapping constructor copies Id
 * and Name and leaves SortIndex at 0.
 */
using SQLite;
using MidaTo.Shared.Models.Machines;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class MachineCategoryDTO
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

		public MachineCategoryDTO()
		{
		}

		public int SortIndex
		{
			get;
			set;
		} 
		#endregion

		#region Constructor / Destructor

		public MachineCategoryDTO(MachineCategory category)
		{
			this.Id = category.Id;
			this.Name = category.Name;
		}

		#endregion
	}
}
