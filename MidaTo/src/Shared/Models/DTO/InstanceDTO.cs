/*
 * Stores top-level instances and their sub-instances in one SQLite table keyed by Id, with
 * ParentId and Order placing each sub-instance. Because both kinds share that key, an instance and
 * a sub-instance with equal ids collide. InstanceDTOComparer treats two DTOs as equal when their
 * ids match.
 */
using SQLite;
using MidaTo.Shared.Models.Menu;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class InstanceDTOComparer : EqualityComparer<InstanceDTO>
	{
		#region Methods

		public override bool Equals(InstanceDTO x, InstanceDTO y)
		{
			if (x == null && y == null)
				return true;
			else if (x == null && y != null)
				return false;
			else if (x != null && y == null)
				return false;

			return x.Id == y.Id;
		}

		/// <summary>
		/// Hashes Id only, which matches Equals; obj must not be null.
		/// </summary>
		public override int GetHashCode(InstanceDTO obj)
		{
			return obj.Id.GetHashCode();
		}

		#endregion
	}

	/// <summary>
	/// Data transfer object for instances. Ignores relations.
	/// </summary>
	public class InstanceDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id { get; set; }

		public string Name { get; set; }

		public string IconName { get; set; }

		public int ParentId { get; set; }

		public int Order { get; set; } 
		#endregion

		#region Constructor / Destructor

		public InstanceDTO()
		{

		}

		public InstanceDTO(Instance instance)
		{
			this.Id = instance.Id;
			this.Name = instance.Name;
			this.IconName = instance.IconName;
			// A value of -1 in ParentId and Order marks a top-level instance.
			this.ParentId = -1;
			this.Order = -1;
		}

		/// <summary>
		/// Sub-instance 12 at position 0 under instance 3 gives Id 12, ParentId 3 and Order 0;
		/// IconName stays null.
		/// </summary>
		public InstanceDTO(SubInstance subinstance, int parentId, int order)
		{
			this.Id = subinstance.Id;
			this.Name = subinstance.Name;
			this.ParentId = parentId;
			this.Order = order;
		} 
		#endregion
	}
}
