/*
 * Saves the work-hour or absence registration being edited. On success it remembers the item's
 * choices as defaults, reloads the hours, builds follow-up navigation options and resets the form.
 * SaveWorkhourItemAsync runs its guards in a fixed order: an external signature notice, rule
 * validation against the item's day and the days on each side of it taken from weeks, and a
 * machine-hours prompt. Each early return carries a status code that the caller reads to decide
 * whether to call again with a skip flag. GetRelatedCustomerCompanyItemsAsync loads the
 * registrations named in a push notification, newest first.
 */
using Plugin.Connectivity;
using MidaTo.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{ 
    /* WORK HOURS */

    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// The two flags let a caller repeat the save after the user confirms a 300 or 428 prompt.
        /// Loading is set to false before each return in this method.
        /// </summary>
        public async Task<WorkhourItemSaveResult> SaveWorkhourItemAsync(bool skipSignature = false, bool skipHoursCheck = false)
        {
            Loading = true;

            WorkhourItemSaveResult result = new WorkhourItemSaveResult();

            // validationResult starts as null and is filled in by Validate through its ref
            // parameter. The Valid check reads it afterwards.
            ValidationResult validationResult = null;
            Day prev = null; 
            Day next = null;
            Day current = null;

            // Editing a saved item that an external approver has attested returns 300 so the
            // caller can warn that the signature will be removed; calling again with skipSignature
            // set goes past this check. Loading is cleared on this early return.
            if (currentItem.Id > 0 && currentItem.IsAttestedByExternalApprover && !skipSignature && !currentItem.IsExternalSignatureStaying())
            {
                result.StatusCode = HttpStatusCode.MultipleChoices;
                result.Title = StringService.AlertInformation;
                result.Message = StringService.ExternalSignatureRemovalNoticeOnChange;
                Loading = false;
                return result;
            }

            // These are the days next to the item's date, passed to validation. For example, an
            // item dated the 10th looks up the 9th and the 11th.
            DateTime prevDate = currentItem.Date.AddDays(-1);
            DateTime nextDate = currentItem.Date.AddDays(1);

            // The early exit is checked only at the start of each week, so the week holding the
            // last match is still scanned in full. Any date not found in the loaded weeks leaves
            // its Day null, and prev and next are passed on as they are.
            for (int i = 0; i < weeks.Count; i++)
            {
                if (current != null && prev != null && next != null)
                    break;

                for (int j = 0; j < weeks[i].Count; j++)
                {
                    Day d = weeks[i][j] as Day;

                    if (currentItem.Date.Equals(d.Date))
                    {
                        current = d;
                    }
                    if (prevDate.Equals(d.Date))
                    {
                        prev = d;
                    }
                    if (nextDate.Equals(d.Date))
                    {
                        next = d;
                    }
                }
            }

            // When the item's date is not in the loaded weeks, an empty Day is passed instead, so
            // Validate always receives a non-null current.
            if (current == null)
                current = new Day();

            // currentItem and current are also passed by ref, so Validate may replace them. The
            // code below works on whatever currentItem holds after this call.
            RegistrationRules.Instance.Validate(ref validationResult, ref currentItem, ref current, prev, next);

            // A failed rule returns 406 and puts the rule's code in result.Id. The failure branch
            // at the end of the method compares that code against Error29.
            if (!validationResult.Valid)
            {
                result.Title = StringService.Error;
                result.Error = validationResult.Error;
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Id = validationResult.Code;
                Loading = false;
                return result;
            }

            // A 428 return here is a prompt, not a failure: the caller may retry with
            // skipHoursCheck set to save anyway. Loading is cleared on this path, as on the
            // validation failure.
            if ((currentItem?.Id > 0 && currentItem.RegType == HoursRegistrationType.Hours) && !skipHoursCheck)
            {
                // The prompt needs three things: the backup had hours, the item has machine hours,
                // and some entry in MachinesBackup has a DrivingTime equal to the backup's
                // TimeTotal.
                if (backup?.TotalHoursWithBreak > 0 && 
                    currentItem.MachinesTotalHours != TimeSpan.Zero &&
                    currentItem.MachinesBackup.Any(m => m.DrivingTime == backup.TimeTotal))
                {
                    result.Title = StringService.AlertInformation;
                    result.StatusCode = (HttpStatusCode)428;
                    result.Message = StringService.ChangeMachineHours;
                    Loading = false;
                    return result;
                }
            }

            // Only absences marked as a series use the series save. Hours and single absences use
            // the normal save. The returned result replaces the local one, including its status
            // code.
            result = currentItem.RegType == HoursRegistrationType.Absence && currentItem.IsSeries
                ? await dManager.SaveAbsenceSeriesAsync(currentItem)
                : await dManager.SaveWorkhourItemAsync(currentItem);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // cachedDate keeps the saved date for hours and for single absences. It is later
                // given to CreateWorkoutItemAsync. A series clears it.
                if (currentItem.RegType == HoursRegistrationType.Hours || (currentItem.RegType == HoursRegistrationType.Absence && !currentItem.IsSeries))
                    cachedDate = currentItem.Date;
                else
                    cachedDate = null;

                Settings.Instance.RestoreLastWorkhourComment = currentItem.IsRestoreComment;

                ClearTemporaryItems();
                currentSubprojects.Clear();
                currentAreas.Clear();
                collectionContext = CollectionContext.None;

                // Remembered defaults are written only when the user is not impersonated.
                if (!Settings.Instance.IsImpersonated)
                {
                    int id;

                    id = 0;
                    id = currentItem.Project == null ? 0 : currentItem.Project.Id;

                    // The project id is stored only when it is above zero. An absence goes to the
                    // absence slot only when AnAbsenceProject is set; otherwise it writes
                    // LastProjectId like hours do.
                    if (id > 0)
                    {
                        if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                            Settings.Instance.LastAbsenceProjectId = id;
                        else
                            Settings.Instance.LastProjectId = id;
                    }

                    // Unlike the project, the subproject and area ids are written even when they
                    // are 0, so an item without them clears the earlier default.
                    id = currentItem.SubProject == null ? 0 : currentItem.SubProject.Id;

                    if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                        Settings.Instance.LastAbsenceSubProjectId = id;
                    else
                        Settings.Instance.LastSubProjectId = id;

                    id = currentItem.Area == null ? 0 : currentItem.Area.Id;

                    if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                        Settings.Instance.LastAbsenceAreaId = id;
                    else
                        Settings.Instance.LastAreaId = id;

                    id = currentItem.Department == null ? 0 : currentItem.Department.Id;

                    if (id > 0)
                        Settings.Instance.LastDepartmentId = id;

                    // The work description category, description, element and comment are
                    // remembered only for Hours items.
                    if (currentItem.RegType == HoursRegistrationType.Hours)
                    {
                        id = currentItem.WorkDescriptionCategory == null ? 0 : currentItem.WorkDescriptionCategory.Id;
                        if (id > 0)
                            Settings.Instance.LastWorkDescriptionCategoryId = id;

                        id = currentItem.WorkDescription == null ? 0 : currentItem.WorkDescription.Id;
                        if (id > 0)
                            Settings.Instance.LastWorkDescriptionId = id;

                        id = currentItem.Element == null ? 0 : currentItem.Element.Id;
                        if (id > 0)
                            Settings.Instance.LastWorkDescriptionCategoryElementId = id;

                        Settings.Instance.RestoreLastWorkhourComment = currentItem.IsRestoreComment;
                        if (currentItem.ShowComment)
                        {
                            Settings.Instance.LastWorkhourComment = currentItem.Comment;
                        }
                    }

                    // Only the first machine's id is remembered.
                    if (currentItem.Machines.Count > 0)
                    {
                        id = currentItem.Machines[0].Id;
                        Settings.Instance.LastUsedMachineId = id;
                    }

                    // The wage id goes to the hours slot or the absence slot by RegType. Other
                    // types store no wage.
                    id = currentItem.Wage == null ? 0 : currentItem.Wage.Id;
                    if (id > 0 && currentItem.RegType == HoursRegistrationType.Hours)
                    {
                        Settings.Instance.LastWorkhourWageId = id;
                    }

                    if (id > 0 && currentItem.RegType == HoursRegistrationType.Absence)
                    {
                        Settings.Instance.LastAbsenceWageId = id;
                    }

                    // Called once, after all the Last... values above have been assigned.
                    Settings.Instance.FlushIndices();
                }

                // The hours are reloaded with true before the follow-up options are built and
                // before the form is reset.
                await GetWorkHoursAsync(true);

                subsequentOptions.Clear();
                if (RegistrationRules.Instance.MassTransport)
                {
                    subsequentOptions.Add(SubsequentNavigationOption.RegisterTransportation);
                }
                if (RegistrationRules.Instance.ConsumptionOfGoods)
                {
                    subsequentOptions.Add(SubsequentNavigationOption.RegisterConsumption);
                }
                if (RegistrationRules.Instance.ProductionOfGoods)
                {
                    subsequentOptions.Add(SubsequentNavigationOption.RegisterProduction);
                }

                // Close is added only when at least one register option exists, so the count is 0,
                // 2, 3 or 4. For example, MassTransport alone gives [RegisterTransportation,
                // Close], a count of 2.
                if (subsequentOptions.Count > 0)
                    subsequentOptions.Add(SubsequentNavigationOption.Close);

                OnPropertyChanged("SubsequentOptions");

                result.SubsequentOptionsCount = subsequentOptions.Count;

                // A count above 1 means at least one register option is on. Missing project or
                // subproject ids are sent as -1.
                if (subsequentOptions.Count > 1 && currentItem.RegType == HoursRegistrationType.Hours)
                {
                    result.ProjectParam = new ProjectParam
                    {
                        ProjectId = currentItem.Project == null ? -1 : currentItem.Project.Id,
                        SubProjectId = currentItem.SubProject == null ? -1 : currentItem.SubProject.Id,
                        Date = currentItem.Date,
                        Type = currentItem.Type,
                        DccNumber = currentItem.DccNumber
                    };
                }

                // An edited item is cancelled out of the form. A new item is replaced by a fresh
                // one of the same type on cachedDate.
                if (currentItem.Id > 0)
                {
                    await CancelCurrentItemAsync(true, true);
                }
                else
                {
                    await CreateWorkoutItemAsync(currentItem.RegType, cachedDate);
                }

                // Raised with a null sender and null args, after the form has already been reset.
                ItemSaved?.Invoke(null, null);
            }
            else
            {
                // When the failure carries Error29's code, the allowance and its comment are
                // cleared from the item, and OnCurrentUpdated reports the change.
                if (result.Id == ValidationError.Error29.Code)
                {
                    currentItem.Allowance = null;
                    currentItem.ShowAllowanceComment = false;
                    currentItem.AllowanceComment = null;
                    OnCurrentUpdated();
                }
            }

            Loading = false;

            return result;
        }

        /// <summary>
        /// Only Created or Updated notifications are handled. When Ids is null, the loop condition
        /// compares against null and is false, so nothing is fetched. The items are requested one
        /// at a time, in Ids order.
        /// </summary>
        public async Task<List<WorkhourItem>> GetRelatedCustomerCompanyItemsAsync(PushNotification notification)
        {
            var result = new List<WorkhourItem>();

            if (notification?.Action == PushNotificationAction.Created || notification?.Action == PushNotificationAction.Updated)
            {
                for (int i = 0; i < notification.Ids?.Count; i++)
                {
                    WorkhourItem item = await dManager.GetSingleWorkhourRegistrationAsync(notification.Ids[i]);

                    // Ids that return no registration are skipped, so the list can be shorter than
                    // Ids.
                    if (item != null)
                        result.Add(item);
                }
            }

            // y is compared to x, so the sort is by date, newest first.
            if (result.Count > 1)
                result.Sort((x, y) => y.Date.CompareTo(x.Date));

            return result;
        }
    }
}
