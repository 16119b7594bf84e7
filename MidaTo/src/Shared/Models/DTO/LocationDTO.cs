/*
 * Stores a location as a SQLite row keyed by its own Id, with a caller-given LocationType,
 * nullable flags flattened to bools and project ids kept as JSON.
 */
using SQLite;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using System;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class LocationDTO
	{
		#region Properties

		[PrimaryKey]
		public int Id { get; set; }


		public string Name { get; set; }

		public int Amount { get; set; }

		public bool Active { get; set; }

		public bool TogPickedUp { get; set; }

		public bool TogDelivered { get; set; }

		public bool HasTools { get; set; }

		public string ProjectIds { get; set; }

		public int SortIndex { get; set; }

		public LocationType Type { get; set; } 
		#endregion

		#region Constructor / Destructor

		public LocationDTO()
		{

		}

		public LocationDTO(Location location, LocationType type)
		{
			this.Type = type;

			this.Id = location.Id;
			this.Name = location.Name;
			this.Amount = location.Amount;
			// A null flag is stored as false, so null and false cannot be told apart in the row.
			this.Active = location.Active.HasValue && location.Active.Value;
			this.TogDelivered = location.TOG_Delivered.HasValue && location.TOG_Delivered.Value;
			this.TogPickedUp = location.TOG_PickedUp.HasValue && location.TOG_PickedUp.Value;
			this.HasTools = location.HasTools;
			// The list is serialized whole; a null list is written as the JSON text null.
			this.ProjectIds = JsonConvert.SerializeObject(location.ProjectIds);
		}

		#endregion
	}
}
