/*
 * Describes a date range either as fixed custom dates or as a preset such as this week or last
 * month. For presets, From and To recompute the range from the current clock on every read and
 * cache it in the backing fields. CustomPeriod returns whatever was stored. Name falls back to a
 * localized label for the preset when no name was set. Equality as a Period compares the resolved
 * dates, whereas INamed equality and ordering use Id.
 */
using System;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Helpers;

namespace MidaTo.Shared.Models.WorkHours
{
	public class Period : BaseINamed, IEquatable<Period>, ICloneable
	{
		DateTime from;
		DateTime to;
		PeriodType type;


		public override string AlternativeId
		{
			get;
			set;
		}

		public override int Id
		{
			get { return id; }
			set { id = value; }
		}

		public override bool LogicAttributeIsSelected
		{
			get;
			set;
		}

		public override string Name
		{
			get
			{
				// A stored name takes precedence; otherwise the label follows Type, and DoNothing
				// or an unlisted type gives an empty string.
				if (!string.IsNullOrEmpty(name))
					return name;

				string text = string.Empty;

				switch (type)
				{
					case PeriodType.CustomPeriod:
						text = ViewModelBase.StringService.CustomPeriod;
						break;
					case PeriodType.LastMonth:
						text = ViewModelBase.StringService.LastMonth;
						break;
					case PeriodType.LastWeek:
						text = ViewModelBase.StringService.LastWeek;
						break;
					case PeriodType.LastYear:
						text = ViewModelBase.StringService.LastYear;
						break;
					case PeriodType.LastThreeMonths:
						text = ViewModelBase.StringService.PreviousThreeMonths;
						break;
					case PeriodType.LastTwoMonths:
						text = ViewModelBase.StringService.PreviousTwoMonths;
						break;
					case PeriodType.ThisMonth:
						text = ViewModelBase.StringService.ThisMonth;
						break;
					case PeriodType.ThisWeek:
						text = ViewModelBase.StringService.ThisWeek;
						break;
					case PeriodType.ThisYear:
						text = ViewModelBase.StringService.ThisYear;
						break;
					case PeriodType.Today:
						text = ViewModelBase.StringService.Today;
						break;
					case PeriodType.DoNothing:
						break;
					default:
						break;
				}

				return text;
			}
			set
			{
				name = value;
			}
		}



		public object Clone()
		{
			// Name is read through its getter, so a generated label becomes the copy's stored
			// name; from and to are copied from the fields, so they hold the dates of the last
			// read of From and To.
			return new Period
			{
				Id = this.Id,
				Name = this.Name,
				Type = this.Type,
				from = this.from,
				to = this.to
			};
		}

		/// <summary>
		/// Get or sets dates depending on PeriodType from and to dates.
		/// </summary>
		/// <value>DateTime representingperiods start date.</value>
		public DateTime From
		{
			get
			{
				// Custom periods return the stored date untouched; each preset listed below
				// overwrites the field, so a value set through the setter is replaced on the next
				// read.
				if (Type == PeriodType.CustomPeriod)
					return from;

				DateTime now = DateTime.Now;
				DateTime fromDay, toDay;
				// This week starts at midnight of the helper's first day and ends at 23:59:59 of
				// its last day; LastWeek shifts both helper bounds back seven days.
				DateTimeHelper.GetFirstAndLastDayOfWeek(now, out fromDay, out toDay);

				switch (Type)
				{
					case PeriodType.ThisMonth:
						from = new DateTime(now.Year, now.Month, 1);
						break;
					case PeriodType.LastMonth:
						DateTime lastMonth = now.AddMonths(-1);
						from = new DateTime(lastMonth.Year, lastMonth.Month, 1);
						break;
					case PeriodType.ThisYear:
						from = new DateTime(now.Year, 1, 1);
						break;
					case PeriodType.LastYear:
						from = new DateTime(now.Year - 1, 1, 1);
						break;
					case PeriodType.Today:
						from = DateTime.Today;
						break;
					case PeriodType.ThisWeek:
						from = new DateTime(fromDay.Year, fromDay.Month, fromDay.Day, 0, 0, 0);
						break;
					case PeriodType.LastWeek:
						from = fromDay.AddDays(-7);
						break;
					case PeriodType.LastTwoMonths:
						// Going back 59 days and ending today gives a 60-day span counting both
						// ends; 89 days below gives 90.
						DateTime twoMonthsAgo = now.AddDays(-59);
						from = new DateTime(twoMonthsAgo.Year, twoMonthsAgo.Month, twoMonthsAgo.Day);
						break;
					case PeriodType.LastThreeMonths:
						DateTime threeMonthsAgo = now.AddDays(-89);
						from = new DateTime(threeMonthsAgo.Year, threeMonthsAgo.Month, threeMonthsAgo.Day);
						break;
					default:
						break;
				}

				return from;
			}
			set
			{
				from = value;
			}
		}

