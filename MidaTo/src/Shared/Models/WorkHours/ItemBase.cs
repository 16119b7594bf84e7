/*
 * Base for the day-and-item hierarchy. It stores a date-only value, a parent link, a duration and
 * the empty, locked, commented and change-log flags that Day aggregates from its items. Subclasses
 * override Level, Name and the totals.
 */
using System;
using MidaTo.Shared;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Models.WorkHours
{
	public abstract class ItemBase : BindableBase, IEquatable<ItemBase>
	{
		private string name = "*Item Name*";
		protected TimeSpan timeTotal;
		protected double totalHoursWithBreak;
		protected DateTime date;
		protected Models.WorkHours.ItemBase parent;
		protected bool isEmpty;
		protected bool isLocked;
		protected bool hasChangeLog;
		protected bool isCommented;

		public virtual HierarchyLevel Level { get { return HierarchyLevel.Item; } }

		public virtual string Name
		{
			get { return name; }
		}

		public virtual TimeSpan TimeTotal
		{
			get { return timeTotal; }
			protected set
			{
				SetProperty(ref timeTotal, value);
			}
		}

		public double TotalHoursWithBreak
		{
			get { return totalHoursWithBreak; }
			protected set
			{
				totalHoursWithBreak = value;
			}
		}

		public virtual DateTime Date
		{
			get { return date; }
			set
			{
				// The time of day is dropped, so Date and the equality below see only the calendar
				// date of the value passed in.
				DateTime newDate = new DateTime(value.Year, value.Month, value.Day);
				SetProperty(ref date, newDate);
			}
		}

		public ItemBase Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		public virtual bool IsEmpty
		{
			get { return isEmpty; }
			set
			{
				SetProperty(ref isEmpty, value);
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Equality walks up the parent chain: same date, same level, and parents either both
		/// absent or equal in turn; durations and flags are ignored.
		/// </summary>
		public bool Equals(ItemBase other)
		{
			if (other == null)
				return false;

			if (this == null)
				return false;

			if (!date.Equals(other.date))
				return false;

			if (Level != other.Level)
				return false;

			if (parent == null && other.parent != null)
				return false;
			if (parent != null && other.parent == null)
				return false;
			if (parent != null && other.parent != null)
			{
				if (!parent.Equals(other.parent))
					return false;
			}

			return true;
		}

		public virtual double OveralTotal
		{
			get { return this.timeTotal.TotalHours; }
			// Shares the timeTotal field with TimeTotal: setting 7.5 makes TimeTotal 7 h 30 min;
			// Day overrides this with its own field.
			set { SetProperty(ref timeTotal, TimeSpan.FromHours(value)); }
		}
		public virtual bool IsCommented
		{
			get { return isCommented; }
			set
			{
				SetProperty(ref isCommented, value);
			}
		}

		public virtual bool HasChangeLog
		{
			get { return hasChangeLog; }
			set
			{
				SetProperty(ref hasChangeLog, value);
			}
		}

		public virtual bool IsLocked
		{
			get { return isLocked; }
			set
			{
				SetProperty(ref isLocked, value);
			}
		}
	}
}
