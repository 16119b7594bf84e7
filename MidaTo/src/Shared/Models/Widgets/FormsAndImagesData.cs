/*
 * Holds the forms-and-images widget data: two totals shown as the Left and Right texts, and a
 * window of DaysShiftCount days kept in two collections, Items and ReversedItems. End and
 * DaysShiftCount together fix the window, because a write to either one recomputes Start.
 * InsertRange is the fill path: it replaces the contents of both collections with the given days,
 * pads the window with empty days, and then raises change notices for both.
 * CheckDirectionAndLastDate lets the pager stop scrolling right once the first item is today, and
 * Reset empties everything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Widgets
{
    public class FormsAndImagesData : WidgetDataBase<DayFormImage>
    {
        private ObservableCollection<DayFormImage> range;

        private ObservableCollection<DayFormImage> reversedRange;
        
        private double totalUploadedImages;

        [JsonProperty("TotalUploadedImages")]
        public double TotalUploadedImages
        {
            get
            {
                return this.totalUploadedImages;
            }

            set
            {
                this.totalUploadedImages = value;
                // Left is computed from this total, so bindings on Left are told to refresh.
                OnPropertyChanged("Left");
            }
        }

        private double totalUnprocessedForms;

        [JsonProperty("TotalUnprocessedForms")]
        public double TotalUnprocessedForms
        {
            get
            {
                return this.totalUnprocessedForms;
            }

            set
            {
                this.totalUnprocessedForms = value;
                // Right is computed from this total, so bindings on Right are told to refresh.
                OnPropertyChanged("Right");
            }
        }

        [JsonIgnore]
        public override DateTime Start
		{
            get
            {
                return this.start;
            }

			set
			{
				// Start is also set by the End setter; writing it directly leaves End and
				// DaysShiftCount unchanged.
				this.start = value;
			}
		}
        
        [JsonIgnore]
        public override DateTime End
		{
            get
            {
                return this.end;
            }

			set
			{
				// Start is derived so that the window holds DaysShiftCount days including End:
				// with End on the 10th and a count of 7, Start is the 4th.
				this.end = value;
                //Compute Start
                Start = this.end.AddDays(-this.DaysShiftCount + 1);
			}
		}

        private int daysShiftCount;

        /*
         *   OPM-154 
         */
        [JsonIgnore]
        public override int DaysShiftCount
        {
            get
            {
                return this.daysShiftCount;
            }

            set
            {
                // The count is stored first, and then End is written back to itself so that its
                // setter recomputes Start with the new count; a count of 0 puts Start one day
                // after End.
                this.daysShiftCount = value;
                //compute end date
                End = this.end;
            }
        }

        /// <summary>
        /// For test purpose
        /// </summary>
        public override string Left
        {
            get
            {
                return this.TotalUploadedImages.ToString();
            }
        }

        /// <summary>
        /// For test purpose
        /// </summary>
        public override string Right
        {
            get
            {
                return this.TotalUnprocessedForms.ToString();
            }
        }

        [JsonProperty("DaysData")]
        public override ObservableCollection<DayFormImage> Items
        {
            get
            {
                return this.range;
            }

            set
            {                
                this.range = value;
                OnPropertyChanged("Items");
            }
        }

        public override ObservableCollection<DayFormImage> ReversedItems
		{
			get
			{
                return this.reversedRange;
            }

            set
            {
                this.reversedRange = value;
                if (value != null && value.Count > 0)
                {
                    // A non-empty value is replaced by a new collection sorted by Date ascending,
                    // so the caller's collection is not kept; null or empty input is stored as
                    // given.
                    this.reversedRange = new ObservableCollection<DayFormImage>(value.OrderBy(i => i.Date));
                }
                else
                {
                    this.reversedRange = value;
                }
                OnPropertyChanged("ReversedItems");
            }
		}        

        public FormsAndImagesData()
        {
            // Both collections start empty, because InsertRange and Reset call Clear on them.
            this.range = new ObservableCollection<DayFormImage>();

            this.reversedRange = new ObservableCollection<DayFormImage>();
        }

        public void InsertRange(ObservableCollection<DayFormImage> additionalRange, int itemsPerPage)
        {
            this.range.Clear();
            this.reversedRange.Clear();

            // This is the number of padding days needed to fill the window; when more items arrive
            // than DaysShiftCount it is negative, no padding is added, and all items are still
            // kept.
            int need = this.daysShiftCount - additionalRange.Count;

            for(int i = 0; i < additionalRange.Count; i++)
            {
                var item = additionalRange[i];
                this.range.Add(item);
                // Items keeps the input order, while each item is put at the front of
                // ReversedItems, so that collection ends up in the opposite order.
                this.reversedRange.Insert(0, item);
            }

            if(need != 0)
            {
                // Padding continues from the day before the last input item, which sits at
                // ReversedItems[0], or starts at End when no items arrived. Example: a count of 7
                // and five items whose last is dated the 3rd add empty days for the 2nd and the
                // 1st, appended to Items and put at the front of ReversedItems.
                DateTime target = this.reversedRange.Count > 0 ? this.reversedRange[0].Date.AddDays(-1) : this.end;
                
                for(int i = 0; i < need; i++)
                {
                    var item = new DayFormImage
                    {
                        Date = target,
                        TotalFomsAndImagesRegistred = 0,
                        IsEmpty = true
                    };
                    this.range.Add(item);
                    this.reversedRange.Insert(0, item);

                    target = target.AddDays(-1);
                }
            }

            // Clear, Add and Insert already raise collection events; these notices refresh
            // bindings on the two properties themselves.
            OnPropertyChanged("Items");
            OnPropertyChanged("ReversedItems");
        }

        public override bool CheckDirectionAndLastDate(ScrollDirection direction)
        {
            bool flag = true;
            // Only a rightward scroll over a non-empty window can be blocked; every other case
            // returns true.
            if (this.range.Count > 0 && direction == ScrollDirection.Right)
            {
                var lastDate = this.range[0].Date;
                var today = DateTime.Today;
                // Only the calendar date is compared, so the time part of the first item's Date
                // does not matter.
                if (lastDate.Year == today.Year &&
                    lastDate.Month == today.Month &&
                    lastDate.Day == today.Day)
                {
                    //Disable scroll
                    flag = false;
                }
            }
            return flag;
        }

        public override void Reset()
        {
            // The totals are zeroed through their setters so that Left and Right refresh.
            base.Reset();
            this.range.Clear();
            this.reversedRange.Clear();
            this.TotalUnprocessedForms = 0;
            this.TotalUploadedImages = 0;
        }
	} 
}
