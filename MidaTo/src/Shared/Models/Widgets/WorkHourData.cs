/*
 * Defines ToolsData, the data for the tools widget, and WidgetBase, a plain holder of a name and
 * an id. ToolsData keeps a day window whose Start is recomputed on each write to End or
 * DaysShiftCount. InsertRange fills Items and ReversedItems in opposite orders and pads missing
 * days with empty DayTool entries. CheckDirectionAndLastDate blocks scrolling right when the first
 * item is today. The two totals, ToolsToday and ToolsAvailable, are read back as the Left and
 * Right texts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Widgets
{
    public class ToolsData : WidgetDataBase<DayTool>
	{
        private ObservableCollection<DayTool> range;

        private ObservableCollection<DayTool> reversedRange;

        /// <summary>
        /// ToolsToday and ToolsAvailable are plain auto-properties, so changing them raises no
        /// notice for Left or Right.
        /// </summary>
        [JsonProperty("ToolsToday")]
        public double ToolsToday { get; set; }

        [JsonProperty("ToolsAvailable")]
        public double ToolsAvailable { get; set; }

        [JsonIgnore]
		public override DateTime Start
		{
            get
            {
                return this.start;
            }

			set
			{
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
				// Start is End minus (DaysShiftCount - 1) days: End on the 20th with a count of 14
				// gives Start on the 7th.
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
                // Re-assigning End after the count changes is what refreshes Start.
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
                return this.ToolsToday.ToString();
            }
        }

        /// <summary>
        /// For test purpose
        /// </summary>
        public override string Right
        {
            get
            {
                return this.ToolsAvailable.ToString();
            }
        }

        public override ObservableCollection<DayTool> Items {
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

        public override ObservableCollection<DayTool> ReversedItems
		{
			get
			{
                //OPM-145
                return this.reversedRange;
            }

            set
            {
                // Non-empty input is replaced by a copy sorted by Date ascending; null or empty
                // input is stored as is.
                if (value != null && value.Count > 0)
                {
                    this.reversedRange = new ObservableCollection<DayTool>(value.OrderBy(i => i.Date));
                }
                else
                {
                    this.reversedRange = value;
                }
                OnPropertyChanged("ReversedItems");
            }
		}

        public ToolsData()
        {
            this.range = new ObservableCollection<DayTool>();

            this.reversedRange = new ObservableCollection<DayTool>();
        }
        
        public void InsertRange(ObservableCollection<DayTool> additionalRange, int itemsPerPage)
        {
            this.range.Clear();
            this.reversedRange.Clear();

            // With DaysShiftCount 7 and seven items no padding is added; with no items all seven
            // are empty days counting back from End.
            int need = this.daysShiftCount - additionalRange.Count;

            for(int i = 0; i < additionalRange.Count; i++)
            {
                var item = additionalRange[i];
                this.range.Add(item);
                this.reversedRange.Insert(0, item);
            }

            if(need != 0)
            {
                // Padding starts the day before the last input item, which the loop above placed
                // at ReversedItems[0].
                DateTime target = this.reversedRange.Count > 0 ? this.reversedRange[0].Date.AddDays(-1) : this.end;
                
                for(int i = 0; i < need; i++)
                {
                    var item = new DayTool
                    {
                        Date = target,
                        Movements = 0,
                        IsEmpty = true
                    };
                    this.range.Add(item);
                    this.reversedRange.Insert(0, item);

                    // Each further padding day steps one day earlier.
                    target = target.AddDays(-1);
                }
            }

            OnPropertyChanged("Items");
            OnPropertyChanged("ReversedItems");
        }

        public override bool CheckDirectionAndLastDate(ScrollDirection direction)
        {
            bool flag = true;
            if(this.range.Count > 0 && direction == ScrollDirection.Right)
            {
                // The first item's calendar date is compared with today; a match refuses the
                // rightward scroll.
                var lastDate = this.range[0].Date;
                var today = DateTime.Today;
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
            base.Reset();
            this.range.Clear();
            this.reversedRange.Clear();
            // Zeroing these auto-properties raises no change notice for Left or Right.
            this.ToolsToday = 0;
            this.ToolsAvailable = 0;
        }
    }

    /// <summary>
    /// Name and Id are plain stored values and raise no change notice when set.
    /// </summary>
    public class WidgetBase : BindableBase
    {
        protected string name;

        [JsonProperty("Name")]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        protected int id;

        [JsonProperty("Id")]
        public int Id
        {
            get
            {
                return this.id;
            }

            set 
            {
                this.id = value;
            }
        }
    }
}
