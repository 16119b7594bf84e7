/*
 * Collects worked-hour registrations for attestation by an external approver and keeps a
 * per-employee summary of the selected ones. ChangeItemSelection toggles one item and rebuilds the
 * summary at once. ComputeSummary groups the selected items by EmployeeId in a sorted dictionary
 * and sums their worked and machine hours. It then refills Summary with those groups, or with a
 * single placeholder item marked NormalItem false when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class ExternalHoursAttestation
    {
        public ObservableList<WHItem> SelectedWHRegistrations { get; set; }
        public ObservableList<WHSummaryItem> Summary { get; set; }

        public DateTime PeriodFrom { get; set; } = DateTime.MinValue;
        public DateTime PeriodTo { get; set; } = DateTime.MinValue;

        public ExternalApprover Approver { get; set; }

        public ExternalHoursAttestation()
        {
            SelectedWHRegistrations = new ObservableList<WHItem>();
            Summary = new ObservableList<WHSummaryItem>();
        }

        /// <summary>
        /// Working map from employee id to summary, emptied and refilled by each ComputeSummary.
        /// Its sorting puts Summary in employee id order.
        /// </summary>
        SortedDictionary<string, WHSummaryItem> dict = new SortedDictionary<string, WHSummaryItem>();

        public void ChangeItemSelection(int position)
        {
            // position must be a valid index into SelectedWHRegistrations.
            var item = SelectedWHRegistrations[position];

            item.IsSelected = !item.IsSelected;
            ComputeSummary();
        }

        public int SelectionCount { get; set; } = 0;

        public string SignatureUrl { get; internal set; }
        public string InfoText { get; internal set; }

        public void ComputeSummary()
        {
            SelectionCount = 0;
            dict.Clear();

            for (int i = 0; i < SelectedWHRegistrations.Count; i++)
            {
                var wh = SelectedWHRegistrations[i];

                if (wh.IsSelected)
                {
                    var summary = (WHSummaryItem)null;
                    // The id is a SortedDictionary key, so it must not be null.
                    var key = wh.EmployeeId ;

                    if (dict.ContainsKey(key))
                    {
                        summary = dict[key];
                    }
                    else
                    {
                        summary = new WHSummaryItem { UserId = key, UserName = wh.EmployeeName };
                        dict.Add(key, summary);
                    }

                    // Example: two selected items for one employee of 7:30 and 1:00, where the
                    // first has two machines of 1:00 each, give HoursWorked 8.5 and
                    // MachineHoursUsed 2.
                    summary.HoursWorked += wh.Hours.TotalHours;
                    summary.MachineHoursUsed += wh.Machines.Sum(x => x.MachineTime.TotalHours);

                    SelectionCount++;
                }
            }

            Summary.Clear();

            if (dict.Count > 0)
            {
                Summary.AddRange(dict.Values);
            }
            else
            {
                Summary.Add(new WHSummaryItem
                {
                    NormalItem = false,
                    Title = ViewModels.ViewModelBase.StringService.YouHaveUncheckedAllItems,
                    Description = ViewModels.ViewModelBase.StringService.YouHaveUncheckedAllItemsExplanation
                });
            }
        }

        /// <summary>
        /// This leaves Summary and SelectionCount untouched, so call ComputeSummary afterwards to
        /// bring them back in line.
        /// </summary>
        public void ResetSelectionState()
        {
            for (int i = 0; i < SelectedWHRegistrations.Count; i++)
            {
                SelectedWHRegistrations[i].IsSelected = true;
            }
        }

        /// <summary>
        /// Approver, SignatureUrl and InfoText are kept. The period returns to MinValue, the same
        /// value a new instance starts with.
        /// </summary>
        public void Clear()
        {
            SelectedWHRegistrations.Clear();
            Summary.Clear();
            dict.Clear();

            SelectionCount = 0;

            PeriodFrom = DateTime.MinValue;
            PeriodTo = DateTime.MinValue;
        }
    }
}