		/// <summary>
		/// Get or set dates depending on PeriodType from and to dates.
		/// </summary>
		/// <value>The period to.</value>
		public DateTime To
		{
			get
			{
				if (Type == PeriodType.CustomPeriod)
					return to;

				DateTime now = DateTime.Now;
				DateTime fromDay, toDay;
				DateTimeHelper.GetFirstAndLastDayOfWeek(now, out fromDay, out toDay);

				switch (Type)
				{
					case PeriodType.ThisMonth:
						// Month and year ends fall at midnight at the start of the last day.
						to = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month));
						break;
					case PeriodType.LastMonth:
						DateTime lastMonth = now.AddMonths(-1);
						to = new DateTime(lastMonth.Year, lastMonth.Month, DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month));
						break;
					case PeriodType.ThisYear:
						to = new DateTime(now.Year, 12, 31);
						break;
					case PeriodType.LastYear:
						to = new DateTime(now.Year - 1, 12, 31);
						break;
					case PeriodType.Today:
					case PeriodType.LastTwoMonths:
					case PeriodType.LastThreeMonths:
						to = DateTime.Today;
						break;
					case PeriodType.ThisWeek:
						to = new DateTime(toDay.Year, toDay.Month, toDay.Day, 23, 59, 59);
						break;
					case PeriodType.LastWeek:
						to = toDay.AddDays(-7);
						break;
					default:
						break;
				}

				return to;
			}
			set
			{
				to = value;
			}
		}



		/// <summary>
		/// Gets or sets the type of the period.
		/// </summary>
		/// <value>The type of the period.</value>
		public PeriodType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Period"/> class.
		/// </summary>
		public Period()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Period"/> class.
		/// </summary>
		/// <param name="week">Week.</param>
		public Period(Week week)
		{
			// With CustomPeriod set, From and To return the week's first and last day exactly as
			// stored.
			this.Type = PeriodType.CustomPeriod;
			this.From = week.FirstDay;
			this.To = week.LastDay;
		}

		#region Overrides
		public override string ToString()
		{
			// Both ends go through the getters, so a preset shows its range as of now.
			return string.Format("{0}-{1}", TimeHelper.DisplayDateFormat(From), TimeHelper.DisplayDateFormat(To));
		}

		/// <summary>
		/// Determines whether the specified <see cref="Period"/> is equal to the current <see cref="Period"/>.
		/// </summary>
		/// <returns><c>true</c> if the specified <see cref="Period"/> is equal to the current <see cref="Period"/>; otherwise, <c>false</c>.</returns>
		/// <param name="other">The <see cref="Period"/> to compare with the current <see cref="Period"/>.</param>
		public bool Equals(Period other)
		{
			if (other == null)
				return false;

			// Two periods with different ids or types still count as equal when their resolved
			// dates match.
			if (From == other.From && To == other.To)
				return true;

			return false;
		}


		public override bool Equals(INamed other)
		{
			if (other == null)
				return false;

			return this.Id == other.Id;
		}

		public override int CompareTo(INamed other)
		{
			// A null other sorts before this period.
			if (other == null)
				return 1;

			return this.Id.CompareTo(other.Id);
		}
		#endregion
	}
}
