/*
 * Represents one named, expandable group of wage summary items and turns its leading values into
 * pie-chart slices measured in degrees. Items is the serialized collection, and TopItems is
 * derived from it on demand and kept out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
namespace MidaTo.Shared.Models.WorkHours
{
    public class Summary
    {
        private List<ChartItem> topItems;
        [JsonProperty("Collection")]
        private ObservableCollection<WageSummaryItem> collection;

        public Summary() { }

        public string Name { get; set; }
        public bool IsExpanded { get; set; }

        [JsonIgnore]
        public List<ChartItem> TopItems
        {
            get
            {
                // The slices are built on first read and cached in topItems, so replacing Items
                // afterwards leaves the cached slices unchanged.
                if (this.topItems == null) {
                    topItems = new List<ChartItem>();
                    double total = Items.Sum(x => x.Value);
                    // Each of at most three leading items gets its share of the total scaled to
                    // 360 degrees; values 5, 3, 1, 1 give 180, 108 and 36.
                    for(int i = 0, count = Math.Min (Items.Count, 3); i < count; i++) {
                        topItems.Add (new ChartItem {
                            Name = Items[i].Name,
                            Value = Items[i].Value / total * 360d
                        });
                    }
                    // The remainder becomes one extra slice of 360 minus the others. It is named
                    // after the last item when exactly four exist, and Other otherwise, so the
                    // example above adds 36 for the fourth item.
                    if (Items.Count > 3){
                        topItems.Add (new ChartItem {
                            Name = Items.Count == 4 ? Items.Last ().Name : ViewModelBase.StringService.Other, 
                            Value = 360d - this.topItems.Sum(x => x.Value)
                        });
                    }
                }
                return topItems;
            }
        }

        public ObservableCollection<WageSummaryItem> Items
        {
            get { return collection; }
            set
            {
                collection = value;
            }
        }
    }
}
