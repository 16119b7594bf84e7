/*
 * Manages the state of a work-hours view model, the user's on/off-project status, and the
 * localized label texts its pages bind to. Reset clears or creates every backing collection, sets
 * an eight-week date window, reads the hour-bank option and subscribes to push notification types.
 * The status flow runs GetStatusAsync, then a forced GetStatusesAsync, then the server's current
 * status, then SetCurrentStatusAsync, and ChangeCurrentStatus proposes a ValidUntilNew time.
 * SetStatusAsync checks currentStatus against RegistrationRules before saving, then reapplies the
 * status the server returns. The status methods share currentStatus and the statuses collection,
 * so statuses must be loaded before a saved status id can be matched.
 */
using global::Android.Runtime;
using Newtonsoft.Json;
using Plugin.Connectivity;
using MidaTo.Android;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.UserObject.Modules;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkHours.HourBank;
using MidaTo.Shared.Models.WorkPlan;
using MidaTo.Shared.Models.Results;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.Results.WorkPlan;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Existing collections are emptied with Clear instead of being replaced, so views already
        /// bound to those ObservableCollection instances get a reset notification and stay
        /// attached. A collection is created only the first time, when it is still null.
        /// </summary>
        private void Reset()
        {
            this.collectionContext = CollectionContext.None;
            this.backup = null;
            this.WorkhourSummary = null;
            if (this.chartItems == null) this.chartItems = new ObservableCollection<WorkhourItemCompact>();
            else this.chartItems.Clear();
            if (this.weeks == null) this.weeks = new ObservableCollection<Week>();
            else this.weeks.Clear();
            if (this.localProjects == null) this.localProjects = new ObservableCollection<ProjectBase>();
            else this.localProjects.Clear();
            if (this.subProjects == null) this.subProjects = new ObservableCollection<SubProject>();
            else this.subProjects.Clear();
            if (this.departments == null) this.departments = new ObservableCollection<INamed>();
            else this.departments.Clear();
            if (this.workHourTypes == null) this.workHourTypes = new ObservableCollection<INamed>();
            else this.workHourTypes.Clear();
            if (this.workDescriptions == null) this.workDescriptions = new ObservableCollection<INamed>();
            else this.workDescriptions.Clear();
            if (this.workDescriptionCategories == null) this.workDescriptionCategories = new ObservableCollection<WorkDescriptionCategory>();
            else this.workDescriptionCategories.Clear();
            if (this.categoryWages == null) this.categoryWages = new ObservableCollection<INamed>();
            else this.categoryWages.Clear();
            if (this.currentDescriptions == null) this.currentDescriptions = new ObservableCollection<INamed>();
            else this.currentDescriptions.Clear();
            if (this.Areas == null) this.Areas = new ObservableCollection<Area>();
            else this.Areas.Clear();
            if (this.currentAreas == null) this.currentAreas = new ObservableCollection<INamed>();
            else this.currentAreas.Clear();
            if (this.currentAreas == null) this.currentAreas = new ObservableCollection<INamed>();
            else this.currentAreas.Clear();
            if (this.filteredMachines == null) this.filteredMachines = new ObservableCollection<INamed>();
            else this.filteredMachines.Clear();
            if (this.machines == null) this.machines = new ObservableCollection<INamed>();
            else this.machines.Clear();
            if (this.machineCategories == null) this.machineCategories = new ObservableCollection<INamed>();
            else this.machineCategories.Clear();
            if (this.allowances == null) this.allowances = new ObservableCollection<INamed>();
            else this.allowances.Clear();
            if (this.wages == null) this.wages = new ObservableCollection<INamed>();
            else this.wages.Clear();
            if (this.wageAdditions == null) this.wageAdditions = new ObservableCollection<INamed>();
            else this.wageAdditions.Clear();
            if (this.unitAdditions == null) this.unitAdditions = new ObservableCollection<INamed>();
            else this.unitAdditions.Clear();
            if (this.currentSubprojects == null) this.currentSubprojects = new ObservableCollection<SubProject>();
            else this.currentSubprojects.Clear();
            if (this.filteredMachines == null) this.filteredMachines = new ObservableCollection<INamed>();
            else this.filteredMachines.Clear();
            if (this.orders == null) this.orders = new List<Order>();
            else this.orders.Clear();
            if (this.statuses == null) this.statuses = new ObservableCollection<INamed>();
            else this.statuses.Clear();
            if (this.workPlanCollection == null) this.workPlanCollection = new ObservableCollection<WorkhourItemCompact>();
            else this.workPlanCollection.Clear();
            this.registrationRulesContent = null;

            // monday and sunday_ are only initialized to satisfy the out parameters;
            // GetFirstAndLastDayOfWeek overwrites both.
            var anyday = DateTime.Today;
            var monday = anyday;
            var sunday_ = anyday;

            DateTimeHelper.GetFirstAndLastDayOfWeek(anyday, out monday, out sunday_);
            // The window ends on the last day of the current week and starts 55 days before it.
            // Counting both ends, that is 56 days, which is eight whole weeks.
            this.end = sunday_;
            this.start = end.AddDays(-55);

            // The hour bank defaults to off and is turned on only when a user object exists and
            // its company workhours options are present with HourBank set. A new HourBank instance
            // is created only in that case.
            useHourBank = false;

            if (Settings.Instance.UserObject != null)
            {
                var workhours = Settings.Instance.UserObject.Company.Options.Workhours;
                if (workhours != null)
                {
                    useHourBank = workhours.HourBank;
                    if (useHourBank)
                    {
                        this.hourBank = new HourBank();
                    }
                }
            }
            if (this.subsequentOptions == null) this.subsequentOptions = new ObservableCollection<SubsequentNavigationOption>();
            else this.subsequentOptions.Clear();
            // An index of -1 means no project or subproject is selected.
            this.CurrentItem = null;
            this.CurrentProjectIndex = -1;
            this.CurrentSubProjectIndex = -1;

            // Registers this view model with the broker for the listed work-hour and my-hours
            // notification types, plus Cache, so pushes of those types reach it.
            Broker.Subscribe(this,
                NotificationType.Workhours_Approved,
                NotificationType.Workhours_Deleted,
                NotificationType.Workhours_Rejected,
                NotificationType.Workhours_Saved,
                NotificationType.MyHours_Approved,
                NotificationType.MyHours_Rejected,
                NotificationType.MyHours_Returned,
                NotificationType.MyHours_Forwarded,
                NotificationType.MyHours_Sent,
                NotificationType.Workhours_Returned,
                NotificationType.Workhours_Rejected,
                NotificationType.Workhours_Forwarded,
                NotificationType.WorkHour_MoveToAbsence,
                NotificationType.Cache);
        }

        /// <summary>
        /// Gathers the label texts shown in the detail form and passes them, with the available
        /// width aw, to ColumnHelper so it can measure the longest one. The result stays in
        /// ColumnHelper and nothing is returned; aw defaults to 0 when no width is given.
        /// </summary>
        public void CalculateHeaderColumn(double aw = 0)
        {
            List<string> items = new List<string>();

            items.Add(DailyWorkAmountText);
            items.Add(TypeOfregText);
            items.Add(DepartmentText);
            items.Add(ProjectText);
            items.Add(SubProjectText);
            items.Add(AreaText);
            items.Add(ActivityText);
            items.Add(SalaryTypeText);
            items.Add(PerDiemText);
            items.Add(NumberText);
            items.Add(DateText);
            items.Add(SalaryCommentText);
            items.Add(StringService.HoursPerDay);
            items.Add(StringService.PerDiemComment);

            ColumnHelper.StaticInstance.MeasureLongestString(ref items, aw);
        }

        /// <summary>
        /// Gives other types in the assembly a way to raise property-change notifications through
        /// the base class's OnPropertyChanged.
        /// </summary>
        internal void RaisePropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// For each registration rule that is switched off, clears the matching value on
        /// currentItem and hides its input, so a field the company does not use is not kept.
        /// currentItem is dereferenced without a check and must be set before this is called.
        /// </summary>
        private void SetNullToUnCheckedValues()
        {
            if (!RegistrationRules.Instance.WorkhourRegistrationDepartment)
            {
                this.currentItem.Department = null;
            }
            if (!RegistrationRules.Instance.Area)
            {
                this.currentItem.Area = null;
                this.currentItem.ShowArea = false;
            }
            // A subproject is dropped only when it is neither enabled nor mandatory. The area is
            // cleared and hidden along with it.
            if (!RegistrationRules.Instance.SubProject && !RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                this.currentItem.SubProject = null;
                this.currentItem.ShowSubProject = false;
                this.currentItem.ShowArea = false;
                this.currentItem.Area = null;
            }

            // Wage and daytime are cleared only for Hours registrations; an Absence registration
            // keeps these values even when the rule is off.
            if ((!RegistrationRules.Instance.ShowWageToUser && currentItem.RegType == HoursRegistrationType.Hours))
            {
                this.currentItem.Wage = null;
                this.currentItem.WageComment = null;
                this.currentItem.ShowWageComment = false;
                this.currentItem.ShowWageToUser = false;
            }
            if (!RegistrationRules.Instance.Daytime && currentItem.RegType == HoursRegistrationType.Hours)
            {
                this.currentItem.DayTime = null;
                this.currentItem.ShowDayTime = false;
            }
            if (!RegistrationRules.Instance.Addition)
            {
                if(this.currentItem.UnitAdditions != null)
                    this.currentItem.UnitAdditions.Clear();

                if (this.currentItem.WageAdditions != null)
                    this.currentItem.WageAdditions.Clear();
            }

            if (!RegistrationRules.Instance.Addition)
            {
                if (this.currentItem.UnitAdditions != null)
                    this.currentItem.UnitAdditions.Clear();

                if (this.currentItem.WageAdditions != null)
                    this.currentItem.WageAdditions.Clear();
            }

            // The mandatory flag keeps the comment even when the plain Comment rule is off.
            // Machine hours follow the same pattern below.
            if (!RegistrationRules.Instance.Comment && !RegistrationRules.Instance.MandatoryComment)
            {
                this.currentItem.Comment = null;
                this.currentItem.ShowComment = false;
            }
            if (!RegistrationRules.Instance.Diet)
            {
                this.currentItem.Allowance = null;
                this.currentItem.ShowAllowance = false;
                this.currentItem.AllowanceComment = null;
                this.currentItem.ShowAllowanceComment = false;

            }
            if (!RegistrationRules.Instance.MachineHours && !RegistrationRules.Instance.MandatoryMachineHour)
            {
                if (this.currentItem.Machines != null)
                    this.currentItem.Machines.Clear();
                this.currentItem.ShowMachineHours = false;
                this.currentItem.RequiredMachine = false;
            }
            // With breaks disabled, the break length is forced to zero, so no break time stays on
            // the item.
            if (!RegistrationRules.Instance.UseBreak)
            {
                this.currentItem.UseBreak = false;
                this.currentItem.BreakLength = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Drops local projects, temporary items and the current item before loading. Statuses are
        /// reloaded with force, so the list SetCurrentStatusAsync searches is current.
        /// </summary>
        public async Task<BaseResult> GetStatusAsync()
        {
            localProjects.Clear();
            ClearTemporaryItems();
            this.currentItem = null;

            await GetStatusesAsync(true);
            StatusResult result = await dManager.GetCurrentStatusAsync();
            // NotFound is treated like OK because the user may have no status yet; in that case a
            // blank UserStatus is applied. For any other code, currentStatus is left untouched and
            // the raw result is returned.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.NotFound)
            {
                if (RegistrationRules.Instance.UseOrdersModule)
                {
                    await GetMyOrdersAsync();
                }

                UserStatus status = null;
                if (result.UserStatus != null)
                {
                    // The server's status is cloned, so later edits to the current status do not
                    // change the object held in the result.
                    status = (UserStatus)result.UserStatus.Clone();
                }
                else
                {
                    status = new UserStatus();
                }
                await SetCurrentStatusAsync(status);
            }
            return result;
        }


        /// <summary>
        /// Installs a clone of entry as CurrentStatus, then fills in the project and new status
        /// from the ids remembered in Settings. Next it proposes a valid-until time and stores a
        /// backup snapshot. It always returns OK.
        /// </summary>
        private async Task<BaseResult> SetCurrentStatusAsync(UserStatus entry)
        {
            await Task.Delay(1);
            this.WageFilter = WageFilter.All;
            this.ClearTemporaryItems();
            this.CurrentStatus = (UserStatus)entry.Clone();
            // A saved project id greater than zero is looked up in Projects, and the project stays
            // null if no match is found. With no saved id, the first project is used, if there is
            // any.
            int projId = Settings.Instance.LastStatusProjectId;
            ProjectBase project = null;
            if (projId > 0)
            {
                project = Projects.FirstOrDefault(x => x.Id == projId);
            }
            else if (Projects.Count > 0)
            {
                project = Projects[0];
            }

            if (project != null)
            {
                var p = (ProjectBase)Activator.CreateInstance(project.GetType());
                p.Id = project.Id;
                p.Name = project.Name;
                this.currentStatus.Project = project;
            }

            // When a saved project id exists, the saved status id is searched in statuses;
            // otherwise the first status is taken. The "as" cast yields null for a
            // non-OnProjectStatus item, and ChangeCurrentStatus then returns without changes.
            int statusId = Settings.Instance.LastStatusId;
            OnProjectStatus status = null;
            if (projId > 0)
            {
                status = statuses.FirstOrDefault(x => x.Id == statusId) as OnProjectStatus;
            }
            else if (statuses.Count > 0)
            {
                status = statuses[0] as OnProjectStatus;
            }

            ChangeCurrentStatus(status);

            // The comment is emptied before the snapshot is taken. SetBackup receives a separate
            // clone, so later edits to currentStatus do not alter the saved state.
            currentStatus.Comment = string.Empty;
            var backup = (UserStatus)currentStatus.Clone();
            currentStatus.SetBackup(ref backup);

            return new BaseResult() { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Sets the new status and proposes ValidUntilNew. It does nothing when either the current
        /// status or the requested status is null.
        /// </summary>
        private void ChangeCurrentStatus(OnProjectStatus status)
        {
            if (currentStatus == null || status == null)
            {
                return;
            }
            this.currentStatus.NewStatus = status;

            var currentTime = DateTime.Now;
            // These are fallback working hours (08:00 to 16:00, 8 hours), which SuggestionCache
            // may replace with the values for today's weekday.
            var defaultStart = TimeSpan.FromHours(8);
            var defaultEnd = TimeSpan.FromHours(16);
            var defaultHours = 8.0;
            var current = new TimeSpan(currentTime.Hour, currentTime.Minute, currentTime.Second);
            var currentDay = currentTime.DayOfWeek;
            SuggestionCache.Instance.GetTimeSpanForDay(ref currentDay, ref defaultStart, ref defaultEnd, ref defaultHours);

            switch (status.Id)
            {
                // For status id 1, the proposal is simply the end of today's working time.
                case 1:
                    this.currentStatus.ValidUntilNew = defaultEnd;
                    break;
                default:
                    // Converts DayOfWeek, where Sunday is 0, into a Monday-based index into Days.
                    // Monday 1 becomes 0, and Sunday 0 becomes -1, which wraps to 6.
                    var wd = (int)currentDay;
                    wd -= 1;
                    if (wd < 0)
                    {
                        wd = 6;
                    }

                    WorkhourDay suggestedWork = null;
                    if (SuggestionCache.Instance.IsInitialized)
                    {
                        suggestedWork = SuggestionCache.Instance.Suggestion.Days[wd];
                    }

                    bool makeSuggestion = false;
                    // If a non-empty suggested day exists and work has not started yet, the status
                    // is proposed to last until the suggested start time. In every other case, the
                    // next half hour is proposed.
                    if (suggestedWork != null && !suggestedWork.IsEmpty)
                    {
                        if (current < suggestedWork.StartTime)
                        {
                            this.currentStatus.ValidUntilNew = suggestedWork.StartTime;
                        }
                        else
                        {
                            makeSuggestion = true;
                        }
                    }
                    else
                    {
                        makeSuggestion = true;
                    }

                    if (makeSuggestion)
                    {
                        // Rounds up to the next half hour while keeping the seconds. At 10:07 the
                        // remainder is 7, so 23 minutes are added, giving 10:30. At 10:30 the
                        // remainder is 0, so a full 30 minutes are added, giving 11:00.
                        var minutes = current.Minutes % 30;
                        minutes = 30 - minutes;
                        TimeSpan t = current.Add(TimeSpan.FromMinutes(minutes));
                        // Wraps past midnight: 23:45 plus 15 minutes gives 24:15, whose TotalHours
                        // of 24.25 is over 24, so the result becomes 00:15. Exactly 24:00, reached
                        // from 23:30, is not over 24 and stays as it is.
                        if (t.TotalHours > 24)
                        {
                            t = t.Add(TimeSpan.FromHours(-24));
                        }
                        this.currentStatus.ValidUntilNew = t;
                    }
                    break;
            }
        }

        /// <summary>
        /// Get statuses for a user and plan 
        /// </summary>
        /// <returns>Returns a task holding the statuses</returns>
        public async Task<StatusesResult> GetStatusesAsync(bool force = false)
        {
            // Without force, an already filled list returns OK at once with no items in the
            // result. An empty list always triggers a fetch.
            StatusesResult result = new StatusesResult();

            if (statuses != null && statuses.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await dManager.GetStatusesAsync();

            // The old list is cleared only after a successful fetch, so a failed request keeps the
            // statuses already loaded. Each item is flagged by ProcessStatus before it is added.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (force && statuses.Count > 0)
                {
                    statuses.Clear();
                }
                for (int i = 0; i < result.Items.Count; i++)
                {
                    var item = result.Items[i];
                    ProcessStatus(ref item);
                    this.statuses.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Marks status ids 2, 3 and 4 as absence statuses and every other id as not absence. The
        /// item is passed by ref, and a null item is left as it is.
        /// </summary>
        private void ProcessStatus(ref OnProjectStatus item)
        {
            if (item == null)
            {
                return;
            }

            switch (item.Id)
            {
                case 2:
                case 3:
                case 4:
                    item.Absence = true;
                    break;
                default:
                    item.Absence = false;
                    break;
            }
        }

        /// <summary>
        /// Sets a new work status for the current user and plan. If result code equals 200,
        /// the CurrentStatus will be refreshed.
        /// </summary>
        /// <returns>A task with SaveStatusResult as result</returns>
        public async Task<SaveStatusResult> SetStatusAsync()
        {
            // Validate is given validationResult by ref and must assign it, because it is
            // dereferenced right after. An invalid status is reported as NotAcceptable with the
            // rule's error and code, and nothing is sent to the server.
            var result = new SaveStatusResult();
            ValidationResult validationResult = null;
            RegistrationRules.Instance.Validate(ref validationResult, ref currentStatus);
            if (!validationResult.Valid)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = validationResult.Error;
                result.Code = validationResult.Code;
                result.Id = validationResult.Code;
            }
            else
            {
                result = await dManager.SaveUserStatusAsync(this.currentStatus);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    var s = result.Status;
                    // After a successful save, the chosen status and project ids are remembered
                    // unless the session is impersonated, so the next SetCurrentStatusAsync
                    // restores them. FlushIndices writes them out.
                    if (!Settings.Instance.IsImpersonated)
                    {
                        Settings.Instance.LastStatusId = CurrentStatus.NewStatus.Id;
                        Settings.Instance.LastStatusProjectId = CurrentStatus.Project.Id;
                        Settings.Instance.FlushIndices();
                    }
                    // The status returned by the server is reapplied, which also resets the
                    // comment and takes a new backup snapshot.
                    if (s != null)
                    {
                        await SetCurrentStatusAsync(s);
                    }
                }
            }
            return result;
        }

        public async Task<BaseResult> GetWorkPlanAsync(bool force = false)
        {
            ChartItemsResult result = new ChartItemsResult();
            // An already populated work plan returns OK without a request unless force is set.
            if (WorkPlanCollection != null && WorkPlanCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await cache.GetWorkPlanAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                this.workPlanCollection.Clear();
                RaisePropertyChanged("WorkPlanCollection");
            }
            return result;
        }

        public async Task<BaseResult> SetCurrentWorkPlanAsync(int id)
        {
            // The previous plan's resources are dropped first, so a failed request leaves none
            // rather than stale ones from another plan.
            this.currentWorkPlanRelatedResources = null;
            RelatedResourcesResult result = new RelatedResourcesResult();
            result = await dManager.GetWorkPlanRelatedResourcesAsync(id);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                this.currentWorkPlanRelatedResources = result.Item;
            }
            return result;
        }

        public async Task<BaseResult> GetRegistrationRulesAsync()
        {
            RegistrationRulesResult result = new RegistrationRulesResult();
            if (!string.IsNullOrEmpty(registrationRulesContent))
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            // Content is stored only on OK; any other code keeps the earlier content.
            result = await dManager.GetRegistrationRulesAsync();
            if (result.StatusCode == HttpStatusCode.OK)
            {
                this.registrationRulesContent = result.Content;
            }
            return result;
        }

        /// <summary>
        /// Returns the header for the detail page, choosing the new or edit text by registration
        /// type. An item with Id 0 or below counts as new. With no current item, or another
        /// registration type, the header is empty.
        /// </summary>
        public string DetailPageHeader
        {
            get
            {
                var retVal = string.Empty;
                if (currentItem != null)
                {
                    var IsNew = currentItem.Id <= 0;
                    switch (currentItem.RegType)
                    {
                        case HoursRegistrationType.Hours:
                            {
                                retVal = IsNew ? StringService.HourNew : StringService.HourEdit;
                            }
                            break;
                        case HoursRegistrationType.Absence:
                            retVal = IsNew ? StringService.AbsenceNew : StringService.AbsenceEdit;
                            break;

                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// These label properties return localized strings from StringService, read on every get,
        /// for the pages to bind to.
        /// </summary>
        public string MasterPageHeader
        {
            get { return StringService.MyHours; }
        }

        public string HourBankTitle
        {
            get { return StringService.HourBankTitle; }
        }
        public string Balance
        {
            get { return StringService.Balance; }
        }

        public string AvailableOvertime
        {
            get { return StringService.AvailableOvertime; }
        }
        public string AvailableAbsence
        {
            get { return StringService.AvailableAbsence; }
        }
        public string SummaryWeek
        {
            get { return StringService.SummaryWeek; }
        }


        public string DateText
        {
            get { return StringService.Date; }
        }

        public string PeriodText
        {
            get { return StringService.Period; }
        }
        public string FromText
        {
            get { return StringService.From; }
        }
        public string ToText
        {
            get { return StringService.To; }
        }

        public string SmallToText
        {
            get { return StringService.SmallTo; }
        }
        public string BreakText
        {
            get { return StringService.Break; }
        }
        public string SumText
        {
            get { return StringService.Sum; }
        }
        public string HourBankText
        {
            get { return StringService.HourBank; }
        }
        public string DailyWorkAmountText
        {
            get { return StringService.DailyWorkAmount; }
        }

        public string TypeOfregText
        {
            get { return StringService.TypeOfreg; }
        }
        public string DepartmentText
        {
            get { return StringService.Department; }
        }
        public string ProjectText
        {
            get { return StringService.Project; }
        }

        public string SubProjectText
        {
            get { return StringService.SubProject; }
        }

        public string AreaText
        {
            get { return StringService.Area; }
        }

        public string ActivityText
        {
            get { return StringService.Activity; }
        }
        public string SalaryTypeText
        {
            get { return StringService.SalaryType; }
        }

        public string AdditionsText
        {
            get { return StringService.Additions; }
        }

        public string UnitAdditionsText
        {
            get { return StringService.UnitAdditions; }
        }

        public string PerDiemText
        {
            get { return StringService.PerDiem; }
        }
        public string PerDiemCommentText
        {
            get { return StringService.PerDiemComment; }
        }
        public string TransferAllAtext
        {
            get { return StringService.TransferAll; }
        }
        public string SearchText
        {
            get { return StringService.Search; }
        }
        public string MachinesText
        {
            get { return StringService.Machines; }
        }
        public string NumberText
        {
            get { return StringService.Number; }
        }
        public string Hours
        {
            get { return StringService.Hours; }
        }

        public string MachineDriven
        {
            get { return StringService.MachineDriven; }
        }

        public string MachineCategory
        {
            get { return StringService.MachineCategory; }
        }

        /// <summary>
        /// Shows "add" before any machine hour exists and "add another" after that. It requires
        /// currentItem and its Machines list to be non-null.
        /// </summary>
        public string AddAnotherMachineHour
        {
            get
            {
                if (currentItem.Machines.Count == 0)
                {
                    return StringService.AddMachineHour;
                }
                return StringService.AddAnotherMachineHour;
            }
        }

        public string MachineHours
        {
            get { return StringService.MachineHours; }
        }
        public string SelectText
        {
            get { return StringService.Select; }
        }
        /// <summary>
        /// Unlike the other labels, this text is looked up by key through LocalizationManager.
        /// </summary>
        public string NoMachineDriven
        {
            get { return LocalizationManager.Translate("NoMachineDriven"); }
        }

        public string CommentText
        {
            get { return StringService.Comment; }
        }

        public string Quantity
        {
            get { return StringService.QuantityText; }
        }

        /// <summary>
        /// Offers the plain save text when there is no item or its Id is 0, and the save-changes
        /// text otherwise.
        /// </summary>
        public string SaveText
        {
            get
            {
                if (currentItem == null || currentItem.Id == 0)
                {
                    return StringService.Save;
                }
                return StringService.SaveChanges;
            }
        }

        public string CancelText
        {
            get { return StringService.Cancel; }
        }

        public string OkText
        {
            get { return StringService.Ok; }
        }

        public string HoursText
        {
            get { return StringService.Hours; }
        }

        public string SeeChangeLogText
        {
            get { return StringService.SeeChangeLog; }
        }
        public string AdminCommentText
        {
            get { return StringService.AdminComment; }
        }
        public string EditThisRegistrationText
        {
            get { return StringService.EditThisRegistration; }
        }
        public string CloseText
        {
            get { return StringService.Close; }
        }
        public string SalaryCommentText
        {
            get { return StringService.SalaryComment; }
        }

        public string AbsenceSavedText
        {
            get { return StringService.AbsenceSaved; }
        }

        public string WorkhourSavedText
        {
            get { return StringService.WorkhourSaved; }
        }
        /// <summary>
        /// For a series registration, the entered amount is labeled per day instead of as a total.
        /// </summary>
        public string TotalAbsenceTimeLabel
        {
            get
            {
                string retVal = StringService.AbsenceTotalHours;
                if (this.currentItem != null && currentItem.IsSeries)
                {
                    retVal = StringService.HoursPerDay;
                }
                return retVal;
            }
        }

        /// <summary>
        /// The currently held users status (on/off project)
        /// </summary>
        public UserStatus CurrentStatus
        {
            get { return this.currentStatus; }
            // The private setter goes through SetProperty, so assigning CurrentStatus raises a
            // change notification.
            private set
            {
                SetProperty<UserStatus>(ref this.currentStatus, value, "CurrentStatus");
            }
        }

        /// <summary>
        /// Rebuilds the list from the cache when it is missing or empty, or when the cache's
        /// subproject sync time differs from the one recorded at the last build. Otherwise it
        /// returns the same instance.
        /// </summary>
        public ObservableCollection<SubProject> SubProjects
        {
            get
            {
                if ((subProjects == null) || (subProjects.Count == 0) || syncTimeSubProjects != (DateTime)cache.SyncTimeSubProject)
                {
                    subProjects = new ObservableCollection<SubProject>(cache.SubProjects);
                    syncTimeSubProjects = (DateTime)cache.SyncTimeSubProject;
                }

                return subProjects;
            }
        }

        public ObservableCollection<INamed> Statuses
        {
            get { return this.statuses; }
            private set { }
        }

        /// <summary>
        /// Resets subsId to -1 and then runs Reset, which also subscribes to the broker again.
        /// </summary>
        public override void Clear()
        {
            subsId = -1;
            Reset();
        }

        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }
    }
}
