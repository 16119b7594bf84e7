using System;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAHazard: BaseINamed, ICloneable, IEquatable<SJAHazard>
	{
		public bool NeedDescription { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// The copy carries id, name, Description and NeedDescription; other base members stay at
		/// their defaults.
		/// </summary>
		public object Clone()
		{
			return new SJAHazard
			{
				id = this.id,
				name = this.name,
				Description = this.Description,
				NeedDescription = this.NeedDescription
			};
		}


		/// <summary>
		/// Compares only id and Description; NeedDescription is ignored.
		/// </summary>
		public bool Equals(SJAHazard other)
		{
			if (other == null)
				return false;

			if (other.id != id)
				return false;

			if (other.Description != this.Description)
				return false;

			return true;
		}
	}
}
