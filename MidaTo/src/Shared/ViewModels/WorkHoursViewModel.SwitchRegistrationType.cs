/*
 * Manages the work-hour item being edited: switching it between hours and absence registration,
 * default breaks, cancelling, deleting, and the wage and unit addition lists.
 * SwitchRegistrationType rebuilds the item's wage, project, sub-project, area, work description,
 * break and visibility flags from stored settings and registration rules, then snapshots a clone
 * into the shared backup field. CancelCurrentItemAsync compares currentItem with that backup to
 * detect unsaved changes, and ApplyHoursToMachines and UpdateComment also read it.
 * PrepareAdditions copies the item's additions into the selectable lists and gives each entry its
 * own backup, which SetSelected and ResetAdditions compare against. Calls that need confirmation
 * return MultipleChoices so the caller can ask the user and retry with force set.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Results.WorkHours;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Proposes a default break only for an unsaved item, and only when no other item on the
        /// same day already has a break. The day is the item's parent, or else it is found by
        /// searching the loaded weeks by week number and date. When the day already has a break,
        /// the item's BreakLength is left untouched. Otherwise the suggestion cache supplies a
        /// break for the weekday, and it is applied only if the UseBreak rule is on and
        /// IsValidateBreak accepts it for the item's TimeFrom and TimeTo; in every other case the
        /// break is set to zero.
        /// </summary>
        public void SetBreak(ref WorkhourItem wItem)
        {
            // Saved items (positive Id) keep whatever break they already have.
            if (wItem.Id > 0)
            {
                return;
            }

            var date = wItem.Date;

            var day = wItem.Parent as Day;
            bool hasNoBreak = true;
            if (day == null)
            {
                // The search uses the first week whose number matches, then the first day in it
                // whose Date equals the item's date exactly (to the tick).
                int weekNum = DateTimeHelper.GetWeekNumber(date);

                for (int wc = 0; wc < weeks.Count; wc++)
                {
                    if (weeks[wc].WeekNumber == weekNum)
                    {
                        for (int dc = 0; dc < weeks[wc].Count; dc++)
                        {
                            if (weeks[wc][dc].Date == date)
                            {
                                day = weeks[wc][dc] as Day;
                                break;
                            }
                        }
                        // This stops after the matching week even if none of its days matched, so
                        // day stays null and the item is treated as the day's first break.
                        break;
                    }
                }
            }

            if (day != null)
            {
                // Example: the day already has one item with a 30-minute break, so hasNoBreak
                // becomes false and no suggestion is made for the new item.
                if (day.Count > 0)
                {
                    for (int i = 0; i < day.Count; i++)
                    {
                        if ((day[i] as WorkhourItem).BreakLength > TimeSpan.Zero)
                        {
                            hasNoBreak = false;
                            break;
                        }
                    }
                }
            }

            if (hasNoBreak)
            {
                var dow = wItem.Date.DayOfWeek;
                // The -1 second sentinels make the positive check below fail if the cache does not
                // fill in a break for this weekday, so the break ends up zero.
                var breakStart = TimeSpan.FromSeconds(-1);
                var breakLength = TimeSpan.FromSeconds(-1);
                SuggestionCache.Instance.GetTimeSpanForBreak(ref dow, ref breakStart, ref breakLength);
                bool switchBreakOn = false;

                // Both values must be strictly positive, so a suggested break starting exactly at
                // midnight is rejected as well.
                if (RegistrationRules.Instance.UseBreak && breakLength > TimeSpan.Zero && breakStart > TimeSpan.Zero)
                {
                    switchBreakOn = IsValidateBreak(wItem.TimeFrom, wItem.TimeTo, breakStart, breakLength);
                }

                if (switchBreakOn)
                {
                    wItem.BreakLength = breakLength;
                }
                else
                {
                    wItem.BreakLength = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Returns true only when the type actually changed; if the item already has the target
        /// type, nothing is touched and false is returned. It throws when no current item is set.
        /// The steps run in a fixed order: wage filter and wage, department and comment, project,
        /// sub-project and area, work description, registration rules, break, visibility flags, and
        /// finally the backup snapshot. Because the backup is taken after all defaults are applied,
        /// a freshly switched new item compares equal to its backup.
        /// </summary>
        public bool SwitchRegistrationType(HoursRegistrationType targeType)
        {
            if (currentItem == null)
            {
                throw new InvalidOperationException("CurrentItem has not been set");
            }

            var unchanged = currentItem.RegType == targeType;

            if (!unchanged)
            {
                // A copy of the wage fields is taken before the type changes; for saved items it
                // is put back as the wage further down.
                Output wageBackup = null;
                if (currentItem.Wage != null)
                {
                    wageBackup = new Output()
                    {
                        Id = currentItem.Wage.Id,
                        Name = currentItem.Wage.Name,
                        Comment = currentItem.Wage.Comment,
                        IsCommentRequired = currentItem.Wage.IsCommentRequired,
                        IsAbsence = currentItem.Wage.IsAbsence,
                        IsTemporary = currentItem.Wage.IsTemporary,
                        IsDaytime = currentItem.Wage.IsDaytime
                    };
                }

                // Change type
                currentItem.RegType = targeType;

                // Set the wage filter according to the registration type
                WageFilter filterValue = (currentItem.RegType == HoursRegistrationType.Absence) ? WageFilter.Absence : WageFilter.Hours;
                // Saved items search all wages, while new items are limited to the filter matching
                // the new type. Example: switching a new item to Absence gives WageFilter.Absence,
                // but a saved item gets WageFilter.All.
                var wageSearch = currentItem.Id > 0 ? WageFilter.All : filterValue;

                // Assigned through the property before Wages is read below.
                WageFilter = wageSearch;

                localProjects.Clear();

                // lastId is reused as a scratch value for several restore calls and is reset
                // before each one.
                int lastId = -1;

                // Reset related collections of items
                if (currentItem.Id == 0)
                {                    
                    // For new items the wage is cleared and chosen again: Hours uses the last
                    // workhour wage (only when the wage is shown to the user), Absence uses the
                    // last absence wage, and the first wage is used when no id is stored.
                    if (currentItem.Wage != null)
                    {
                        currentItem.Wage = null;
                    }

                    if (Wages.Count > 0)
                    {
                        if (currentItem.RegType == HoursRegistrationType.Hours)
                        {
                            currentItem.ShowWorkDescriptionCategory = RegistrationRules.Instance.WorkDescriptionCategory;

                            if (currentItem.ShowWageToUser)
                            {
                                // A stored id of zero means none was saved. A non-zero id that is
                                // not in Wages leaves the wage null instead of falling back to the
                                // first wage.
                                if (Settings.Instance.LastWorkhourWageId != 0)
                                {
                                    var w = Wages.FirstOrDefault(x => x.Id == Settings.Instance.LastWorkhourWageId);

                                    if (w != null)
                                    {
                                        currentItem.Wage = w as Output;
                                        currentItem.ShowWageComment = (w as Output).IsCommentRequired;
                                        currentItem.ShowDayTime = (w as Output).IsDaytime;
                                    }
                                }
                                else
                                {
                                    if (currentItem.Wage == null)
                                    {
                                        currentItem.Wage = Wages[0] as Output;
                                        currentItem.ShowWageComment = (Wages[0] as Output).IsCommentRequired;
                                        currentItem.ShowDayTime = (Wages[0] as Output).IsDaytime;
                                    }
                                }
                            }
                        }
                        else
                        {
                            currentItem.ShowWorkDescriptionCategory = false;

                            if (Settings.Instance.LastAbsenceWageId != 0)
                            {
                                var w = Wages.FirstOrDefault(x => x.Id == Settings.Instance.LastAbsenceWageId);

                                if (w != null)
                                {
                                    currentItem.Wage = w as Output;
                                }
                            }
                            else
                            {
                                if (currentItem.Wage == null)
                                {
                                    currentItem.Wage = Wages[0] as Output;
                                }
                            }
                        }

                        // The comment and daytime flags follow whichever wage was picked.
                        if (currentItem.Wage != null)
                        {
                            currentItem.ShowWageComment = currentItem.Wage.IsCommentRequired;
                            currentItem.ShowDayTime = currentItem.Wage.IsDaytime;
                        }
                    }
                    else
                    {
                        // With no wages available the wage comment is hidden; ShowDayTime keeps
                        // its previous value.
                        currentItem.ShowWageComment = false;
                    }
                }
                else
                {
                    // Saved items get back the wage values copied before the switch.
                    if (wageBackup != null)
                    {
                        currentItem.Wage = wageBackup;
                    }
                }

                // This repeats the flag update for saved items as well as new ones.
                if (currentItem.Wage != null)
                {
                    currentItem.ShowWageComment = currentItem.Wage.IsCommentRequired;
                    currentItem.ShowDayTime = currentItem.Wage.IsDaytime;
                }

                // Only hours registrations restore the department and, when the comment is shown
                // and restoring is enabled, the last workhour comment.
                if (currentItem.RegType == HoursRegistrationType.Hours)
                {
                    lastId = -1;
                    RestoreDepNew(ref lastId);
                    currentItem.IsRestoreComment = Settings.Instance.RestoreLastWorkhourComment;

                    if (currentItem.ShowComment && currentItem.IsRestoreComment)
                    {
                        currentItem.Comment = Settings.Instance.LastWorkhourComment;
                    }
                }

                // Stays -1 unless the chosen project is an order; it is passed on to the
                // sub-project restore.
                int lastProjectId = -1;

                if (currentItem.Id == 0)
                {
                    #region Set Project/Order

                    // In an impersonated session no stored ids are read, so the lookup searches
                    // for Id 0 and normally falls back to the first project.
                    lastId = 0; // used for project, sets itself afterwards

                    if (!Settings.Instance.IsImpersonated)
                    {
                        // Absence uses its own remembered project only when the AnAbsenceProject
                        // rule is on; otherwise the last general project is used.
                        if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                        {
                            lastId = Settings.Instance.LastAbsenceProjectId;
                        }
                        else
                        {
                            lastId = Settings.Instance.LastProjectId;
                        }
                    }

                    var cp = Projects.FirstOrDefault(x => x.Id == lastId);

                    // Example: LastProjectId is 42 but no project has that id, so
                    // CurrentProjectIndex becomes 0. If it is found, its position in Projects is
                    // used.
                    if (Projects.Count > 0)
                    {
                        if (cp == null)
                        {
                            CurrentProjectIndex = 0;
                        }
                        else
                        {
                            CurrentProjectIndex = Projects.IndexOf(cp);
                            if (cp.ProjectType == ProjectBaseType.Order)
                            {
                                // Only an order passes its id on to RestoreSubProjeNew.
                                lastProjectId = cp.Id;
                            }
                        }
                    }
                    else
                    {
                        // With no projects at all, every project-related field is cleared and
                        // hidden.
                        currentItem.Project = null;
                        currentItem.SubProject = null;
                        currentItem.Area = null;
                        currentItem.ShowSubProject = false;
                        currentItem.ShowArea = false;
                    }
                    #endregion
                }

                #region Set SubProject && Area
                // Sub-project and area are restored for new and saved items alike, each starting
                // from lastId -1.
                lastId = -1;

                RestoreSubProjeNew(ref currentItem, ref lastProjectId, ref lastId);

                lastId = -1;
                RestoreAreaNew(ref lastId);
                #endregion

                #region Set work description
                INamed descItem = null;

                // Impersonated sessions skip the stored description and fall back to the first one
                // below.
                if (!Settings.Instance.IsImpersonated)
                {
                    lastId = Settings.Instance.LastWorkDescriptionId;
                    descItem = WorkDescriptions.FirstOrDefault(x => x.Id == lastId);
                }

                // -1 marks an empty description list, which leaves descItem null.
                var defaultWorkDescriptionIndex = WorkDescriptions.Count > 0 ? 0 : -1;

                bool showWorkDescriptions = false;

                // Whether descriptions are shown depends on the type together with the
                // WorkDescription or AbsenceWithWorkDescription rule.
                if (currentItem.RegType == HoursRegistrationType.Hours && RegistrationRules.Instance.WorkDescription)
                {
                    showWorkDescriptions = true;
                }
                else if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AbsenceWithWorkDescription)
                {
                    showWorkDescriptions = true;
                }

                // Falls back to the first description when the stored id was not found or was not
                // read.
                if (descItem == null)
                {
                    descItem = (defaultWorkDescriptionIndex >= 0) ? WorkDescriptions[defaultWorkDescriptionIndex] as WorkDescription : null;
                }

                if (showWorkDescriptions && descItem != null)
                {
                    var descrItem = descItem as WorkDescription;
                    // The category is the first one that contains a description with the same Id,
                    // or null if none does.
                    var descrCategory =
                        WorkDescriptionCategories.FirstOrDefault(
                            x => x.WorkDescriptions.FirstOrDefault(y => y.Id == descrItem.Id) != null);

                    currentItem.WorkDescription = descrItem;
                    currentItem.WorkDescriptionCategory = descrCategory;
                }

                // A hidden description is cleared. When descriptions are shown but none could be
                // chosen, the item's existing description is kept.
                currentItem.ShowWorkDescription = showWorkDescriptions;
                if (!showWorkDescriptions)
                {
                    currentItem.WorkDescription = null;
                }
                #endregion

                // Apply the registration rules to the current item
                RegistrationRules.Instance.ObeyToRules(ref currentItem);

                // Set specified default break
                if (currentItem.UseBreak)
                {
                    // The default break is recomputed only for new items, after the rules have
                    // run, and the return value of SetTime decides whether its length is used.
                    // Saved items keep their break, and items with UseBreak off always get zero.
                    if (currentItem.Id == 0)
                    {
                        var date = currentItem.Date;
                        var breakDow = currentItem.Date.DayOfWeek;
                        TimeSpan from = TimeSpan.Zero;
                        TimeSpan to = TimeSpan.Zero;

                        TimeSpan start = TimeSpan.Zero;
                        TimeSpan length = TimeSpan.Zero;
                        // Passed by reference into SetTime as the starting value of 8 work hours.
                        double workHours = 8;
                        bool switchBreakOn = SetTime(date, ref from, ref to, ref start, ref length, ref workHours, ref breakDow);

                        currentItem.BreakLength = switchBreakOn ? length : TimeSpan.Zero;
                    }
                }
                else
                {
                    currentItem.BreakLength = TimeSpan.Zero;
                }

                // Series mode is cleared for both types; hours registrations also drop the series
                // end date.
                currentItem.IsSeries = false;

                if (currentItem.RegType == HoursRegistrationType.Hours)
                {
                    currentItem.IsSeries = false;
                    currentItem.SeriesEndDate = null;

                    #region Set visibility flags
                    // Addition and department controls appear only when their rule is on and there
                    // is something to choose from.
                    currentItem.ShowWageAddition = (RegistrationRules.Instance.Addition && WageAdditions.Count > 0);
                    currentItem.ShowUnitAddition = (RegistrationRules.Instance.Addition && UnitAdditions.Count > 0);
                    currentItem.ShowDepartment = (RegistrationRules.Instance.WorkhourRegistrationDepartment && Departments.Count > 0);
                    #endregion

                    // Set department equal to last used if description is selected
                    // and department flag shows department control down below
                    if (currentItem != null && currentItem.WorkDescription != null && currentItem.ShowDepartment)
                    {
                        // A department is only filled in when none is set: the last used one if it
                        // still exists, otherwise the first department.
                        if (currentItem.Department == null && Departments != null && Departments.Count > 0)
                        {
                            var cachedDepartment = Departments.FirstOrDefault(d => d.Id == Settings.Instance.LastDepartmentId);

                            if (cachedDepartment == null)
                            {
                                cachedDepartment = Departments.ElementAt(0);
                            }

                            currentItem.Department = cachedDepartment as Department;
                            // Raised on the view model so bindings to Department refresh.
                            OnPropertyChanged("Department");
                        }
                    }

                    // The DCC number is shown only when the item has a type with a positive Id.
                    var wItemcType = currentItem.Type;
                    if (wItemcType == null)
                    {
                        currentItem.ShowDccNumber = false;
                    }
                    else
                    {
                        currentItem.ShowDccNumber = wItemcType.Id > 0;
                    }

                    // Show the toggle control only if this one's enabled and allowance
                    // exist to choose from
                    currentItem.ShowAllowance = currentItem.ShowAllowance && cache.Allowances != null && cache.Allowances.Count > 0;

                    // Show allowance comment control if the allowance requires a comment
                    if (currentItem.Allowance != null &&
                        currentItem.Allowance.IsCommentRequired && 
                        currentItem.ShowAllowance)
                    {
                        // The allowance comment is needed only for a visible allowance that
                        // requires one.
                        currentItem.ShowAllowanceComment = true;
                    }
                    else
                    {
                        currentItem.ShowAllowanceComment = false;
                    }

                    // If there are more than 1 type, show the chooser control 
                    // to allow user to switch
                    currentItem.ShowWorkhourType = WorkHourTypes.Count > 1;
                } else
                {
                    // Absence registrations hide every hours-only control.
                    currentItem.ShowDccNumber = false;

                    currentItem.ShowWageAddition = false;
                    currentItem.ShowUnitAddition = false;

                    currentItem.ShowDepartment = false;
                }

                SetNullToUnCheckedValues();

                // A new item gets a fresh backup clone after all defaults are set, so cancelling
                // without further edits does not report unsaved changes. Saved items keep their
                // earlier backup.
                if (currentItem.Id == 0)
                {
                    backup = (WorkhourItem)currentItem.Clone();
                    currentItem.SetBackup(ref backup);
                }

                // Sub-project and area lists are rebuilt only for a non-order project; with no
                // project or an order, they are cleared and hidden.
                if (currentItem.Project != null && !currentItem.Project.IsOrder)
                {
                    // Reset subproject
                    SetCurrentSubProjects(false);

                    // Reset areas
                    SetCurrentAreas(false);
                }
                else
                {
                    currentAreas.Clear();
                    currentItem.SubProject = null;
                    currentItem.Area = null;
                    currentItem.ShowSubProject = false;
                    currentItem.ShowArea = false;
                }

                // Refreshes the detail page header binding.
                OnPropertyChanged("DetailPageHeader");
            }

            return !unchanged;
        }

        /// <summary>
        /// Machines whose driving time still equals the backup's total time follow the item's new
        /// total; machines edited to a different value keep it. Example: the backup total is 7.5,
        /// one machine has 7.5 and another 3, and the new total is 8, so the first becomes 8 and
        /// the second stays 3.
        /// </summary>
        public void ApplyHoursToMachines()
        {
            foreach(var m in currentItem?.Machines)
                if (m.DrivingTime == backup?.TimeTotal)
                    m.DrivingTime = currentItem.TimeTotal;
        }

        /// <summary>
        /// Returns OK at once when there is no current item. With unsaved changes and no force, it
        /// returns MultipleChoices with a warning and changes nothing. Otherwise it clears the
        /// search term, temporary items, sub-project and area lists and the collection context,
        /// then either reloads the registration or clears CurrentItem. cancellingCurrentItem stays
        /// set while this runs and is cleared on every return path after it was set.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
        {
            BaseResult result = new BaseResult { StatusCode = HttpStatusCode.OK };

            if (currentItem == null)
            {
                return result;
            }

            cancellingCurrentItem = true;

            // The item is compared with the backup taken when editing started; the caller is
            // expected to confirm and call again with force.
            if (!force && !currentItem.Equals(backup))
            {
                currentItem.RaisePropertyChanged("RegType");
                result.StatusCode = HttpStatusCode.MultipleChoices;
                result.Title = StringService.Warning;
                result.Error = StringService.RegisterNotSaved;

                // Cleared here as well, because this return skips the reset at the end.
                cancellingCurrentItem = false;

                return result;
            }

            contextAwareSearchTerm = string.Empty;

            ClearTemporaryItems();
            currentSubprojects.Clear();
            currentAreas.Clear();

            collectionContext = CollectionContext.None;

            if (preserveRegistration)
            {
                // A saved item is reloaded from its backup, which throws away the edits.
                if (currentItem.Id > 0)
                {
                    await SetCurrentItemAsync(backup);
                }
                else
                {
                    // A new item is recreated with the same type on the cached date, else the
                    // backup's date, else no date.
                    DateTime? date = null;

                    if (cachedDate != null)
                    {
                        date = cachedDate.Value;
                    } else if (backup != null) {
                        date = backup.Date;
                    }

                    await CreateWorkoutItemAsync(currentItem.RegType, date);
                }
            }
            else
            {
                CurrentItem = null;
                ClearTemporaryItems();
            }

            cancellingCurrentItem = false;
            return result;
        }

        /// <summary>
        /// Rejects a null item, a locked item or one that was never saved with NotAcceptable.
        /// Without force, an item attested by an external approver needs IsExternalSignatureStaying
        /// to return true, or a notice comes back as MultipleChoices so the caller can confirm and
        /// retry with force. After a successful delete in the data manager, the item is removed
        /// from its parent day and the day and week are processed again.
        /// </summary>
        public async Task<WorkhourItemSaveResult> DeleteItemAsync(WorkhourItem item, bool force = false)
        {
            Loading = true;

            WorkhourItemSaveResult result = new WorkhourItemSaveResult();

            // The null check comes first, so Id is read only for a non-null item.
            if (item == null || (item != null && item.IsLocked) || item.Id <= 0)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.DoesNotSeemToBeValid;
            }
            else
            {
                bool performAction = true;
                if (force == false)
                {
                    if (item.IsAttestedByExternalApprover)
                    {
                        performAction = item.IsExternalSignatureStaying();

                        if (performAction == false)
                        {
                            result.StatusCode = HttpStatusCode.MultipleChoices;
                            result.Title = StringService.AlertInformation;
                            result.Message = StringService.ExternalSignatureRemovalNoticeOnChange;

                            // Loading is cleared before this early return.
                            Loading = false;
                            return result;
                        }
                    }
                }
                // From here on the result is whatever the data manager returns, including any
                // failure status.
                result = await dManager.DeleteWorkhourItemAsync(item);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    var day = item.Parent as Day;

                    if (day != null)
                    {
                        // Only the first item in the day with the same Id is removed, after the
                        // day has been soft-reset.
                        day.SoftReset();

                        // Remove the deleted item from its day
                        for (int i = 0; i < day.Count; i++)
                        {
                            if ((day[i] as WorkhourItem).Id.Equals(item.Id))
                            {
                                day.RemoveAt(i);
                                break;
                            }
                        }

                        // This static flag is set before processing and is not reset here.
                        Day.AllowStandaloneProcess = true;

                        // Process the day and its week again so the summations are correct
                        day.Process();

                        (day.Parent as Week).Process();
                    }

                    // Raised after every successful delete, even when the item had no parent day.
                    OnPropertyChanged("Weeks");
                }
            }

            // Loading is cleared on every path except the early return above, which clears it
            // itself.
            Loading = false;
            return result;
        }

        /// <summary>
        /// The unit flag selects which list is used, unit additions or wage additions. Additions on
        /// the current item that Contains does not find in the selectable list are appended as
        /// temporary entries. Every entry in the list is then synced with the item by Id: a match
        /// becomes selected and saved, taking the item's comment (and amount for units), and
        /// anything else is Reset. Each entry then gets a fresh backup clone, so SetSelected and
        /// ResetAdditions compare against this synced state.
        /// </summary>
        private void PrepareAdditions(bool unit = false)
        {
            var additions = unit ? UnitAdditions : WageAdditions;

            Addition item = null;
            int count = unit ? currentItem.UnitAdditions.Count : currentItem.WageAdditions.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    item = unit ? currentItem.UnitAdditions[i] : currentItem.WageAdditions[i];

                    if (!additions.Contains(item))
                    {
                        item.IsTemporary = true;
                        // The OR keeps an existing comment requirement and adds one whenever the
                        // addition already carries a comment.
                        item.IsCommentRequired |= !string.IsNullOrEmpty(item.Comment);

                        additions.Add(item);
                    }
                }
            }

            Addition additionBackup = null;

            for (int i = 0; i < additions.Count; i++)
            {
                if (unit)
                {
                    item = additions[i] as UnitAddition;
                    var uAdded = currentItem.UnitAdditions.FirstOrDefault(x => x.Id == item.Id);

                    if (uAdded != null)
                    {
                        item.Unsaved = false;
                        item.IsSelected = true;
                        item.Comment = uAdded.Comment;
                        (item as UnitAddition).Amount = uAdded.Amount;
                    }
                    else
                    {
                        item.Reset();
                    }

                    // The backup is taken after syncing, so an untouched entry compares equal to
                    // it.
                    additionBackup = (UnitAddition)item.Clone();
                    item.SetBackup(ref additionBackup);
                }
                else
                {
                    item = additions[i] as Addition;
                    var aAdded = currentItem.WageAdditions.FirstOrDefault(x => x.Id == item.Id);

                    if (aAdded != null)
                    {
                        item.Unsaved = false;
                        item.IsSelected = true;
                        item.Comment = aAdded.Comment;
                    }
                    else
                    {
                        item.Reset();
                    }

                    additionBackup = (Addition)item.Clone();
                    item.SetBackup(ref additionBackup);
                }
            }
        }

        public void UpdateComment()
        {
            // With comment restoring on, the last saved workhour comment is used; otherwise the
            // backup's comment, or null when there is no backup.
            currentItem.Comment = (currentItem.IsRestoreComment) ? Settings.Instance.LastWorkhourComment : backup?.Comment;
        }

        /// <summary>
        /// Throws unless additionType is set. The index points into the unit or wage list,
        /// depending on the type. Unsaved becomes true whenever the entry no longer matches the
        /// backup made in PrepareAdditions.
        /// </summary>
        public void SetSelected(int index, bool isSelected)
        {
            if (additionType == AdditionType.None)
            {
                throw new InvalidOperationException("AdditionType has not been set to one of allowed types");
            }

            var additions = additionType == AdditionType.Unit ? UnitAdditions : WageAdditions;
            var item = additionType == AdditionType.Unit ? additions[index] as UnitAddition : additions[index] as Addition;

            item.IsSelected = isSelected;
            item.Unsaved = !item.Equals();
        }

        /// <summary>
        /// Does nothing and returns OK when no addition type is set. With force, the current item's
        /// additions are restored and the list is rebuilt through PrepareAdditions. Without force,
        /// nothing is changed: if any entry differs from its backup, a MultipleChoices warning is
        /// returned so the caller can confirm and call again with force.
        /// </summary>
        public BaseResult ResetAdditions(bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (additionType == AdditionType.None)
            {
                return result;
            }

            var additions = additionType == AdditionType.Unit ? UnitAdditions : WageAdditions;

            if (force)
            {
                bool unitAdditions = false;
                if (additionType == AdditionType.Unit)
                {
                    currentItem.RestoreUnitAddtions();
                    unitAdditions = true;
                }
                else
                {
                    currentItem.RestoreWageAdditions();
                }

                PrepareAdditions(unitAdditions);
            }
            else
            {
                bool showAlert = false;

                for (int i = 0; i < additions.Count; i++)
                {
                    var item = additionType == AdditionType.Unit ? additions[i] as UnitAddition : additions[i] as Addition;

                    if (!item.Equals())
                    {
                        showAlert = true;
                        break;
                    }
                }

                if (showAlert)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;

                    return result;
                }
            }

            return result;
        }
    }
}
