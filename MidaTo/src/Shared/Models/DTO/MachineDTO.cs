/*
 * Stores a machine as a SQLite row keyed by its own Id, copying its category, capacity limits,
 * display flags and favorite flag, with the responsible users kept as JSON text.
 */
using SQLite;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class MachineDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id { get; set; }


		public string Name { get; set; }

		public string InternalNumber { get; set; }

		public int CategoryId { get; set; }

		public bool ShowInWorkRegistration { get; set; }

		public bool IsTrailer { get; set; }

		public double MaxTon { get; set; }

		public double MaxM3 { get; set; }

		public bool HideInTransportation { get; set; }

		public string ResponsibleUsers { get; set; }

		public bool IsFavorite { get; set; }

		public int SortIndex { get; set; } 
		#endregion

		#region Constructor / Destructor

		public MachineDTO()
		{

		}

		/// <summary>
		/// SortIndex is not set here and stays 0 until a caller assigns it.
		/// </summary>
		public MachineDTO(Machine machine)
		{
			this.Id = machine.Id;
			this.Name = machine.Name;
			this.InternalNumber = machine.InternalNumber;
			this.CategoryId = machine.CategoryId;
			this.ShowInWorkRegistration = machine.ShowInWorkRegistration;
			this.IsTrailer = machine.IsTrailer;
			this.IsFavorite = machine.IsFavorite;
			this.MaxTon = machine.MaxTon;
			this.MaxM3 = machine.MaxM3;
			this.IsFavorite = machine.IsFavorite;
			this.HideInTransportation = machine.HideInTransportation;
			// The whole ResponsibleUsers value is serialized, so readers must deserialize it to
			// get the users back.
			this.ResponsibleUsers = JsonConvert.SerializeObject(machine.ResponsibleUsers);
		}

		#endregion
	}
}
