using System;

namespace MidaTo.Shared.Models.WorkHours
{
	/// <summary>
	/// Project status; comparison and INamed equality use Id only.
	/// </summary>
	public class OnProjectStatus : INamed, IEquatable<INamed>, IComparable<INamed>, ICloneable, IEquatable<OnProjectStatus>
	{
		private int id;
		private string name;
		private bool absence;

		public bool Absence
		{
			get { return absence; }
			set { absence = value; }
		}

		public string AlternativeId
		{
			get;
			set;
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}
		public bool LogicAttributeIsSelected
		{
			get;
			set;
		}
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public long LongId
		{
			get;
			set;
		}

		#region ICloneable implementation

		public object Clone()
		{
			// A shallow copy; all fields are values or strings.
			return MemberwiseClone();
		}
		#endregion

		#region IComparable implementation

		/// <summary>
		/// Tell if this project status is greater, equal or less than the other, based on the project status ids
		/// </summary>
		/// <returns>The to.</returns>
		/// <param name="other">Other project status to compare with.</param>
		public int CompareTo(INamed other)
		{
			if (other == null)
				return 1;

			return this.id.CompareTo(other.Id);
		}
		#endregion

		#region IEquatable implementation

		/// <summary>
		/// Two statuses are equal when their ids are equal.
		/// </summary>
		public bool Equals(OnProjectStatus other)
		{
			if (other == null)
				return false;

			return this.id.Equals(other.Id);
		}

		public bool Equals(INamed other)
		{
			if (other == null) return false;
			return this.id.Equals(other.Id);
		}

		#endregion
	}
}
