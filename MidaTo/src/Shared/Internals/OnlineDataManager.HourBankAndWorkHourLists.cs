/*
 * Fetches hour-bank, project, subproject, department, work-hour, machine, area, allowance,
 * addition and summary data from the server and wraps each reply in a typed result object; it also
 * groups days into sorted weeks. Every public method but SetMachineAsFavoriteAsync sends one GET
 * through RequestSender and checks for 200 OK. On OK the body is deserialized into the result's
 * payload; on any other status Title and Error are filled from the body or a fallback string.
 * StatusCode is copied in both cases. All parsing goes through GetResponceValue, which picks
 * between the `settings` and `errorlessSettings` serializer settings by target type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Departments;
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
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkHours.HourBank;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Buckets days into Week objects keyed by DateTimeHelper.GetWeekNumber, creating a week
        /// the first time its number is seen and appending days in input order. It then sorts the
        /// weeks and runs Process on each. The key is the week number alone, so any two days that
        /// share a number go into the same Week. The ref list is only read, never replaced.
        /// </summary>
        private void GroupDaysToWeeksCollection(ref List<Day> days, out List<Week> weeks)
        {
            // The out list is created before the loop, so an empty days list yields an empty weeks
            // list rather than null.
            weeks = new List<Week>();

            Dictionary<int, Week> weeksDictionary = new Dictionary<int, Week>();
            DateTime firstDay = DateTime.MinValue;
            DateTime lastDay = DateTime.MinValue;

            // Holds the most recently created week in input order, not sorted order, so the flag
            // below reaches whichever week was created just before this one.
            Week prevWeek = null;

            for (int i = 0; i < days.Count; i++)
            {
                var day = days[i];
                int weekNumber = DateTimeHelper.GetWeekNumber(day.Date);

                Week week;
                // When the key is absent, TryGetValue leaves week at null, which the next check
                // uses to decide that a new Week is needed.
                weeksDictionary.TryGetValue(weekNumber, out week);

                if (week == null)
                {
                    week = new Week();
                    firstDay = DateTime.MinValue;
                    lastDay = DateTime.MinValue;

                    // The bounds come from the first day seen for this week number; later days
                    // with the same number reuse them unchanged.
                    DateTimeHelper.GetFirstAndLastDayOfWeek(day.Date, out firstDay, out lastDay);
                    week.FirstDay = firstDay;
                    week.LastDay = lastDay;
                    // A freshly created Week has not had WeekNumber assigned yet, so this check
                    // compares its default value with the computed number. When it fires, both
                    // this week and the previous one are flagged; on the very first day there is
                    // no previous week, so only this week is flagged.
                    if (week.WeekNumber != weekNumber)
                    {
                        week.PreserveDaysCountOnProcess = true;
                        if (prevWeek != null)
                        {
                            prevWeek.PreserveDaysCountOnProcess = true;
                        }
                    }

                    // WeekNumber is assigned only after the comparison above, which is why that
                    // comparison sees the new week's default value.
                    week.WeekNumber = weekNumber;
                    // Add cannot hit a duplicate key here, because this branch runs only when the
                    // lookup for weekNumber missed.
                    weeksDictionary.Add(weekNumber, week);
                    prevWeek = week;
                }

                // Every created week gets at least this day, so each week in the final list has an
                // element at index 0 for the sort below.
                week.Add(day);
            }

            // The order of Dictionary values is not specified, so the list is sorted explicitly
            // next.
            weeks.AddRange(weeksDictionary.Values.ToList());
            // Weeks are ordered by their first added day, so the order is by date only if the
            // input days were in date order within each week.
            weeks.Sort((x, y) => { return x[0].Date.CompareTo(y[0].Date); });

            foreach (var week in weeks)
            {
                // Process runs only after all days are added and the PreserveDaysCountOnProcess
                // flags are set, so it sees complete weeks.
                week.Process();
            }

            // Optimized mode lets the runtime decide whether a generation 1 collection is worth
            // doing now, so the call may do nothing.
            GC.Collect(1, GCCollectionMode.Optimized);
        }

        /// <summary>
        /// Reads the user's hour-bank status from /HourBankUserStatus. On a non-OK reply Status
        /// keeps its default and only Title, Error and StatusCode say what happened.
        /// </summary>
        public async Task<HourBankStatusResult> GetHourBankStatusAsync()
        {
            HourBankStatusResult typedResult = new HourBankStatusResult();

            // The positional flags and "application/json" are the same in every GET in this class,
            // so the calls differ only in path and payload type.
            var result = await RequestSender.SendGetRequest("/HourBankUserStatus",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            // Only exactly 200 counts as success; any other code, including other 2xx codes, takes
            // the error branch.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceStatus = GetResponceValue<HourBankStatus>(result);
                typedResult.Status = responceStatus;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // A non-empty body is read as a ResponseMessage. Non-JSON text still ends up as
                // the message through the fallback in GetResponceValue. An empty or null body gets
                // the generic unexpected-error text instead.
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // StatusCode is set on both paths so callers can branch on it without checking Error.
            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches hour-bank transactions between two instants. Each bound is written by hand as
        /// year-month-dayThour:minute:second with zero padding, so the query does not depend on the
        /// current culture. DateTime.Kind and any offset are dropped. For example, 9:05:03 in the
        /// morning is rendered as T09:05:03.
        /// </summary>
        public async Task<TransactionsResult> GetHourBankTransactionsAsync(DateTime start, DateTime end)
        {
            TransactionsResult typedResult = new TransactionsResult();
            var result = await RequestSender.SendGetRequest($"/HourBankTransactions?from={start.Year:0000}-{start.Month:00}-{start.Day:00}T{start.Hour:00}:{start.Minute:00}:{start.Second:00}&to={end.Year:0000}-{end.Month:00}-{end.Day:00}T{end.Hour:00}:{end.Minute:00}:{end.Second:00}",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<Transaction>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Reads the company-level hour-bank settings. It follows the same OK and error handling as
        /// the status call.
        /// </summary>
        public async Task<HourBankSettingsResult> GetHourBankSettingsAsync()
        {
            HourBankSettingsResult typedResult = new HourBankSettingsResult();

            var result = await RequestSender.SendGetRequest("/HourBankCompanySettings",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var settings = GetResponceValue<HourBankSettings>(result);
                typedResult.Settings = settings;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Declared to return BaseResult but always builds a ProjectsResult, so callers must cast
        /// to reach Projects. The bool is written into the query as "True" or "False". Each
        /// ProjectInner is copied field by field into a new Project.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool includeDeactivatedProjects = false)
        {
            ProjectsResult typedResult = new ProjectsResult();

            var response = await RequestSender.SendGetRequest($"/Projects?includeDeactivatedProjects={includeDeactivatedProjects}",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<Project> tmpProjects = new List<Project>();
                var tmpResults = GetResponceValue<List<ProjectInner>>(response);
                for (int i = 0; i < tmpResults.Count; i++)
                {
                    // HasSubprojects is nullable on the wire. Calling .Value throws
                    // InvalidOperationException if any item arrives without it.
                    Project tmpProj = new Project
                    {
                        Id = tmpResults[i].Id,
                        Name = tmpResults[i].Name,
                        IsAbsence = tmpResults[i].IsAbsence,
                        ShowInRegistrations = tmpResults[i].ShowInRegistrations,
                        IsActive = tmpResults[i].IsActive,
                        IsDone = tmpResults[i].IsDone,
                        HasSubProjects = tmpResults[i].HasSubprojects.Value,
                        HasGeofence = tmpResults[i].HasGeofence,
                        IsFavorite = tmpResults[i].IsFavorite,
                        Number = tmpResults[i].Number
                    };

                    // Descriptions and department references are copied one by one, in server
                    // order, into the new Project's own collections.
                    if (tmpResults[i].Descriptions.Count > 0)
                    {
                        for (int j = 0; j < tmpResults[i].Descriptions.Count; j++)
                        {
                            tmpProj.Descriptions.Add(tmpResults[i].Descriptions[j]);
                        }
                    }

                    if (tmpResults[i].DepartmentsRef.Count > 0)
                    {
                        for (int j = 0; j < tmpResults[i].DepartmentsRef.Count; j++)
                        {
                            tmpProj.DepartmentsRef.Add(tmpResults[i].DepartmentsRef[j]);
                        }
                    }

                    tmpProjects.Add(tmpProj);
                }

                typedResult.Projects = tmpProjects;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// An id above -1 selects the by-project endpoint, so 0 is a valid filter. The default -1,
        /// or any negative id, fetches every subproject. For example, id 5 requests
        /// /SubProjects/ByProjectId?projectId=5.
        /// </summary>
        public async Task<SubProjectsResult> GetSubprojectsAsync(int id = -1)
        {
            SubProjectsResult typedResult = new SubProjectsResult();

            var responce = await RequestSender.SendGetRequest(id > -1 ? "/SubProjects" + $"/ByProjectId?projectId={id}" : "/SubProjects",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (responce.StatusCode == HttpStatusCode.OK)
            {
                var responceValue = GetResponceValue<List<SubProject>>(responce);
                typedResult.SubProjects = responceValue;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(responce.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(responce).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = responce.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads all departments. The qualified type name pins deserialization to the departments
        /// model type.
        /// </summary>
        public async Task<DepartmentsResult> GetDepartmentsAsync()
        {
            DepartmentsResult typedResult = new DepartmentsResult();

            var result = await RequestSender.SendGetRequest("/Departments",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The qualified name is resolved relative to this namespace, which ties it to the
                // model type imported at the top.
                var responceValueItems = GetResponceValue<List<Models.Departments.Department>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads the list of work-hour types. It uses the same OK and error handling as the other
        /// list calls.
        /// </summary>
        public async Task<WorkHourTypesResult> GetWorkHourTypesAsync()
        {
            WorkHourTypesResult typedResult = new WorkHourTypesResult();

            var result = await RequestSender.SendGetRequest("/WorkHourType",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<WorkHourType>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads all work descriptions into Items.
        /// </summary>
        public async Task<WorkDescriptionsResult> GetWorkDescriptionsAsync()
        {
            WorkDescriptionsResult typedResult = new WorkDescriptionsResult();

            var result = await RequestSender.SendGetRequest("/WorkDescriptions",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<WorkDescription>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads work-description categories into Items.
        /// </summary>
        public async Task<WorkDescriptionCategoriesResult> GetWorkDescriptionCategoriesAsync()
        {
            WorkDescriptionCategoriesResult typedResult = new WorkDescriptionCategoriesResult();

            var result = await RequestSender.SendGetRequest("/WorkDescriptionCategory",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<WorkDescriptionCategory>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Marks or unmarks a machine as a favorite with a POST. The request has no body; the
        /// machine id and the flag travel in the query string. On success the result carries only
        /// StatusCode. Title and Error are filled only when the status is not 200.
        /// </summary>
        public async Task<BaseResult> SetMachineAsFavoriteAsync(int id, bool isFavorite)
        {
            BaseResult typedResult = new BaseResult();

            var result = await RequestSender.SendPostPutRequest($"/FavoriteMachine?machineId={id}&isFavorite={isFavorite}",
                HttpMethod.Post,
                false,
                null,
                true,
                "application/json",
                null,
                RequestPriority.Normal);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads all machines into Items as plain Machine objects.
        /// </summary>
        public async Task<MachinesResult> GetMachinesAsync()
        {
            MachinesResult typedResult = new MachinesResult();

            var responce = await RequestSender.SendGetRequest("/Machines",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (responce.StatusCode == HttpStatusCode.OK)
            {
                var responceValue = GetResponceValue<List<Machine>>(responce);
                typedResult.Items = responceValue;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(responce.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(responce).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = responce.StatusCode;

            return typedResult;
        }


        /// <summary>
        /// Requests a single machine by id and wraps it in a one-item list, so callers read it as
        /// Items[0]. It uses the same endpoint as GetFullMachineByIdAsync but deserializes into the
        /// smaller Machine type. If the body deserializes to null, the list holds one null entry.
        /// </summary>
        public async Task<MachinesResult> GetMachineByIdAsync(int Id)
        {
            MachinesResult typedResult = new MachinesResult();

            var responce = await RequestSender.SendGetRequest("/Machines" + "/" + Id,
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (responce.StatusCode == HttpStatusCode.OK)
            {
                var machine = GetResponceValue<Machine>(responce);
                typedResult.Items = new List<Machine>()
                {
                machine
                };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(responce.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(responce).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = responce.StatusCode;

            return typedResult;

        }

        /// <summary>
        /// Same request as GetMachineByIdAsync, but deserialized into FullMachine, so the same
        /// reply yields the richer model.
        /// </summary>
        public async Task<FullMachinesResult> GetFullMachineByIdAsync(int Id)
        {
            FullMachinesResult typedResult = new FullMachinesResult();

            var responce = await RequestSender.SendGetRequest("/Machines" + "/" + Id,
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (responce.StatusCode == HttpStatusCode.OK)
            {
                var machine = GetResponceValue<FullMachine>(responce);
                typedResult.Items = new List<FullMachine>()
                {
                machine
                };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(responce.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(responce).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = responce.StatusCode;

            return typedResult;

        }

        /// <summary>
        /// Loads all areas into Items.
        /// </summary>
        public async Task<AreasResult> GetAreasAsync()
        {
            AreasResult typedResult = new AreasResult();

            var result = await RequestSender.SendGetRequest("/Area",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<Area>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Loads all allowances into Items.
        /// </summary>
        public async Task<AllowanceResult> GetAllowancesAsync()
        {
            AllowanceResult typedResult = new AllowanceResult();

            var result = await RequestSender.SendGetRequest("/Allowances",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<Allowance>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches wage summaries for a date range. The dates are formatted with the invariant
        /// culture's general pattern (month/day/year then the 24-hour time), so the format does not
        /// follow the device locale. Each summary's items are re-sorted before the list is wrapped
        /// in a WorkhourSummary.
        /// </summary>
        public async Task<WorkhourSummaryResult> GetWorkhourSummaryAsync(DateTime firstDay, DateTime lastDay)
        {
            WorkhourSummaryResult typedResult = new WorkhourSummaryResult();

            var result = await RequestSender.SendGetRequest($"/WorkhourSummary?dateFrom={firstDay.ToString(System.Globalization.CultureInfo.InvariantCulture)}&dateTo={lastDay.ToString(System.Globalization.CultureInfo.InvariantCulture)}",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<Summary>>(result);
                for (int i = 0; i < responceValueItems.Count; i++)
                {
                    if (responceValueItems[i].Items != null)
                    {
                        // Replaces each non-null Items collection with a new ObservableCollection
                        // ordered by Value, largest first. Summaries with null Items keep null.
                        responceValueItems[i].Items = new System.Collections.ObjectModel.ObservableCollection<WageSummaryItem>(responceValueItems[i].Items.OrderByDescending(x => x.Value));
                    }
                }

                typedResult.Summary = new WorkhourSummary
                {
                    Items = responceValueItems
                };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// AdditionType.Unit selects /UnitAdditions; any other value, including undefined enum
        /// values, selects /WageAdditions.
        /// </summary>
        public async Task<AdditionsResult> GetAdditions(AdditionType additionType)
        {
            AdditionsResult typedResult = new AdditionsResult();

            var result = await RequestSender.SendGetRequest(additionType == AdditionType.Unit ? "/UnitAdditions" : "/WageAdditions",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<Addition>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Deserializes a response body into T. A null response yields default(T). ResponseMessage
        /// is parsed with errorlessSettings and never comes back null: when parsing yields null, a
        /// new ResponseMessage carries the raw body as its Message. For example, a body of plain
        /// "null" gives a Message of "null". Every other T uses `settings`, with no fallback.
        /// </summary>
        private T GetResponceValue<T>(ServerResponse responce)
        {
            T result = default(T);
            if (responce != null)
            {
                if (typeof(T) == typeof(ResponseMessage))
                {
                    // Inside this branch T is ResponseMessage, so the cast through object below
                    // always succeeds.
                    result = JsonConvert.DeserializeObject<T>(responce.Content, errorlessSettings);
                    if (result == null)
                    {
                        result = Activator.CreateInstance<T>();
                        ((ResponseMessage)(object)result).Message = responce.Content;
                    }

                    return result;
                }

                // Unlike the branch above, a JSON null body produces null here, which the
                // list-loading callers pass straight into their result.
                result = JsonConvert.DeserializeObject<T>(responce.Content, settings);
            }

            return result;
        }

        /// <summary>
        /// Same as the general path of GetResponceValue but always uses errorlessSettings and never
        /// builds a fallback object, so a null or unparsable body can yield null.
        /// </summary>
        private T GetResponceErrorlessValue<T>(ServerResponse responce)
        {
            T result = default(T);
            if (responce != null)
            {
                result = JsonConvert.DeserializeObject<T>(responce.Content, errorlessSettings);
            }
            return result;
        }

        /// <summary>
        /// Loads machine categories into Items. It follows the same OK and error handling as the
        /// other list calls.
        /// </summary>
        public async Task<MachineCategoriesResult> GetMachineCategoriesAsync()
        {
            MachineCategoriesResult typedResult = new MachineCategoriesResult();

            var result = await RequestSender.SendGetRequest("/MachineCategories",
                false,
                true,
                false,
                "application/json",
                null,
                false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var responceValueItems = GetResponceValue<List<MachineCategory>>(result);
                typedResult.Items = responceValueItems;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }

    }
}
