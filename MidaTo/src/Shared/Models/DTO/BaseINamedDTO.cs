/*
 * Stores any INamed item as a SQLite row of Id, Name and a caller-chosen Type.
 */
using SQLite;
using System;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
    /// <summary>
    /// Data transfer/storage object for **BaseINamed** classes.
    /// </summary>
    public class BaseINamedDTO
	{
		#region Properties

		/// <summary>
		/// Index is the auto-incremented key, so several rows can share an Id, for example under
		/// different Type values.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Index { get; set; }

		public int Id { get; set; }

		public string Name { get; set; }


		public int Type { get; set; }

		#endregion

		#region Constructor / Destructor

		public BaseINamedDTO()
		{

		}

		public BaseINamedDTO(INamed item, int type)
		{
			this.Id = item.Id;
			this.Name = item.Name;
			this.Type = type;
		}

		#endregion
	}
}
