/*
 * A lookup entry of id, name, code and flags; only Id raises a change notification, and ordering
 * and INamed equality go by Id alone.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.WorkHours
{
	public class DayTimeItem : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
	{
		#region Private storage fields
		private int id;
		#endregion

		#region Public, observable properties
		public int Id
		{
			get { return id; }
			set
			{
				SetProperty(ref id, value);
			}
		}

		public string AlternativeId { get; set; }

		public string Name { get; set; }

		public string Code { get; set; }

		public bool IsActive { get; set; }
		#endregion

		public bool LogicAttributeIsSelected { get; set; }


		public long LongId
		{
			get;
			set;
		}

		#region Comparison
		/// <summary>
		/// other must not be null, since its Id is read without a check.
		/// </summary>
		public int CompareTo(INamed other)
		{
			return this.id.CompareTo(other.Id);
		}

		public bool Equals(INamed other)
		{
			return this.id == other.Id;
		}
		#endregion
	}
}
