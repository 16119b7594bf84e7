/*
 * One named wage amount in a summary, bindable and identified only by Id for ordering and
 * equality.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.WorkHours
{
    public class WageSummaryItem : BaseINamed
    {
        public override string Name { get; set; }
        public override string AlternativeId { get => alternativeId; set => SetProperty(ref alternativeId, value); }
        public override bool LogicAttributeIsSelected { get => logicSelected; set => SetProperty(ref logicSelected, value); }

        private double amount;
        public double Value
        {
            get { return amount; }
            set {
                // DisplayValue is re-raised because its text is derived from this amount.
                SetProperty(ref amount, value);
                OnPropertyChanged(nameof(DisplayValue));
            }
        }

        [JsonIgnore]
        public bool IsAdditional { get; set; }

        [JsonIgnore]
        public string DisplayValue
        {
            get
            {
                var result = string.Empty;
                // double.MinValue marks a missing value and shows as empty; other values show up
                // to two decimals, so 7.456 shows 7.46 and 8 shows 8.
                if (this.amount != double.MinValue)
                {
                    result = string.Format("{0:0.##}", this.amount);
                }
                return result;
            }
        }

		public override int Id { get => id; set => SetProperty(ref id, value); }

        bool isSum;
        [JsonIgnore]
        public bool IsSum
        {
            get { return isSum; }
            set { SetProperty(ref isSum, value, nameof(IsSum), true); }
        }

        /// <summary>
        /// Ordering and equality use Id alone, so items with the same Id but different names or
        /// values count as equal.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        public override bool Equals(INamed other)
        {
            return id == other.Id;
        }
	}
}
