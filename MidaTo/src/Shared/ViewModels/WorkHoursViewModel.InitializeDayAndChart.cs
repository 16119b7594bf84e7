/*
 * Loads the lookup collections, hour bank and registrations that the work-hours screen needs, and
 * builds the chart items for one day. GetInitializeAsync starts many loaders at once, adding most
 * of them only when their cache collection is empty, and waits for all of them. GetForDayAsync
 * checks whether a date falls inside the loaded weeks and, if not, works out a date window and
 * calls GetInitializeAsync or GetWorkHoursAsync. GetChartForDay fills chartItems from the loaded
 * weeks when it can and otherwise from dManager. The methods share weeks, cache, currentItem,
 * chartItems and the Loading flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkHours.HourBank;

namespace MidaTo.Shared.ViewModels {
    public partial class WorkHoursViewModel : PushListenerViewModel {
        #region Public methods
        /// <summary>
        /// When projectId is left at -1, a successful load clears subProjects. Any other id, 0
        /// included, keeps the list and narrows the current subprojects to it.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false) {
            var result = new SubProjectsResult();

            // Returns early without touching the Loading flags or currentItem, so a list that is
            // already filled is only reloaded when force is true.
            if (null != SubProjects && SubProjects.Count > 0 && !force) {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }
            Loading = true;
            LoadingSubProjects = true;

            result = await cache.GetSubprojectsAsync(projectId, false);
            if (result.StatusCode == HttpStatusCode.OK) {
                if (projectId > -1) {
                    if (null != SubProjects && SubProjects.Count > 0) {
                        // Only called when the reloaded list has items. A forced reload passes
                        // false here.
                        SetCurrentSubProjects(!force);
                    }
                } else {
                    subProjects.Clear();
                }
            }
            // Raised whatever the status of the load, and under the name "Projects".
            OnPropertyChanged("Projects", false);

            // A new, unsaved item (Id 0) gets the only available subproject filled in
            // automatically when selection is mandatory. Its areas are then limited to those of
            // that subproject.
            if (CurrentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection &&
                currentItem.Id == 0) {
                currentItem.SubProject = CurrentSubprojects[0];
                if (currentItem.SubProject.HasAreas && RegistrationRules.Instance.Area) {
                    currentAreas.Clear();
                    // currentAreas is replaced by a new collection rather than refilled, so the
                    // property change must be raised for bindings to pick up the new reference.
                    currentAreas = new ObservableCollection<INamed>(Areas.Where(x => x.SubProjectId == currentItem.SubProject.Id));
                    OnPropertyChanged("CurrentAreas");
                    currentItem.ShowArea = true;
                }
            }
            // Both flags are reset on every path past the early return, including a non-OK result.
            LoadingSubProjects = false;
            Loading = false;
            return result;
        }


        /// <summary>
        /// Runs status, settings and, optionally, transactions one after another. The first non-OK
        /// result clears Loading and is returned, so later requests are skipped. hourBank is
        /// created on first success.
        /// </summary>
        public async Task<BaseResult> GetHourBankAsync(bool reset = false, bool getTransactions = false) {
            Loading = true;
            var statusResult = await dManager.GetHourBankStatusAsync();
            if (statusResult.StatusCode == HttpStatusCode.OK) {
                if (null == hourBank) hourBank = new HourBank();
                hourBank.Status = statusResult.Status;
                
            } else {
                Loading = false;
                return statusResult;
            }

            var settingsResult = await dManager.GetHourBankSettingsAsync();
            if (settingsResult.StatusCode == HttpStatusCode.OK) {
                if (null == hourBank) hourBank = new HourBank();
                hourBank.Settings = settingsResult.Settings;
            }else {
                Loading = false;
                return settingsResult;
            }

            // Runs before the transaction request so that hourBank.From and To come from the
            // default span.
            if (reset) hourBank.SetDefaultSpan();

            if (getTransactions) {
                var transactionResult = await dManager.GetHourBankTransactionsAsync(hourBank.From, hourBank.To);
                if (transactionResult.StatusCode == HttpStatusCode.OK) {
                    if (null == hourBank) hourBank = new HourBank();
                    hourBank.Transactions = transactionResult.Items;
                } else {
                    Loading = false;
                    return transactionResult;
                }
            }
            Loading = false;
            // Success returns a fresh OK result rather than any of the fetched results.
            return new BaseResult {StatusCode = HttpStatusCode.OK};
        }


        public async Task<BaseResult> GetInitializeAsync(bool force = false, DateTime? rangeStart = null, DateTime? rangeEnd = null) {
            // Cleared on every call, before any loader starts.
            cachedDate = null;

            List<Task<BaseResult>> taskList = new List<Task<BaseResult>>();
            // The single bar is a non-short-circuit OR of two bools, which gives the same result
            // as ||. The range arguments only reach the work-hours load.
            if (weeks.Count == 0 | force) {
                taskList.Add(GetWorkHoursAsync(force, rangeStart, rangeEnd));
            }

            // Projects and subprojects are queued on every call. With default arguments
            // GetSubprojectsAsync returns at once when SubProjects already has items.
            taskList.Add(GetProjectsAsync());
            taskList.Add(GetSubprojectsAsync());

            if (cache.Departments.Count == 0) {
                taskList.Add(GetDepartmentsAsync());
            }

            if (cache.WorkHourTypes.Count == 0) {
                taskList.Add(GetWorkHourTypesAsync());
            }

            if (cache.WorkDescriptions.Count == 0) {
                taskList.Add(GetWorkDescriptionsAsync());
            }

            if (cache.WorkDescriptionCategories.Count == 0) {
                taskList.Add(GetWorkDescriptionCategoriesAsync());
            }

            if (cache.Areas.Count == 0) {
                taskList.Add(GetAreasAsync());
            }

            // Machine data is only fetched when at least one of the three machine rules is on.
            if (RegistrationRules.Instance.MachineHours || RegistrationRules.Instance.SingleMachineHour ||
                RegistrationRules.Instance.MandatoryMachineHour) {
                if (cache.MachineCategories.Count == 0) {
                    taskList.Add(GetMachineCategoriesAsync());
                }
                if (cache.Machines.Count == 0) {
                    taskList.Add(GetMachinesAsync());
                }
            }

            if (RegistrationRules.Instance.Diet) {
                if (cache.Allowances.Count == 0) {
                    taskList.Add(GetAllowancesAsync());
                }
            }

            if (!SuggestionCache.Instance.IsInitialized) {
                taskList.Add(GetSuggestions());
            }

            if (cache.Wages.Count == 0) {
                taskList.Add(GetWagesAsync());
            }

            if (cache.DaytimItems.Count == 0) {
                taskList.Add(GetDaytimeItemsAsync());
            }

            if (RegistrationRules.Instance.UseBreak) {
                // Queued whenever breaks are in use. GetBreaks itself returns OK without a request
                // when breaks are already cached.
                taskList.Add(GetBreaks());
            }

            if (RegistrationRules.Instance.Addition) {
                if (cache.UnitAdditions.Count == 0) {
                    taskList.Add(GetWageAdditions(AdditionType.Unit));
                }

                if (cache.WageAdditions.Count == 0) {
                    taskList.Add(GetWageAdditions(AdditionType.Wage));
                }
            }

            if (useHourBank) {
                taskList.Add(GetHourBankAsync());
            }

            // Runs synchronously after the loaders have started and before they are awaited.
            if (null != weeks && ShowFutureWorkHours) {
                HideFutureWorkHours();
            }

            // WhenAll waits for every task. The loop then returns the first non-OK result in the
            // order the tasks were queued, not the first to fail in time.
            var completedTasks = await Task.WhenAll(taskList);
            for (int i = 0; i < completedTasks.Length; i++) {
                if (completedTasks[i].StatusCode != HttpStatusCode.OK) {
                    return completedTasks[i];
                }
            }
            return new BaseResult {StatusCode = HttpStatusCode.OK};
        }

        /// <summary>
        /// weeks is treated as newest first. weeks[0] supplies the bound for moving forward, and the
        /// last week supplies the bound for moving back.
        /// </summary>
        public async Task<BaseResult> GetForDayAsync(DateTime date) {
            // If the date lies inside the loaded weeks but no Day matches it, no load happens and
            // this result is returned as constructed.
            var result = new BaseResult();
            bool forceRefresh = false;
            LoadType loadType = LoadType.Backward;
            if (weeks.Count > 0) {
                var lastDate = weeks[0].LastDay;
                var firstDate = weeks[weeks.Count - 1].FirstDay;
                if (lastDate < date || firstDate > date) {
                    //Ny vecka behöver inläsas
                    forceRefresh = true;
                    if (firstDate > date) {
                        loadType = LoadType.Backward;
                    } else if (lastDate < date) {
                        loadType = LoadType.Forward;
                    }
                } else {
                    //ladda dagens arbetstimmar
                    bool found = false;
                    Day foundDay = null;
                    // Date.Equals compares full DateTime values, so the time part of date must
                    // match the Day's Date for a hit.
                    for (int i = 0; i < weeks.Count; i++) {
                        if (found) break;

                        if (weeks[i].FirstDay <= date && weeks[i].LastDay >= date) {
                            for (int j = 0; j < weeks[i].Count; j++) {
                                if (weeks[i][j].Date.Equals(date)) {
                                    foundDay = weeks[i][j] as Day;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (null != foundDay) {
                        // A day that is loaded but empty is reloaded with an accurate load instead
                        // of being reported as OK.
                        if (foundDay.Count == 0) {
                            forceRefresh = true;
                            loadType = LoadType.Accurate;
                        } else {
                            result.StatusCode = HttpStatusCode.OK;
                        }
                    }
                }
            } else {
                loadType = LoadType.Full;
                forceRefresh = true;
            }

            if (forceRefresh) {
                // The default window is anchored on today, not on date. It runs 56 days, from 55
                // days before the last day of the current week up to that day.
                DateTime firstDay = DateTime.Today;
                DateTime lastDay = firstDay;
                DateTimeHelper.GetFirstAndLastDayOfWeek(firstDay, out firstDay, out lastDay);
                firstDay = lastDay.AddDays(-55);

                if (loadType == LoadType.Full) {
                    int weeksBetweenNow = 0;
                    double days = 0;
                    // If date is inside the default window, days stays 0, loadType stays Full and
                    // the default window is loaded unchanged.
                    if (firstDay > date) {
                        days = firstDay.Subtract(date).TotalDays;
                        loadType = LoadType.Backward;
                    } else if (lastDay < date) {
                        days = date.Subtract(lastDay).TotalDays;
                        loadType = LoadType.Forward;
                    }

                    // The gap is rounded up to whole weeks. For example, 17 days gives 2.43, which
                    // rounds up to 3.
                    weeksBetweenNow = (int)Math.Ceiling(days / 7);
                    if (weeksBetweenNow > 0) {
                        // A backward load is widened by weeksBetweenNow + rest weeks. For example,
                        // a date 17 days before firstDay gives 3 weeks, rest 3, so firstDay moves
                        // back 42 days. A forward load only adds weeksBetweenNow weeks.
                        int rest = weeksBetweenNow % 8;

                        if (loadType == LoadType.Forward) {
                            lastDay = lastDay.AddDays(weeksBetweenNow * 7);

                        } else if (loadType == LoadType.Backward) {
                            firstDay = firstDay.AddDays((rest + weeksBetweenNow) * -7);
                        }
                    }
                    // force is true here, so the work hours are reloaded even when weeks has
                    // entries.
                    result = await GetInitializeAsync(true, firstDay, lastDay);
                } else {
                    int weeksBetweenNow = 0;
                    bool descending = loadType == LoadType.Accurate;
                    if (loadType == LoadType.Backward) {
                        // The new range ends on the day before the earliest loaded week. Its
                        // length comes from the distance between date and the end of today's week,
                        // rounded to the nearest week. For example, 80 days gives 11.43, which
                        // rounds to 11; rest is 3, so the range covers 98 days ending at
                        // lastWeekInView.
                        var lastWeekInView = weeks[weeks.Count - 1].FirstDay.AddDays(-1);
                        weeksBetweenNow = (int)Math.Round(lastDay.Subtract(date).TotalDays / 7);
                        int rest = weeksBetweenNow % 8;
                        firstDay = lastWeekInView.AddDays((weeksBetweenNow + rest) * -7 + 1);
                        lastDay = lastWeekInView;

                    } else if (loadType == LoadType.Forward) {
                        var firstWeekInView = weeks[0].LastDay.AddDays(1);
                        // The new range starts on the day after the newest loaded week. For
                        // example, a date 10 days after firstWeekInView gives (10 + 1) / 7 = 1.57,
                        // which rounds up to 2.
                        weeksBetweenNow = (int)Math.Ceiling((date.Subtract(firstWeekInView).TotalDays + 1) / 7);
                        // For example, 2 weeks covers 14 days, from firstWeekInView to 13 days
                        // after it. The count is at least 1, so the end never falls before the
                        // start.
                        var ld = firstWeekInView.AddDays(weeksBetweenNow * 7 - 1);
                        firstDay = firstWeekInView;
                        lastDay = ld;
                        descending = true;
                    }
                    // The first argument here is descending, not force. It is true for forward
                    // loads and for an accurate load, which reloads the default window in place of
                    // the loaded weeks rather than adding them again.
                    result = await GetWorkHoursAsync(descending, firstDay, lastDay);
                }
            }
            return result;
        }

        public async Task<BaseResult> RefreshContextAwareCollectionAsync() {
            var result = new BaseResult();
            // Without a context there is nothing to refresh, so an error result is returned
            // without any request.
            if (collectionContext == CollectionContext.None) {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = "CollectionContext has not been set on ViewModel";
                return result;
            }

            switch (collectionContext) {
                case CollectionContext.Wages:
                    result = await GetWagesAsync(true);
                    break;
                case CollectionContext.Elements:
                case CollectionContext.WorkDescriptionCategories:
                    result = await GetWorkDescriptionCategoriesAsync(true);
                    // Elements shares the category reload. Afterwards the current element is
                    // dropped if its Id is no longer in the category's list. An empty or missing
                    // list leaves the element as it is.
                    if (collectionContext == CollectionContext.Elements) {
                        //Validate if element belongs to current category
                        if (currentItem.WorkDescriptionCategory != null
                            && currentItem.WorkDescriptionCategory.Elements != null
                            && currentItem.WorkDescriptionCategory.Elements.Count > 0) {
                            if (currentItem.Element != null) {
                                if (currentItem.WorkDescriptionCategory.Elements
                                    .FirstOrDefault(x => x.Id == currentItem.Element.Id) == null) {
                                    //Element does no longer exist in the list
                                    currentItem.Element = null;
                                }
                            }
                        }
                    }
                    break;
                case CollectionContext.WorkDescriptions:
                    result = await GetWorkDescriptionsAsync(true);
                    break;
                case CollectionContext.MachineCategories:
                    result = await GetMachineCategoriesAsync(true);
                    break;
                case CollectionContext.Machines:
                    result = await GetMachinesAsync(true);
                    break;
                case CollectionContext.Allowances:
                    result = await GetAllowancesAsync(true);
                    break;
                case CollectionContext.WorkHourTypes:
                    result = await GetWorkHourTypesAsync(true);
                    break;
                case CollectionContext.Departments:
                    result = await GetDepartmentsAsync(true);
                    break;
                case CollectionContext.Projects:
                case CollectionContext.StatusProject:
                    result = await GetProjectsAsync(true);
                    // Orders are only fetched after the projects load succeeded, and their result
                    // replaces the projects result.
                    if (result.StatusCode == HttpStatusCode.OK) {
                        if (RegistrationRules.Instance.UseOrdersModule) {
                            result = await GetMyOrdersAsync();
                        }
                    }
                    break;
                case CollectionContext.SubProjects:
                    // With no project selected, 0 is passed. GetSubprojectsAsync handles 0 like a
                    // real project id rather than like the default -1.
                    int projectId = 0;
                    if (currentItem != null && currentItem.Project != null) {
                        projectId = currentItem.Project.Id;
                    }
                    result = await GetSubprojectsAsync(projectId, true);
                    break;
                case CollectionContext.Areas:
                    result = await GetAreasAsync(true);
                    break;
                case CollectionContext.Statuses:
                    result = await GetStatusesAsync(true);
                    break;
                case CollectionContext.DaytimeItems:
                    result = await GetDaytimeItemsAsync(true);
                    break;
                default:
                    // Contexts without a case here report NotModified and make no request.
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;
            }
            // The search term is read before CollectionContext is assigned again and written back
            // afterwards, so the term from before the refresh is kept even if that assignment
            // changes it.
            var currentTerm = ContextAwareSearchTerm;
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = currentTerm;
            return result;
        }

        public async Task<BaseResult> GetBreaks() {
            var result = new BaseResult();
            // Returns OK without a request once SuggestionCache holds breaks. Otherwise the
            // manager's result is returned as it is.
            if (SuggestionCache.Instance.BreaksCount > 0) {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            } else {
                Loading = true;
                result = await dManager.GetWorkhourBreaks();
                Loading = false;
            }
            return result;
        }


        public async Task<BaseResult> GetChartForDay(DateTime date, bool suppressChartEvent = false, bool force = false) {
            var result = new ChartItemsResult();
            // Cleared up front, so a failed server load leaves the chart empty.
            chartItems.Clear();


            Day dayToday = null;
            WorkhourItem lastItemToday = null;
            IEnumerable<ItemBase> workItems = null;
            bool loadedFromCache = false;
            if (!force) {
                //Load from cache
                if (weeks.Count > 0) {
                    // The selected week is found by comparing week numbers only.
                    int weekNumberSelected = DateTimeHelper.GetWeekNumber(date);
                    for (int i = 0; i < weeks.Count; i++) {
                        if (weeks[i].WeekNumber == weekNumberSelected) {
                            for (int j = 0; j < weeks[i].Count; j++) {
                                DateTime d = weeks[i][j].Date;
                                if (d.Equals(date)) {
                                    dayToday = weeks[i][j] as Day;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // Only the selected week is searched for the previous day, so for the first
                    // day of a week no previous-day item is found here.
                    foreach (var w in weeks) {
                        if (w.WeekNumber == weekNumberSelected) {
                            foreach (var itemBase in w) {
                                DateTime d = itemBase.Date;
                                if (d.Equals(date.AddDays(-1))) {
                                    var prevDayItem = itemBase as Day;
                                    if (null == prevDayItem) break;
                                    // Picks the first non-empty item from the previous day whose
                                    // end time is earlier than its start time, meaning it runs
                                    // past midnight. For example, 22:00 to 06:00 also shows on
                                    // this day's chart.
                                    lastItemToday =
                                        prevDayItem.Items
                                            .FirstOrDefault(s => !((WorkhourItem)s).IsEmpty && ((WorkhourItem)s).TimeTo < ((WorkhourItem)s).TimeFrom) as WorkhourItem;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }

                if (null != dayToday) {
                    if (dayToday.Count > 0) {
                        // Only saved items (Id above 0) are charted from the loaded weeks. The
                        // query is evaluated lazily, when Any and foreach run.
                        workItems = dayToday.Where(x => ((WorkhourItem)x).Id > 0);
                    }
                }
            }
            // The loaded weeks are used when they give at least one saved item or an overnight
            // item. Otherwise, or when force is true, the chart is loaded from the server.
            if ((null != workItems && workItems.Any()) || lastItemToday != null) {
                if (!force) {
                    if (lastItemToday != null) {
                        // The overnight item is added first, so it leads the day's chart.
                        WorkhourItemCompact.FromWorkHourItem(ref lastItemToday, out WorkhourItemCompact item);
                        chartItems.Add(item);
                    }

                    if (null != workItems) {
                        foreach (var itemBase in workItems) {
                            var wi = itemBase as WorkhourItem;
                            WorkhourItemCompact.FromWorkHourItem(ref wi, out WorkhourItemCompact wic);
                            chartItems.Add(wic);
                        }
                    }

                    OnPropertyChanged("ChartItems", false);
                    result.StatusCode = HttpStatusCode.OK;
                    loadedFromCache = true;
                }
            }

            if (!loadedFromCache) {
                // Listeners are told about the load unless the caller suppresses it. The same flag
                // controls the matching false call after the request.
                if (!suppressChartEvent) RaiseChartLoadindChanged(true);
                result = await dManager.GetWorkHourRegistrationsForChartAsync(date);

                if (result.StatusCode == HttpStatusCode.OK) {
                    // Cleared again before filling, so only the server's items remain after a
                    // successful load.
                    chartItems.Clear();
                    if (result.Items.Count > 0) {
                        for (int i = 0; i < result.Items.Count; i++) {
                            chartItems.Add(result.Items[i]);
                        }
                    }
                }
                // Reset after the request whatever its status.
                if (!suppressChartEvent) RaiseChartLoadindChanged(false);
            }

            OnPropertyChanged("ChartItems", false);
            return result;
        }

        void RaiseChartLoadindChanged(bool isLoading) {
            // The property is set before the event fires, so handlers see the updated
            // IsLoadingChart value.
            IsLoadingChart = isLoading;
            ChartLoadingChanged?.Invoke(isLoading);
        }
        #endregion
    }
}
