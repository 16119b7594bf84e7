/*
 * Handles machine-hour editing for the current work-hour item and loads the lookup lists and week
 * pages that the work-hour screens bind to. SaveMachines checks and commits currentItem's Machines
 * rows, and ResetMachines discards them; both compare against MachinesBackup and can clear
 * currentMachine when an edit ends. Most loaders follow one shape: return OK at once when the
 * collection already has entries and force is false; otherwise raise a loading flag, call the
 * cache or data manager, and on an OK status clear the backing collection and raise change
 * notifications. Week pages are fetched backwards by GetWorkHoursAsync, which keeps start and end
 * as paging state between calls. Future weeks are added at the front of the list by
 * GetFutureWorkHoursAsync and removed again by HideFutureWorkHours. Failures come back as
 * BaseResult status codes, not exceptions, except in TransferAllToHourBank.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Allowances;
using MidaTo.Shared.Models.Results.Areas;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using System.Net;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Validates and commits currentItem's machine rows. It returns null when machine hours are
        /// mandatory but not enabled, NotAcceptable with a message for the first invalid unsaved
        /// row, or OK after recomputing totals and refreshing the backup. Callers must handle the
        /// null result as well as the status codes.
        /// </summary>
        public BaseResult SaveMachines()
        {
            //If machine hours is handled in MachinHourSelect. Don't save sets just the CurrentItem.ShowMachineHours ??
            if (!RegistrationRules.Instance.MachineHours && RegistrationRules.Instance.MandatoryMachineHour)
            {
                // Only hides the machine section here. No validation, backup or selection reset
                // happens on this path.
                currentItem.ShowMachineHours = false;
                return null;
            }

            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // With no machines there is nothing to validate. Change tracking is refreshed, and
            // BackupMachines, the same call the OK path makes below, runs only when the backup
            // still holds machines.
            if (currentItem.Machines.Count == 0)
            {
                if(currentItem.IsTracking)
                {
                    // Equals against backup tells whether the item still matches its snapshot, and
                    // Track receives that flag by reference. The same pair of steps appears at the
                    // end of this method and in TransferAllToHourBank.
                    bool unchanged = currentItem.Equals(backup);
                    currentItem.Track(ref unchanged);
                }
                if (currentItem.MachinesBackup.Count != 0)
                {
                    currentItem.BackupMachines();
                }
                currentMachine = null;
                CurrentMachineCategoryIndex = 0;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }
            // Only rows flagged Unsaved are checked, so rows accepted by an earlier save are not
            // checked again.
            for (int i = 0; i < currentItem.Machines.Count; i++)
            {
                if (currentItem.Machines[i].Unsaved)
                {
                    // A row fails when it names a real machine (Id above 0) with no positive
                    // driving time, or when its Id lies from int.MinValue+1 up to 0, meaning no
                    // machine is chosen. An Id equal to int.MinValue matches neither test and
                    // passes. Examples: Id 7 with zero DrivingTime fails on time; Id 0 fails as
                    // not selected; Id int.MinValue is accepted.
                    if ((currentItem.Machines[i].DrivingTime <= TimeSpan.Zero && currentItem.Machines[i].Id > 0) || (currentItem.Machines[i].Id <= 0 && currentItem.Machines[i].Id > int.MinValue))
                    {
                        result.StatusCode = HttpStatusCode.NotAcceptable;
                        result.Title = StringService.AlertInformation;
                        if (currentItem.Machines[i].Id <= 0 && currentItem.Machines[i].Id > int.MinValue)
                        {
                            // The not-selected message identifies the row by LocalIndex, while the
                            // time message below uses LocalName.
                            result.Error = string.Format(StringService.MachineIsNotSelected, currentItem.Machines[i].LocalIndex);
                        }
                        else if (currentItem.Machines[i].Id <= 0)
                        {
                            // Fixing a nasty bug where the machine is registered with time - then set to NA 
                            // (or some machine with id 0 - but caught above) and afterwards time is set to 0 => 
                            // The ok button does nothing because the unexpected null error here that goes nowhere
                        }
                        else
                        {
                            result.Error = string.Format(StringService.TimeNotReportedForMachine, currentItem.Machines[i].LocalName);
                        }
                        // Stops at the first invalid row, so only one error is reported. Rows
                        // before it have already had Unsaved cleared, and rows after it keep their
                        // flag.
                        break;
                    }
                    // The flag is cleared row by row during the loop, not after the whole list has
                    // passed.
                    currentItem.Machines[i].Unsaved = false;
                }
            }
            // Totals, backup and tracking are refreshed only when every unsaved row passed.
            if(result.StatusCode == HttpStatusCode.OK)
            {
                currentItem.CalculateMachineTotalHours();
                currentItem.BackupMachines();
                if (currentItem.IsTracking)
                {
                    bool unchanged = currentItem.Equals(backup);
                    currentItem.Track(ref unchanged);
                }
            }
            // The machine selection and category index are reset whether validation passed or not.
            currentMachine = null;
            CurrentMachineCategoryIndex = 0;
            return result;
        }

        /// <summary>
        /// Discards pending machine edits. Without force it changes nothing and returns
        /// MultipleChoices with the changes-will-be-lost message if Machines and MachinesBackup
        /// differ under MachineComparer or any row is still Unsaved. With force it removes the
        /// Unsaved rows and restores the backup. Calling again with force true goes past the
        /// warning.
        /// </summary>
        public BaseResult ResetMachines(bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // There is nothing to compare or restore, so OK is returned straight away.
            if (currentItem.Machines.Count == 0 && currentItem.MachinesBackup.Count == 0)
            {
                currentMachine = null;
                CurrentMachineCategoryIndex = 0;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                // RemoveAt shifts the later rows down, so i is stepped back after each removal.
                // Example: for [A,B,C] with B and C unsaved, removing B at index 1 moves C into
                // index 1, and i-- makes the loop visit index 1 again.
                for (int i = 0; i < currentItem.Machines.Count; i++)
                {
                    if (currentItem.Machines[i].Unsaved)
                    {
                        currentItem.Machines.RemoveAt(i);
                        i--;
                    }
                }
                currentItem.RestoreMachinesBackup();
                currentMachine = null;
                CurrentMachineCategoryIndex = 0;
            }
            else
            {
                // Except is a set difference that uses MachineComparer for equality, so it is
                // checked in both directions: rows added since the backup show up here, and rows
                // removed show up in the second check. Duplicates collapse: Machines [A] against
                // backup [A, A] gives 0 both ways.
                int c = currentItem.Machines.Except(currentItem.MachinesBackup, new MachineComparer()).Count();
                if (c > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
                c = currentItem.MachinesBackup.Except(currentItem.Machines, new MachineComparer()).Count();
                if (c > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }

                // Even when both lists hold the same machines, a row still flagged Unsaved blocks
                // a reset without force. SaveMachines clears that flag when it accepts a row.
                for (int i = 0; i < currentItem.Machines.Count; i++)
                {
                    if (currentItem.Machines[i].Unsaved)
                    {
                        result.StatusCode = HttpStatusCode.MultipleChoices;
                        result.Title = StringService.AlertInformation;
                        result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                        return result;
                    }
                }
            }
            // Reached on the force path or when no difference was found. Only the force branch
            // also resets CurrentMachineCategoryIndex.
            currentItem.CalculateMachineTotalHours();
            currentMachine = null;
            return result;
        }

        /// <summary>
        /// Puts the item's whole TimeSum into HoursToHourBank, replacing any earlier value rather
        /// than adding to it, then refreshes change tracking.
        /// </summary>
        public void TransferAllToHourBank()
        {
            if (currentItem == null)
            {
                throw new InvalidOperationException("SetCurrentItemAsync or CreateWorkhourItemAsync must be called prior to calling this method.");
            }

            currentItem.HoursToHourBank = currentItem.TimeSum;

            bool unchanged = currentItem.Equals(backup);
            currentItem.Track(ref unchanged);
        }

        /// <summary>
        /// Loads wage or unit additions according to additionType. The first switch picks the
        /// backing collection and the property name to notify. A collection that already has items
        /// is left alone unless force is set. A separate loading flag for each type is raised
        /// around the cache call and lowered after it.
        /// </summary>
        public async Task<BaseResult> GetWageAdditions(AdditionType additionType, bool force = false)
        {
            AdditionsResult result = new AdditionsResult();
            ObservableCollection<INamed> targetCollection = null;
            string propertyName = string.Empty;
            switch (additionType)
            {
                case AdditionType.Wage:
                    propertyName = nameof(WageAdditions);
                    targetCollection = wageAdditions;
                    break;
                case AdditionType.Unit:
                    propertyName = nameof(UnitAdditions);
                    targetCollection = unitAdditions;
                    break;
                default:
                    break;
            }

            // On a cache hit the new AdditionsResult carries only the OK status, not the items.
            if (targetCollection != null && targetCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }
            else
            {
                switch (additionType)
                {
                    case AdditionType.Wage:
                        LoadingWageAdditions = true;
                        break;
                    case AdditionType.Unit:
                        LoadingUnitAdditions = true;
                        break;

                    default:
                        break;
                }

                // Every cache call in these loaders passes false as the second argument, so force
                // only decides whether a fetch happens at all.
                result = await cache.GetAdditions(additionType, false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // On success the backing collection is cleared and a notification for
                    // WageAdditions or UnitAdditions is raised. On any other status the old items
                    // are kept and no notification is sent.
                    targetCollection.Clear();
                    OnPropertyChanged(propertyName);
                }

                switch (additionType)
                {
                    case AdditionType.Wage:
                        LoadingWageAdditions = false;
                        break;
                    case AdditionType.Unit:
                        LoadingUnitAdditions = false;
                        break;

                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads machine categories through the cache. The list may hold a placeholder with Id -1,
        /// which is not counted as loaded data.
        /// </summary>
        public async Task<BaseResult> GetMachineCategoriesAsync(bool force = false)
        {
            MachineCategoriesResult result = new MachineCategoriesResult();

            // Example: a list holding only the Id -1 placeholder gives preCount 1 and Count 1, so
            // 1 > 1 fails and a fetch happens. The placeholder plus two categories gives Count 3 >
            // 1, which returns the cached state.
            int preCount = 0;
            var dummy = MachineCategories.FirstOrDefault(x => x.Id == -1);
            if(dummy != null)
            {
                preCount = 1;
            }
            if (MachineCategories != null && MachineCategories.Count > preCount && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingMachinesCategories = true;
            result = await cache.GetMachineCategoriesAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                machineCategories.Clear();
                OnPropertyChanged(nameof(MachineCategories));
                // Views bound to ContextAwareCollection are also notified, but only when that
                // property is non-null.
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingMachinesCategories = false;
            return result;
        }

        public async Task<BaseResult> GetMachinesAsync(bool force = false)
        {
            MachinesResult result = new MachinesResult();

            // Here the placeholder count comes from the registration rule rather than from the
            // list contents. With MandatoryMachineHour set, a one-entry list counts as not loaded;
            // without it, one entry counts as loaded.
            int preCount = RegistrationRules.Instance.MandatoryMachineHour ? 1 : 0;
            // Defines that there is a dummy to set which doesnt need to be fetched...
            if (Machines != null && Machines.Count > preCount && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingMachines = true;
            result = await cache.GetMachinesAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                machines.Clear();
                OnPropertyChanged(nameof(Machines));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingMachines = false;
            return result;
        }

        /// <summary>
        /// Loads areas and then rebuilds the current area selection against the new list.
        /// </summary>
        public async Task<BaseResult> GetAreasAsync(bool force = false)
        {
            AreasResult result = new AreasResult();
            if (Areas != null && Areas.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingAreas = true;

            result = await cache.GetAreasAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                areas.Clear();
                // The selection is rebuilt in one of two ways. A non-empty currentAreas is handed
                // to SetCurrentAreas(false). Otherwise, for a saved item (Id > 0) whose SubProject
                // has areas, the selection is refilled with the areas whose SubProjectId matches
                // that subproject.
                if (currentAreas != null && currentAreas.Count > 0)
                {
                    SetCurrentAreas(false);
                }
                else if (currentItem != null && currentItem.Id > 0 && currentItem.SubProject != null && currentItem.SubProject.HasAreas)
                {
                    var selection = Areas.Where(x => x.SubProjectId == this.currentItem.SubProject.Id).ToList();
                    int selectionCount = selection.Count;
                    currentAreas.Clear();
                    // CurrentAreas is notified only when at least one area matched. With no match
                    // the selection stays empty and no notification is sent.
                    if (selectionCount > 0)
                    {
                        for (int i = 0; i < selectionCount; i++)
                        {
                            currentAreas.Add(selection[i]);
                        }

                        OnPropertyChanged(nameof(CurrentAreas));
                    }
                }

                // Areas is notified after the selection work, and only on an OK status.
                OnPropertyChanged(nameof(Areas));
            }

            LoadingAreas = false;
            return result;
        }

        public async Task<BaseResult> GetWagesAsync(bool force = false)
        {
            WagesResult result = new WagesResult();
            if (Wages != null && Wages.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingWages = true;

            result = await cache.GetWagesAsync(false);

            // Unlike most loaders here, only the clear depends on the OK status. Wages and
            // ContextAwareCollection are notified even when the fetch fails.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                wages.Clear();
            }
            OnPropertyChanged(nameof(Wages));
            if (ContextAwareCollection != null)
            {
                OnPropertyChanged(nameof(ContextAwareCollection));
            }

            LoadingWages = false;
            return result;
        }

        public async Task<BaseResult> GetDaytimeItemsAsync(bool force = false)
        {
            DayTimeItemsResult result = new DayTimeItemsResult();
            if (DaytimeItems != null && DaytimeItems.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            // Uses the shared Loading flag instead of a dedicated one. Only ContextAwareCollection
            // is notified afterwards, whatever the status, with no DaytimeItems notification.
            Loading = true;

            result = await cache.GetDaytimeTimeAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                daytimeItems.Clear();
            }
            if (ContextAwareCollection != null)
            {
                OnPropertyChanged(nameof(ContextAwareCollection));
            }

            Loading = false;
            return result;
        }

        /// <summary>
        /// Passes straight through to the data manager, with no caching, loading flag or collection
        /// update.
        /// </summary>
        public async Task<BaseResult> GetSuggestions()
        {
            return await dManager.GetUserWorkhoursSuggestionAsync();
        }

        public async Task<BaseResult> GetDepartmentsAsync(bool force = false)
        {
            DepartmentsResult result = new DepartmentsResult();
            if (Departments != null && Departments.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingDepartments = true;
            result = await cache.GetDepartmentsAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                departments.Clear();
                OnPropertyChanged(nameof(Departments));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingDepartments = false;
            return result;
        }

        /// <summary>
        /// Loads work-hour types. After the clear, if the current item is saved and its Type is not
        /// in WorkHourTypes by Id, that Type is added so the existing value stays in the list.
        /// </summary>
        public async Task<BaseResult> GetWorkHourTypesAsync(bool force = false)
        {
            WorkHourTypesResult result = new WorkHourTypesResult();
            if (WorkHourTypes != null && WorkHourTypes.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingWorkHourTypes = true;

            result = await cache.GetWorkHourTypesAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                workHourTypes.Clear();
                if (currentItem != null && currentItem.Id > 0 && currentItem.Type != null && WorkHourTypes.FirstOrDefault(w => w.Id == currentItem.Type.Id) == null)
                {
                    WorkHourTypes.Add(currentItem.Type);
                }

                OnPropertyChanged(nameof(WorkHourTypes));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingWorkHourTypes = false;
            return result;
        }

        /// <summary>
        /// Turns a week index into a Period and delegates. An index outside 0 to weeks.Count-1
        /// returns NotAcceptable instead of throwing; for example, with 8 weeks loaded, index 8 is
        /// rejected.
        /// </summary>
        public async Task<BaseResult> GetWorkhourSummaryAsync(int weekIndex)
        {
            WorkhourSummaryResult result = new WorkhourSummaryResult();
            if (weekIndex < 0 || weekIndex >= weeks.Count)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = "Week is OutOfRange";
                return result;
            }

            return await GetWorkhourSummaryAsync(new Period(weeks[weekIndex]));
        }

        /// <summary>
        /// Fetches the summary for a period from the data manager, reusing the stored summary when
        /// the same period was the last one loaded.
        /// </summary>
        public async Task<BaseResult> GetWorkhourSummaryAsync(Period period)
        {
            WorkhourSummaryResult result = new WorkhourSummaryResult();

            if (loadingSummary)
            {
                result.StatusCode = HttpStatusCode.Conflict;
            }

            // lastPeriod is set only after a successful fetch that returned a summary.
            // GetWorkHoursAsync sets it back to null when it loads weeks, which makes the next
            // call here fetch again.
            if (lastPeriod == period && workhourSummary != null)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingSummary = true;

            result = await dManager.GetWorkhourSummaryAsync(period.From, period.To);
            if (result.StatusCode == HttpStatusCode.OK && result.Summary != null)
            {
                // The period is attached to the summary and remembered only when the response
                // carried a summary. A failed or empty response leaves the previous summary and
                // lastPeriod as they were.
                WorkhourSummary = result.Summary;
                WorkhourSummary.Period = period;
                lastPeriod = period;
            }

            LoadingSummary = false;
            return result;
        }

        /// <summary>
        /// Works like the work-hour type loader: a saved item's WorkDescription that is missing by
        /// Id is added back after the clear.
        /// </summary>
        public async Task<BaseResult> GetWorkDescriptionsAsync(bool force = false)
        {
            WorkDescriptionsResult result = new WorkDescriptionsResult();
            if (WorkDescriptions != null && WorkDescriptions.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingWorkDescriptions = true;

            result = await cache.GetWorkDescriptionsAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                workDescriptions.Clear();
                if (currentItem != null && currentItem.Id > 0 && currentItem.WorkDescription != null && WorkDescriptions.FirstOrDefault(w => w.Id == currentItem.WorkDescription.Id) == null)
                {
                    WorkDescriptions.Add(currentItem.WorkDescription);
                }

                OnPropertyChanged(nameof(WorkDescriptions));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingWorkDescriptions = false;
            return result;
        }

        /// <summary>
        /// The same rule applies here to the current item's WorkDescriptionCategory.
        /// </summary>
        public async Task<BaseResult> GetWorkDescriptionCategoriesAsync(bool force = false)
        {
            WorkDescriptionCategoriesResult result = new WorkDescriptionCategoriesResult();
            if (WorkDescriptionCategories != null && WorkDescriptionCategories.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingWorkDescriptionCategories = true;

            result = await cache.GetWorkDescriptionCategoriesAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                workDescriptionCategories.Clear();
                if (currentItem != null && currentItem.Id > 0 && currentItem.WorkDescriptionCategory != null && WorkDescriptionCategories.FirstOrDefault(w => w.Id == currentItem.WorkDescriptionCategory.Id) == null)
                {
                    WorkDescriptionCategories.Add(currentItem.WorkDescriptionCategory);
                }

                OnPropertyChanged(nameof(WorkDescriptionCategories));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingWorkDescriptionCategories = false;
            return result;
        }

        /// <summary>
        /// Follows the common loader shape, with Allowances and ContextAwareCollection notified
        /// only on OK.
        /// </summary>
        public async Task<BaseResult> GetAllowancesAsync(bool force = false)
        {
            AllowanceResult result = new AllowanceResult();
            if (Allowances != null && Allowances.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingAllowances = true;

            result = await cache.GetAllowancesAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                allowances.Clear();
                OnPropertyChanged(nameof(Allowances));
                if (ContextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }
            }

            LoadingAllowances = false;
            return result;
        }

        /// <summary>
        /// Loads the weeks between the fields start and end and appends them to weeks. Each
        /// successful call moves start and end back to the 56 days before the oldest week just
        /// added, so calls without force page further into the past. force rebuilds the list up to
        /// the current week, and rangeStart/rangeEnd override the computed bounds.
        /// </summary>
        public async Task<BaseResult> GetWorkHoursAsync(bool force = false, DateTime? rangeStart = null, DateTime? rangeEnd = null)
        {
            WorkHoursRegistrationsResult result = new WorkHoursRegistrationsResult();
            if (force)
            {
                // With force, end becomes the last day of the current week, and start becomes the
                // first day of the oldest week already loaded, so the refresh covers everything
                // shown so far. With no weeks loaded yet, start falls back to 55 days before end,
                // which gives 56 days counting both ends.
                DateTime today = DateTime.Today;
                DateTime first, last;
                DateTimeHelper.GetFirstAndLastDayOfWeek(today, out first, out last);
                end = last;
                if (weeks.Count > 0)
                {
                    start = weeks[weeks.Count - 1].FirstDay;
                }
                else
                {
                    start = end.AddDays(-55);
                }
            }
            // Explicit bounds win over both the force values and the paging state left by the last
            // call.
            if (rangeStart.HasValue)
            {
                start = rangeStart.Value;
            }
            if (rangeEnd.HasValue)
            {
                end = rangeEnd.Value;
            }
            LoadingHours = true;
            result = await dManager.GetWorkHourRegistrationsAsync(start, end);
            // The list and the paging state change only when the response holds at least one week.
            // An empty or failed response leaves start and end as they were.
            if (result.StatusCode == HttpStatusCode.OK && result.Weeks != null && result.Weeks.Count > 0)
            {
                lastPeriod = null;
                //Preivously downloaded pages are no longer needed since we'll start downloading from timenow
                if (force)
                {
                    // The list is cleared only after a successful response, so a failed refresh
                    // keeps the weeks already shown.
                    weeks.Clear();
                }

                // Response weeks are appended from last to first, which reverses their order. wi
                // ends on the index of the last one appended, which is result.Weeks[0]. Example:
                // with 3 weeks loaded and 8 returned, wi runs from 2 to 10, and weeks[10] is
                // result.Weeks[0].
                int wi = weeks.Count - 1;
                for (int i = result.Weeks.Count - 1; i >= 0; i--)
                {
                    weeks.Add(result.Weeks[i]);
                    wi++;
                }

                OnPropertyChanged(nameof(Weeks));
                // The next page ends the day before weeks[wi].FirstDay and starts 55 days earlier.
                // Example: if that FirstDay is day 100, end is day 99 and start is day 44, a
                // 56-day window.
                end = weeks[wi].FirstDay.AddDays(-1);
                start = end.AddDays(-55);
                // clean up once at the end of initial loop
                if (force)
                {
                    // A forced generation-1 collection runs only after a forced reload, just after
                    // the old week objects were dropped from the list.
                    GC.Collect(1, GCCollectionMode.Forced);
                }
            }

            LoadingHours = false;
            return result;
        }

        /// <summary>
        /// Shows future weeks by requesting from the day after the current week ends up to the end
        /// of the week that contains the same date one year ahead. The returned weeks go to the
        /// front of weeks.
        /// </summary>
        public async Task<BaseResult> GetFutureWorkHoursAsync()
        {
            ShowFutureWorkHours = true;
            WorkHoursRegistrationsResult result = new WorkHoursRegistrationsResult();

            DateTime startDate = DateTime.Today;
            DateTime firstDay, lastDay;
            DateTimeHelper.GetFirstAndLastDayOfWeek(startDate, out firstDay, out lastDay);
            DateTime from = lastDay.AddDays(1);
            DateTimeHelper.GetFirstAndLastDayOfWeek(startDate.AddYears(1), out firstDay, out lastDay);
            DateTime to = lastDay;

            LoadingHours = true;
            result = await dManager.GetWorkHourRegistrationsAsync(from, to);
            if (result.StatusCode == HttpStatusCode.OK && result.Weeks != null && result.Weeks.Count > 0)
            {
                // Inserting each week at index 0 in turn reverses the response order. For example,
                // a response [W1, W2, W3] leaves weeks starting W3, W2, W1, the same reversal
                // GetWorkHoursAsync applies when it appends.
                for (int i = 0; i < result.Weeks.Count; i++)
                {
                    weeks.Insert(0, result.Weeks[i]);
                }

                OnPropertyChanged(nameof(Weeks));
            }

            LoadingHours = false;
            return result;
        }

        /// <summary>
        /// Turns off future weeks and removes each week whose FirstDay is later than the current
        /// moment. Matches are collected first and removed afterwards, because removing from weeks
        /// inside the index loop would shift the items still to be visited.
        /// </summary>
        public void HideFutureWorkHours()
        {
            ShowFutureWorkHours = false;
            var futeres = new List<Week>();
            for (int i = 0; i < weeks.Count; i++)
            {
                // DateTime.Now includes the time of day, so a FirstDay of today at midnight is not
                // after Now, and that week stays.
                if (weeks[i].FirstDay > DateTime.Now)
                {
                    futeres.Add(weeks[i]);
                }
            }

            foreach (var week in futeres)
            {
                weeks.Remove(week);
            }
        }

        /// <summary>
        /// Loads projects through the cache without clearing a backing collection here. Projects is
        /// notified and the loading flag is cleared whatever status comes back.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            BaseResult result = new ProjectsResult();
            if (Projects.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            LoadingProjects = true;
            result = await cache.GetProjectsAsync(false);
            OnPropertyChanged(nameof(Projects));
            LoadingProjects = false;
            return result;
        }
    }
}
