/*
 * Loads a work-hour registration into the view model as the item being edited and builds the
 * editor state around it. SetCurrentItemAsync accepts an empty Day, which creates a new
 * registration, a WorkhourItem, or a compact chart entry that is looked up in the loaded weeks;
 * GetDaysInDirection pulls in more weeks when that entry's date lies outside them. Saved items are
 * read again from dManager and given wages, daytimes, categories, machines and lock state. Then
 * rules, change log, visibility flags, chart, orders, indices and additions are applied in turn.
 * Last, a backup clone is taken and tracking is switched on; CurrentItem_DateChanged uses that
 * backup later, and any pendingItem is replayed through SetPendingItemAsync.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.Orders;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        #region methods
        /// <summary>
        /// Returns a result whose StatusCode is OK unless a non-empty Day is passed (NotAcceptable)
        /// or the change-log fetch fails, in which case that call's status, title and error are
        /// copied over. Invalid input throws instead. orderId defaults to -1 and is handed to
        /// SetIndices. A non-null param applies the transport defaults.
        /// </summary>
        public async Task<WorkhourItemResult> SetCurrentItemAsync(ItemBase item, int orderId = -1, ProjectParam param = null)
        {
            // Set for the whole run and cleared only on the normal exit at the end of the method.
            WorkhourItem.PreserveActivityState = true;

            localProjects.Clear();
            categoryWages.Clear();

            // Marks that the method is in progress. Each early return or throw before the end
            // resets it by hand.
            settingCurrentItem = true;

            chartItems.Clear();

            // Stays None unless the outgoing item was an Hours registration. It is restored into
            // additionType near the end, after SaveAdditions has temporarily switched that field.
            AdditionType lastAdditionType = AdditionType.None;

            if (currentItem != null)
            {
                // The outgoing item is detached: tracking is stopped and its DateChanged handler
                // is removed. The new item gets the handler again later, so each item holds at
                // most one subscription.
                currentItem.IsTracking = false;
                currentItem.DateChanged -= CurrentItem_DateChanged;

                if (currentItem.RegType == HoursRegistrationType.Hours)
                {
                    lastAdditionType = additionType;
                }
            }

            if (currentItem != null)
            {
                currentItem.ClearEvents();
            }

            ClearTemporaryItems();

            // The validation runs after the previous item has been unhooked and the collections
            // cleared. A rejected call therefore still leaves that state reset.
            if (item == null)
            {
                settingCurrentItem = false;
                throw new ArgumentNullException("cannot set CurrentItem as null");
            }

            if (!(item is Day) && !(item is WorkhourItem) && !(item is WorkhourItemCompact))
            {
                settingCurrentItem = false;
                throw new ArgumentException("supported are only WorkhourItem and Day types, and you are setting something else");
            }

            WorkhourItemResult result = new WorkhourItemResult();
            result.StatusCode = HttpStatusCode.OK;
            WorkhourItem wItem = null;

            if (item is Day)
            {
                Day day = item as Day;

                // Only an empty day can start a new registration. A day that already holds entries
                // is refused with NotAcceptable rather than an exception.
                if (!day.IsEmpty)
                {
                    settingCurrentItem = false;
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    return result;
                }

                DateTime date = day.Date;
                // Creates a fresh Hours registration for the day's date. Its Id of 0 sends it down
                // the new-item path below.
                CreateNew(out wItem, date, HoursRegistrationType.Hours);

            }
            else
            if (item is WorkhourItem)
            {
                WorkhourItem actualItem = item as WorkhourItem;
                SetItem(ref wItem, ref actualItem);
            }
            else
            {
                WorkhourItemCompact itemCompact = item as WorkhourItemCompact;
                var date = itemCompact.Date;
                var id = itemCompact.Id;
                var weekNum = DateTimeHelper.GetWeekNumber(date);
                Day day = null;

                // weeks is kept newest first. A date after the last day of weeks[0] needs a
                // Forward load, and a date before the first day of the last week needs a Backward
                // load. Nothing is loaded when weeks is empty.
                if (weeks.Count > 0)
                {
                    if (weeks[0].LastDay < item.Date || weeks[weeks.Count - 1].FirstDay > item.Date)
                    {
                        LoadType lt = LoadType.Accurate;

                        if (weeks[0].LastDay < item.Date)
                        {
                            lt = LoadType.Forward;
                        }
                        else if (weeks[weeks.Count - 1].FirstDay > item.Date)
                        {
                            lt = LoadType.Backward;
                        }

                        await GetDaysInDirection(item.Date, lt);
                    }
                }

                // The week is matched by number first, then the day by exact DateTime equality, so
                // a time part on the compact item's date would prevent a match.
                for (int i = 0; i < weeks.Count; i++)
                {
                    if (day != null)
                    {
                        break;
                    }

                    if (weeks[i].WeekNumber == weekNum)
                    {
                        for (int j = 0; j < weeks[i].Count; j++)
                        {
                            if (weeks[i][j].Date.Equals(date))
                            {
                                day = weeks[i][j] as Day;
                                break;
                            }
                        }
                    }
                }

                if (day == null)
                {
                    throw new ArgumentException("not found in collection of weeks/days");
                }

                // Inside the resolved day, the registration is picked by the Id carried in the
                // compact item.
                WorkhourItem actualItem = day.FirstOrDefault(x => (x as WorkhourItem).Id.Equals(id)) as WorkhourItem;

                if (actualItem != null)
                {
                    SetItem(ref wItem, ref actualItem);
                }
                else
                {
                    throw new ArgumentNullException("clicked chart item cannot be converted to WorkhourItem");
                }
            }

            // Id 0 means the item is not stored yet. It gets the automatic break unless
            // SuppressAutoBreak is set on it.
            if (wItem.Id == 0)
            {
                if (!wItem.SuppressAutoBreak)
                {
                    SetBreak(ref wItem);
                }
            }

            // A positive Id means a saved registration. The server copy replaces the local one,
            // and the wage filter is opened to All.
            if (wItem.Id > 0)
            {
                WageFilter = WageFilter.All;
                var storedItem = await dManager.GetSingleWorkhourRegistrationAsync(wItem.Id);

                if (storedItem != null)
                {
                    // Records the lock flag of the caller's copy before it is replaced, so the
                    // comparison below can find a lock change made on the server.
                    var wasTemporary = wItem.IsLocked;

                    // Cloning keeps edits off the instance returned by dManager.
                    wItem = storedItem.Clone() as WorkhourItem;

                    // An area without a sub-project id is attached to the item's sub-project, and
                    // that sub-project is flagged as having areas.
                    if (wItem.Area != null && wItem.Area.SubProjectId == 0 && wItem.SubProject != null)
                    {
                        wItem.Area.SubProject = wItem.SubProject;
                        wItem.SubProject.HasAreas = true;
                    }

                    // IsDaytime comes from the matching entry in Wages and drives ShowDayTime. A
                    // stored DaytimeId is then resolved against DaytimeItems; an id that does not
                    // match leaves DayTime unchanged.
                    if (wItem.Wage != null)
                    {
                        var wage = Wages.FirstOrDefault(x => x.Id == wItem.Wage.Id);

                        if (wage != null)
                        {
                            wItem.Wage.IsDaytime = (wage as Output).IsDaytime;
                            wItem.ShowDayTime = wItem.Wage.IsDaytime;

                            if (wItem.DaytimeId.HasValue)
                            {
                                var daytime = DaytimeItems.FirstOrDefault(x => x.Id == wItem.DaytimeId);

                                if (daytime != null)
                                {
                                    wItem.DayTime = daytime as DayTimeItem;
                                }
                            }
                        }
                    }

                    // When machine hours are mandatory for Hours registrations and none are
                    // stored, a placeholder machine with Id Int32.MinValue is added. Its category
                    // is the first loaded category, or a synthetic "All" category with Id -1 when
                    // none are loaded.
                    if (wItem.Machines != null && wItem.Machines.Count == 0 && RegistrationRules.Instance.MandatoryMachineHour && wItem.RegType == HoursRegistrationType.Hours)
                    {
                        wItem.Machines.Add(new Machine()
                        {
                            Id = Int32.MinValue,
                            Name = NoMachineDriven,
                            Category = MachineCategories == null || MachineCategories.Count == 0
                            ? new MachineCategory() { Id = -1, Name = ViewModelBase.StringService.All }
                            : MachineCategories[0] as MachineCategory
                        });
                    }

                    RegistrationRules.Instance.ObeyToRules(ref wItem, true);

                    // When the work-description category rule is on, the stored category id is
                    // resolved. Its wages replace categoryWages, and the stored ElementId, held in
                    // the reused categoryId variable, selects an element of that category.
                    if (RegistrationRules.Instance.WorkDescriptionCategory)
                    {
                        if (wItem.WorkDescriptionCategoryId.HasValue)
                        {
                            var categoryId = wItem.WorkDescriptionCategoryId.Value;
                            var category = WorkDescriptionCategories.FirstOrDefault(x => x.Id == categoryId);

                            if (category != null)
                            {
                                this.categoryWages = new ObservableCollection<INamed>(category.Wages);
                                wItem.WorkDescriptionCategory = category;

                                if (wItem.ElementId.HasValue)
                                {
                                    categoryId = wItem.ElementId.Value;

                                    if (wItem.WorkDescriptionCategory.Elements != null && wItem.WorkDescriptionCategory.Elements.Count > 0)
                                    {
                                        var element = wItem.WorkDescriptionCategory.Elements.FirstOrDefault(x => x.Id == categoryId);

                                        if (element != null)
                                        {
                                            wItem.Element = element;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // When the lock state has changed, the matching entry in the displayed day is
                    // updated too. The day is taken from the item's Parent, or else found by week
                    // number and date in weeks. SoftReset and Process then recompute that day.
                    if (storedItem.IsLocked != wasTemporary)
                    {
                        wItem.IsLocked = storedItem.IsLocked;

                        Day day = wItem.Parent as Day;

                        if (day == null)
                        {
                            var weekNum = DateTimeHelper.GetWeekNumber(wItem.Date);
                            Week week = null;
                            for (int i = 0; i < weeks.Count; i++)
                            {
                                if (weeks[i].WeekNumber == weekNum)
                                {
                                    week = weeks[i];
                                    break;
                                }
                            }

                            if (week != null)
                            {
                                for (int i = 0; i < week.Count; i++)
                                {
                                    var tempDay = week[i] as Day;

                                    if (tempDay.Date == wItem.Date)
                                    {
                                        day = tempDay;
                                        break;
                                    }
                                }
                            }
                        }

                        if (day != null)
                        {
                            for (int i = 0; i < day.Count; i++)
                            {
                                var tohga = day[i] as WorkhourItem;

                                if (tohga.Id == wItem.Id)
                                {
                                    tohga.IsLocked = wItem.IsLocked;
                                    break;
                                }
                            }

                            day.SoftReset();
                            day.Process();
                        }
                    }
                }

                // The project is taken from the cache first, with the server as fallback.
                // restoredProject ends up null when the server answers anything other than OK.
                restoredProject = cache.Projects.FirstOrDefault(x => x.Id == wItem.Project.Id);

                if (restoredProject == null)
                {
                    var res = await dManager.GetCompletedProjectByIdAsync(wItem.Project.Id);
                    restoredProject = (res.StatusCode == HttpStatusCode.OK) ? res.Project : null;
                }
            }
            else
            {
                // New items limit the wage list to their registration type.
                if (wItem.RegType == HoursRegistrationType.Absence)
                {
                    WageFilter = WageFilter.Absence;
                }
                else
                {
                    WageFilter = WageFilter.Hours;
                }
            }

            // Later steps read both wItem and the currentItem field.
            CurrentItem = wItem;
            ClearTemporaryItems();
            wItem.CalculateMachineTotalHours();

            // The log is fetched only for items flagged as having one. An OK answer with an empty
            // log leaves ChangeLog as it was, while a failing answer aborts the whole call with
            // its status.
            if (wItem.HasChangeLog)
            {
                var logResult = await dManager.GetRegistrationItemLogAsync(wItem.Id);
                if (logResult.StatusCode == HttpStatusCode.OK)
                {
                    if (logResult.ChangeLog != null && logResult.ChangeLog.Count > 0)
                    {
                        wItem.ChangeLog = logResult.ChangeLog;
                    }
                }
                else
                {
                    settingCurrentItem = false;
                    result.StatusCode = logResult.StatusCode;
                    result.Title = logResult.Title;
                    result.Error = logResult.Error;

                    return result;
                }
            }
            // Rules are applied again to the final item, including any change log just attached.
            RegistrationRules.Instance.ObeyToRules(ref wItem, true);

            // Hours registrations are never edited as a series here. Each optional section is
            // shown only when its source list has entries or its rule is on.
            if (currentItem.RegType == HoursRegistrationType.Hours)
            {
                currentItem.IsSeries = false;
                currentItem.SeriesEndDate = null;

                currentItem.ShowWageAddition = WageAdditions.Count > 0;
                currentItem.ShowUnitAddition = UnitAdditions.Count > 0;
                currentItem.ShowDepartment = RegistrationRules.Instance.WorkhourRegistrationDepartment && Departments.Count > 0;

                // With no Type the null-lifted comparison is false, which hides the DCC number.
                currentItem.ShowDccNumber = currentItem.Type?.Id > 0;

                // Allowance can only stay visible when it was already visible and the cache has
                // allowances.
                currentItem.ShowAllowance = currentItem.ShowAllowance && cache.Allowances != null && cache.Allowances.Count > 0;

                if (currentItem.Allowance != null && currentItem.ShowAllowance)
                {
                    currentItem.ShowAllowanceComment = currentItem.Allowance.IsCommentRequired;
                }
                else
                {
                    currentItem.ShowAllowanceComment = false;
                }
            }
            else
            {
                currentItem.ShowDccNumber = false;
                currentItem.ShowWageAddition = false;
                currentItem.ShowUnitAddition = false;
                currentItem.ShowDepartment = false;
            }

            OnPropertyChanged("CurrentItemRegType", false);

            // New items default to the work-hour type with Id 0 when the list contains one.
            if (currentItem.Id == 0)
            {
                var workhourType = WorkHourTypes.FirstOrDefault(x => x.Id == default(int));

                if (WorkHourTypes.IndexOf(workhourType) > -1 && currentItem.Id == 0)
                {
                    currentItem.Type = workhourType as WorkHourType;
                }
            }

            // The type selector is shown only when there is a real choice, which means more than
            // one type.
            currentItem.ShowWorkhourType = WorkHourTypes.Count > 1;

            await GetChartForDay(wItem.Date, true, false);

            // Each machine on the item is matched to MachineCategories. An unknown category is
            // added as a temporary entry built from the machine's own id and name. An
            // uncategorized machine gets a copy of the first category only when that category has
            // Id -1. Machines missing from Machines are added as temporary copies so the pickers
            // can show them.
            if (wItem.Machines != null && wItem.Machines.Count > 0)
            {
                if (MachineCategories != null && MachineCategories.Count > 0)
                {
                    int categoryId = 0;
                    Machine machine = null;

                    for (int i = 0; i < wItem.Machines.Count; i++)
                    {
                        machine = wItem.Machines[i];

                        if (machine.Category != null)
                        {
                            categoryId = machine.CategoryId;
                            var machineCategory = MachineCategories.FirstOrDefault(x => x.Id == categoryId);

                            if (machineCategory != null)
                            {
                                machine.CategoryName = machineCategory.Name;
                                machine.CategoryId = categoryId;
                            }
                            else
                            {
                                MachineCategories.Add(new MachineCategory()
                                {
                                    Id = machine.CategoryId,
                                    Name = machine.CategoryName,
                                    IsTemporary = true
                                });
                            }
                        }
                        else
                        {
                            if (MachineCategories.Count > 0 && MachineCategories[0].Id == -1)
                            {
                                machine.Category = new MachineCategory()
                                {
                                    Id = MachineCategories[0].Id,
                                    Name = MachineCategories[0].Name
                                };
                            }
                        }

                        if (Machines.FirstOrDefault(x => x.Id == machine.Id) == null)
                        {
                            Machines.Add(new Machine
                            {
                                Id = machine.Id,
                                Name = machine.Name,
                                CategoryId = machine.CategoryId,
                                CategoryName = machine.CategoryName,
                                IsTemporary = true
                            });
                        }
                    }

                    // Indices are refreshed after the lists may have grown.
                    wItem.UpdateMachineIndices();
                }
            }

            var orderResult = new OrderResult();

            if (RegistrationRules.Instance.UseOrdersModule)
            {
                await GetMyOrdersAsync();
            }

            // Must follow the order load, since SetIndices receives orderId to pick from the
            // refreshed lists.
            SetIndices(ref wItem, orderId);

            // Transport defaults: the sub-project is restored when param names one, and comment,
            // type, machine and trailer are prefilled from the last values kept in Settings. A
            // trailer id of 0 adds nothing.
            if (param != null)
            {
                int activityId = -1;
                int subProjectId = param.SubProjectId;

                if (subProjectId > 0)
                {
                    RestoreSubProjeNew(ref wItem, ref activityId, ref subProjectId);
                }

                // The sub-project field is shown when one is set, or when selection is mandatory
                // and the project has sub-projects.
                wItem.ShowSubProject = wItem.SubProject != null || (RegistrationRules.Instance.MandatorySubProjectSelection && wItem.Project != null && wItem.Project.HasSubProjects);

                var lastDescription = Settings.Instance.LastTransportationComment;
                wItem.Comment = lastDescription;

                if (param.Type != null)
                {
                    wItem.Type = param.Type;
                }

                var lastMachineId = Settings.Instance.LastTransportationMachineId;
                SuggestMachine(lastMachineId);

                var lastTrailerId = Settings.Instance.LastTransportationTrailerId;

                if (lastTrailerId != default(int))
                {
                    AppendMachine(lastTrailerId);
                }
            }

            // Additions are prepared for both kinds, once with false and once with true, and their
            // backups are taken before tracking starts.
            PrepareAdditions(false);
            PrepareAdditions(true);

            currentItem.BackupWageAdditions();
            currentItem.BackupUnitAdditions();
            // The handler is attached only now, so the date assignments made while loading do not
            // trigger it.
            currentItem.DateChanged += CurrentItem_DateChanged;

            SaveMachines();

            // SaveAdditions works on whichever kind additionType names. It is therefore called
            // once per kind, and the previous kind is restored afterwards.
            additionType = AdditionType.Wage;
            SaveAdditions();

            additionType = AdditionType.Unit;
            SaveAdditions();

            additionType = lastAdditionType;
            // The backup is a clone of the fully prepared item. CurrentItem_DateChanged compares
            // against it to restore the original times.
            backup = wItem.Clone() as WorkhourItem;
            currentItem.SetBackup(ref backup);
            currentItem.IsTracking = true;
            OnPropertyChanged("SaveText", false);

            // A pending item replaces the result with the outcome of its own load.
            if (pendingItem != null)
            {
                result = await SetPendingItemAsync();
            }

            settingCurrentItem = false;
            WorkhourItem.PreserveActivityState = false;
            return result;
        }

        /// <summary>
        /// pendingItem is cleared before the recursive SetCurrentItemAsync call, so the nested run
        /// finds no pending item and does not recurse again. An item whose Id differs from the
        /// current one is simply dropped.
        /// </summary>
        private async Task<WorkhourItemResult> SetPendingItemAsync()
        {
            var output = new WorkhourItemResult();

            if (pendingItem.Id == currentItem.Id)
            {
                WorkhourItem store = (WorkhourItem)pendingItem.Clone();
                pendingItem = null;
                output = await SetCurrentItemAsync(store);
                OnCurrentUpdated();
            }
            else
            {
                pendingItem = null;
            }

            return output;
        }

        /// <summary>
        /// Loading is raised only for the duration of the dManager call, and the call's result is
        /// passed through unchanged.
        /// </summary>
        public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
        {
            var result = new ProjectItemResult();
            Loading = true;
            result = await dManager.GetProjectByIdAsync(id);
            Loading = false;
            return result;
        }

        public async Task<FullSubProjectResult> GetSubProjectByIdAsync(int id)
        {
            var result = new FullSubProjectResult();
            Loading = true;
            result = await dManager.GetSubProjectByIdAsync(id);
            Loading = false;
            return result;
        }

        /// <summary>
        /// On OK the orders list is rebuilt and each order name is prefixed with "* ".
        /// localProjects is cleared as well. On failure the lists are untouched and the result is
        /// still returned.
        /// </summary>
        private async Task<BaseResult> GetMyOrdersAsync()
        {
            var result = new OrderResult();
            result = await Cache.GetOrdersAsync(true);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                int i = 0;
                orders.Clear();

                for (i = 0; i < result.Items.Count; i++)
                {
                    Order order = result.Items[i];
                    order.Name = order.Name.Insert(0, "* ");
                    orders.Add(order);
                }

                localProjects.Clear();
            }

            return result;
        }

        #endregion methods

        #region infrastructure

        /// <summary>
        /// Only Forward and Backward are served. Accurate, Full and any other LoadType return
        /// NotAcceptable without calling the server.
        /// </summary>
        private async Task<BaseResult> GetDaysInDirection(DateTime date, LoadType lt)
        {
            var result = new WorkHoursRegistrationsResult();

            if (lt == LoadType.Accurate || lt == LoadType.Full)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = ViewModelBase.StringService.Error;
                result.Error = "*NOT SUPPORTED*";

                return result;
            }

            var start = DateTime.Today;
            var end = DateTime.Today;
            var shouldLoad = false;

            switch (lt)
            {
                // The range ends the day before the oldest loaded week. start is rounded back to
                // whole weeks: a 20-day gap gives ceil(20/7)=3, so start = end-21+1, which is
                // end-20.
                case LoadType.Backward:

                    DateTimeHelper.GetFirstAndLastDayOfWeek(date, out start, out end);
                    end = weeks[weeks.Count - 1].FirstDay.AddDays(-1);
                    var weekCount = Math.Ceiling(end.Subtract(start).TotalDays / 7.0);
                    start = end.AddDays(-(weekCount * 7) + 1);
                    shouldLoad = true;
                    break;

                case LoadType.Forward:
                    // Forward loads from the day after the newest loaded week up to the last day
                    // of the target date's week.
                    DateTimeHelper.GetFirstAndLastDayOfWeek(date, out start, out end);
                    start = weeks[0].LastDay.AddDays(1);
                    shouldLoad = true;
                    break;
            }

            if (shouldLoad == true)
            {
                result = await dManager.GetWorkHourRegistrationsAsync(start, end);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Forward inserts each returned week at the front and Backward appends them
                    // from last to first. Both reverse the order in which the result lists the
                    // weeks.
                    if (lt == LoadType.Forward)
                    {
                        for (int i = 0; i < result.Weeks.Count; i++)
                        {
                            weeks.Insert(0, result.Weeks[i]);
                        }
                    }
                    else if (lt == LoadType.Backward)
                    {
                        for (int i = result.Weeks.Count - 1; i >= 0; i--)
                        {
                            weeks.Add(result.Weeks[i]);
                        }

                        end = weeks[weeks.Count - 1].FirstDay.AddDays(-1);
                        start = end.AddDays(-55);
                    }

                    GC.Collect(1, GCCollectionMode.Optimized);
                    // Raised only after a successful load, so the UI rebinds to the grown list.
                    OnPropertyChanged("Weeks", false);
                }
            }
            else
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = ViewModelBase.StringService.Error;
                result.Error = "*NOT SUPPORTED*";
            }

            return result;
        }

        /// <summary>
        /// An item that belongs to a Day is cloned, so edits do not touch the displayed entry. An
        /// item without a parent is used as the same instance.
        /// </summary>
        private void SetItem(ref WorkhourItem wItem, ref WorkhourItem actualItem)
        {
            if (actualItem.Parent != null)
            {
                wItem = actualItem.Clone() as WorkhourItem;
            }
            else
            {
                wItem = actualItem;

                // wItem.Parent is usually null on this path, so its Date is only taken when a
                // parent is present.
                if (wItem.Date == DateTime.MinValue && wItem.Parent != null)
                {
                    wItem.Date = wItem.Parent.Date;
                }
            }
        }

        /// <summary>
        /// A return to the backup's date restores its times, break and hour-bank value, unless the
        /// item is a series. Any other date starts from 08:00 to 16:00, and SetTime adjusts those
        /// times for that date. The break is recomputed when breaks are in use, and the chart is
        /// reloaded in each case.
        /// </summary>
        private async Task CurrentItem_DateChanged(DateTime date)
        {
            if (backup != null && date == backup.Date)
            {
                if (!currentItem.IsSeries)
                {
                    currentItem.TimeFrom = backup.TimeFrom;
                    currentItem.TimeTo = backup.TimeTo;
                    currentItem.BreakLength = backup.BreakLength;
                    currentItem.HoursToHourBank = backup.HoursToHourBank;
                }
            }
            else
            {
                TimeSpan timeFrom = new TimeSpan(8, 0, 0);
                TimeSpan timeTo = new TimeSpan(16, 0, 0);
                TimeSpan breakLength = new TimeSpan(0);
                TimeSpan hoursToHourBank = new TimeSpan(0);
                double workTime = 8.0;
                var dayOfWeek = date.DayOfWeek;

                currentItem.SuppressAutoBreak = false;
                SetTime(date, ref timeFrom, ref timeTo, ref breakLength, ref hoursToHourBank, ref workTime, ref dayOfWeek);

                currentItem.TimeFrom = timeFrom;
                currentItem.TimeTo = timeTo;

                if (RegistrationRules.Instance.UseBreak)
                {
                    SetBreak(ref currentItem);
                }
            }

            await GetChartForDay(date, false, false);
        }
        #endregion infrastructure
    }
}
