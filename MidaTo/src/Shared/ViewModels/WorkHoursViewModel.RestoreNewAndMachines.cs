/*
 * Fills a new work-hour entry (currentItem) with defaults and rebuilds the subproject and area
 * lists that depend on it. Each restore step looks up a last-used id from Settings, except when
 * Settings.Instance.IsImpersonated is set, and falls back to the first entry of the list it
 * searches. RegistrationRules decides which fields are shown, mandatory or cleared. CreateNew and
 * SetTime build suggested times from SuggestionCache and from entries already in weeks, and
 * IsValidateBreak checks whether a suggested break fits the shift. Several methods switch the
 * shared collectionContext for a moment and then put it back; the machine methods add or remove
 * Machine rows on currentItem and keep their indices and change notifications current.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using Newtonsoft.Json;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        #region Private Methods
        #region Restore new
        /// <summary>
        /// Picks the work description for currentItem. Unless impersonated, it looks up
        /// Settings.Instance.LastWorkDescriptionId in WorkDescriptions; if that finds nothing, it
        /// uses the first entry. The choice is applied only when the rules show the field for this
        /// registration type, and the field is cleared otherwise.
        /// </summary>
        private void RestoreWorkDescrNew(ref int lastUsedId)
        {
            var id = lastUsedId;
            INamed selectedWdInner = null;
            if (!Settings.Instance.IsImpersonated)
            {
                id = Settings.Instance.LastWorkDescriptionId;
                selectedWdInner = WorkDescriptions.FirstOrDefault(x => x.Id == id);
            }

            // The index is 0 when the list has entries and -1 when it is empty, so an empty list
            // gives a null fallback.
            int index = WorkDescriptions.Count > 0 ? 0 : -1;
            var showWorkDescription = false;
            // Hours need the WorkDescription rule and Absence needs AbsenceWithWorkDescription;
            // any other registration type leaves the field hidden.
            if (currentItem.RegType == HoursRegistrationType.Hours && RegistrationRules.Instance.WorkDescription)
            {
                showWorkDescription = true;
            }
            else if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AbsenceWithWorkDescription)
            {
                showWorkDescription = true;
            }


            if (selectedWdInner == null)
            {
                // The "as" cast gives null if the first entry is not a WorkDescription.
                selectedWdInner = index >= 0 ? WorkDescriptions[index] as WorkDescription : null;
            }

            // When the field is shown but nothing was found, any WorkDescription already on
            // currentItem is kept.
            if (showWorkDescription && selectedWdInner != null)
            {
                currentItem.WorkDescription = selectedWdInner as WorkDescription;
            }

            currentItem.ShowWorkDescription = showWorkDescription;
            // A hidden field is cleared so that no description from earlier stays on the item.
            if (!showWorkDescription)
            {
                currentItem.WorkDescription = null;
            }
        }

        /// <summary>
        /// Picks the department the same way: first the saved LastDepartmentId (unless
        /// impersonated), then the first department. Once a department is set, the local project
        /// list is cleared, and a lone project is selected straight away.
        /// </summary>
        private void RestoreDepNew(ref int lastUsedId)
        {
            var id = lastUsedId;
            INamed depInner = null;
            if (!Settings.Instance.IsImpersonated)
            {
                id = Settings.Instance.LastDepartmentId;
                depInner = Departments.FirstOrDefault(x => x.Id == id);
            }

            if (depInner == null)
                depInner = Departments.Count > 0 ? Departments.ElementAt(0) : null;

            if (depInner != null)
            {
                // With a debugger attached, a missing currentItem stops here and the method
                // returns before the department is assigned.
                if (currentItem == null && Debugger.IsAttached)
                {
                    Debugger.Break();
                    return;
                }
                currentItem.Department = depInner as Department;
                var prevContext = collectionContext;
                // The index change must run under the Projects context; the caller's context is
                // put back once the work is done.
                collectionContext = CollectionContext.Projects;
                localProjects.Clear();

                // Exactly one project is selected at once so the user does not have to pick it.
                if (Projects.Count == 1)
                {
                    collectionContext = CollectionContext.Projects;
                    CurrentProjectIndex = 0;
                }
                collectionContext = prevContext;
            }
        }

        /// <summary>
        /// Picks the wage. The saved id comes from LastWorkhourWageId for Hours and from
        /// LastAbsenceWageId otherwise. In order of precedence: the standard wage from
        /// SuggestionCache (Hours without WorkDescriptionCategory), then the saved wage, then the
        /// first wage. Each later step only fills a Wage that is still null.
        /// </summary>
        private void RestoreWageNew(ref WorkhourItem item, ref int lastUsedId)
        {
            var id = lastUsedId;
            var index = Wages.Count > 0 ? 0 : -1;

            INamed savedWagerInner = null;
            if (!Settings.Instance.IsImpersonated)
            {
                if (currentItem.RegType == HoursRegistrationType.Hours)
                {
                    id = Settings.Instance.LastWorkhourWageId;
                }
                else
                {
                    id = Settings.Instance.LastAbsenceWageId;
                }
                savedWagerInner = Wages.FirstOrDefault(x => x.Id == id);
            }

            index = Wages.Count > 0 ? 0 : -1;
            if (currentItem.RegType == HoursRegistrationType.Hours && !RegistrationRules.Instance.WorkDescriptionCategory)
            {
                // ApplyStandardWage gets currentItem by ref and may set Wage first. When it does,
                // the saved wage found above is not used.
                SuggestionCache.Instance.ApplyStandardWage(ref currentItem);
            }

            if (savedWagerInner != null && currentItem.Wage == null)
            {
                currentItem.Wage = savedWagerInner as Models.Wage.Output;
            }

            if (currentItem.Wage == null)
            {
                currentItem.Wage = index >= 0 ? Wages[index] as Models.Wage.Output : null;
            }

            // The comment flag is set on the item passed in, not on currentItem. It is only ever
            // set to true here and never reset.
            if (currentItem.Wage != null && currentItem.Wage.IsCommentRequired)
            {
                item.ShowWageComment = true;
            }
        }

        /// <summary>
        /// Selects the project. A positive orderId is looked up by id whether or not the user is
        /// impersonated. Without an order, a non-impersonated user gets LastAbsenceProjectId
        /// (Absence with AnAbsenceProject) or LastProjectId. An impersonated user without an order
        /// falls back to the first project.
        /// </summary>
        private void RestoreProjNew(ref WorkhourItem item, ref int orderId, ref int lastUsedId)
        {
            var oID = orderId;
            var id = lastUsedId;
            ProjectBase savedProjectInner = null;
            var prevContext = collectionContext;
            collectionContext = CollectionContext.Projects;
            localProjects.Clear();

            if (!Settings.Instance.IsImpersonated)
            {
                if (orderId > 0)
                {
                    savedProjectInner = Projects.FirstOrDefault(x => x.Id == oID);
                }
                else
                {
                    if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                    {
                        id = Settings.Instance.LastAbsenceProjectId;
                    }
                    else
                    {
                        id = Settings.Instance.LastProjectId;
                    }
                    savedProjectInner = Projects.FirstOrDefault(x => x.Id == id);
                }
            }
            else
            {
                if (orderId > 0)
                    savedProjectInner = Projects.FirstOrDefault(x => x.Id == oID);
            }

            var index = Projects.Count > 0 ? 0 : -1;
            // A found project selects its own position, and otherwise the first one is used. For
            // example, with three projects and a saved id matching the second, CurrentProjectIndex
            // becomes 1; with none found, it becomes 0, or -1 on an empty list.
            CurrentProjectIndex = savedProjectInner != null ? Projects.IndexOf(savedProjectInner) : index;

            // When a subproject is mandatory, the context is switched to SubProjects so that a
            // single subproject can be selected by index.
            if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                // Project
                collectionContext = CollectionContext.SubProjects;
                if (currentSubprojects != null && currentSubprojects.Count == 1)
                {
                    // Project second menu
                    CurrentSubProjectIndex = 0;
                }
            }
            collectionContext = prevContext;
        }

        /// <summary>
        /// An id of -1 means the subproject is to be restored; any other id hides both the
        /// subproject and area fields. In restore mode, a single mandatory subproject is assigned
        /// directly. Otherwise lastUsedId is used unless it is negative, in which case
        /// LastSubProjectId is used; Absence with AnAbsenceProject always uses
        /// LastAbsenceSubProjectId.
        /// </summary>
        private void RestoreSubProjeNew(ref WorkhourItem item, ref int id, ref int lastUsedId)
        {
            if (id == -1)
            {
                if (currentSubprojects != null && currentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
                {
                    item.SubProject = currentSubprojects.ElementAt(0);
                    // This writes the backing field rather than the CurrentSubProjectIndex
                    // property; the item's SubProject was already set on the line above.
                    currentSubProjectIndex = 0;
                }
                else
                {
                    // For example, lastUsedId 12 on an Hours entry searches for id 12, while
                    // lastUsedId -1 searches for Settings.Instance.LastSubProjectId.
                    var subProjectId = lastUsedId;
                    SubProject proj = null;
                    if (!Settings.Instance.IsImpersonated)
                    {
                        if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                        {
                            subProjectId = Settings.Instance.LastAbsenceSubProjectId;
                        }
                        else if (subProjectId < 0)
                        {
                            subProjectId = Settings.Instance.LastSubProjectId;
                        }
                        proj = currentSubprojects.FirstOrDefault(x => x.Id == subProjectId);
                    }

                    if (proj != null)
                    {
                        var ind = currentSubprojects.IndexOf(proj);
                        CurrentSubProjectIndex = ind;
                    }
                    else
                    {
                        // When no saved subproject is found, or the user is impersonated, the
                        // backing index is left at -1 (no selection).
                        currentSubProjectIndex = -1;
                    }
                }
            }
            else
            {
                currentItem.ShowSubProject = false;
                currentItem.ShowArea = false;
            }
        }

        /// <summary>
        /// Runs only when the item's subproject has areas and the Area rule is on. Outside
        /// impersonation it selects the saved area (LastAbsenceAreaId for Absence with
        /// AnAbsenceProject, otherwise LastAreaId) if currentAreas contains it.
        /// </summary>
        private void RestoreAreaNew(ref int lastUsedId)
        {
            var id = lastUsedId;
            if (currentItem.SubProject != null && currentItem.SubProject.HasAreas && RegistrationRules.Instance.Area)
            {
                INamed savedAreaInner = null;
                if (!Settings.Instance.IsImpersonated)
                {
                    if (currentItem.RegType == HoursRegistrationType.Absence && RegistrationRules.Instance.AnAbsenceProject)
                    {
                        id = Settings.Instance.LastAbsenceAreaId;
                    }
                    else
                    {
                        id = Settings.Instance.LastAreaId;
                    }
                    savedAreaInner = currentAreas.FirstOrDefault(x => x.Id == id);
                    if (savedAreaInner != null)
                    {
                        var index = currentAreas.IndexOf(savedAreaInner);
                        CurrentAreaIndex = index;
                    }
                }
                // The area field is shown even when no saved area was found or the user is
                // impersonated.
                currentItem.ShowArea = true;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds currentAreas from Areas, keeping only the areas whose SubProjectId matches the
        /// item's subproject. When the Area rule is off, it clears everything and stops. A changed
        /// subproject first drops the selected area and its index.
        /// </summary>
        private void SetCurrentAreas(bool subProjectChanged)
        {
            if (!RegistrationRules.Instance.Area)
            {
                if (currentItem != null)
                {
                    currentItem.Area = null;
                    currentItem.ShowArea = false;
                }
                CurrentAreaIndex = -1;
                currentAreas.Clear();
                return;
            }
            if (subProjectChanged)
            {
                if (currentItem != null)
                {
                    currentItem.Area = null;
                }
                CurrentAreaIndex = -1;
            }

            if (currentItem != null && currentItem.SubProject != null)
            {
                if (currentItem.SubProject.HasAreas)
                {
                    // The matches are copied into the existing currentAreas instance instead of
                    // replacing it.
                    var selectInner = Areas.Where(x => x.SubProjectId == currentItem.SubProject.Id).ToList();
                    var countInner = selectInner.Count;
                    currentAreas.Clear();

                    // CurrentAreas change is raised only when there are matches; a subproject with
                    // HasAreas but no matching areas ends up with an empty list and no
                    // notification.
                    if (countInner > 0)
                    {
                        for (var i = 0; i < countInner; i++)
                        {
                            currentAreas.Add(selectInner[i]);
                        }
                        OnPropertyChanged("CurrentAreas");
                    }
                }
                else
                {
                    CurrentAreaIndex = -1;
                    currentAreas.Clear();
                    OnPropertyChanged("CurrentAreas");
                }
            }
            else
            {
                CurrentAreaIndex = -1;
                currentAreas.Clear();
                if (currentItem != null)
                {
                    currentItem.Area = null;
                }
                OnPropertyChanged("CurrentAreas");
            }
            if (currentItem != null)
            {
                // The area field is shown only when the rule is on and at least one area is
                // listed.
                currentItem.ShowArea = RegistrationRules.Instance.Area && currentAreas.Count > 0;
            }
        }

        /// <summary>
        /// Rebuilds currentSubprojects for the selected project and sets visibility. It clears
        /// everything and returns when the SubProject rule is off. A changed project resets the
        /// subproject, the area and both indices before the list is rebuilt.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (!RegistrationRules.Instance.SubProject)
            {
                if (currentItem != null)
                {
                    currentItem.Area = null;
                    currentItem.ShowArea = false;
                    currentItem.SubProject = null;
                    currentItem.ShowSubProject = false;
                }
                CurrentSubProjectIndex = -1;
                currentSubprojects.Clear();
                return;
            }
            if (projectChanged)
            {
                if (currentItem != null)
                {
                    currentItem.SubProject = null;
                    currentItem.Area = null;
                    currentItem.ShowArea = false;
                }
                CurrentSubProjectIndex = -1;
                CurrentAreaIndex = -1;
            }

            // True for a saved item (Id > 0) whose project is the restored project; such an item
            // takes its subprojects from cache instead of the project's own list.
            var editingExistingItem = currentItem != null && currentItem.Id > 0 && currentItem.Project != null && restoredProject != null && currentItem.Project.Id == restoredProject.Id;
            // A regular project (not an order) with no subprojects, when not editing an existing
            // item, hides both fields and empties both lists.
            if (Projects.Count > 0 && currentProjectIndex > -1 && currentProjectIndex < Projects.Count && !Projects[currentProjectIndex].IsOrder && ((Project)Projects[currentProjectIndex]).Count == 0 && !editingExistingItem)
            {
                CurrentSubProjectIndex = -1;
                currentSubprojects.Clear();
                OnPropertyChanged("CurrentSubprojects");
                currentItem.ShowSubProject = false;
                currentItem.ShowArea = false;
                currentAreas.Clear();
                return;
            }

            if (currentSubprojects == null)
            {
                currentSubprojects = new ObservableCollection<SubProject>();
            }
            else
            {
                currentSubprojects.Clear();
            }

            // For orders nothing is added, so the list stays empty and the subproject field is
            // hidden below.
            if (!currentProject.IsOrder)
            {
                if (editingExistingItem)
                {
                    for (var i = 0; i < cache.SubProjects.Count; i++)
                    {
                        // Gets cache category for project if it exists - 160461
                        if (cache.SubProjects[i].ProjectId == currentItem.Project.Id)
                        {
                            currentSubprojects.Add(cache.SubProjects[i]);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < ((Project)currentProject).Count; i++)
                    {
                        currentSubprojects.Add(((Project)currentProject)[i]);
                    }
                }

                // A saved item whose subproject is no longer listed gets that subproject appended
                // and flagged IsTemporary. The flag is set on the item's own SubProject object,
                // because newCat refers to that same object.
                if (currentItem.Id > 0 && currentItem.SubProject != null && currentItem.SubProject.Id > -1 && currentSubprojects.FirstOrDefault(w => w.Id == currentItem.SubProject.Id) == null)
                {
                    var newCat = currentItem.SubProject;
                    newCat.IsTemporary = true;

                    currentSubprojects.Add(newCat);
                }

                // When a subproject is optional, a "none" entry with Id -1 is placed first unless
                // it is already there. For example, subprojects A and B become None, A, B.
                if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
                {
                    if (currentSubprojects[0].Id != -1)
                    {
                        currentSubprojects.Insert(0, new SubProject { Id = -1, Name = StringService.None });
                    }
                }
            }

            if (currentItem != null)
            {
                currentItem.ShowSubProject = RegistrationRules.Instance.SubProject && currentSubprojects.Count > 0;
            }

            // A new item (Id 0) with exactly one mandatory subproject gets it assigned. Its areas
            // are loaded here by replacing currentAreas with a new collection, unlike
            // SetCurrentAreas, which refills the existing one.
            if (currentItem != null && currentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection && currentItem.Id == 0)
            {
                currentItem.SubProject = CurrentSubprojects[0];
                if (currentItem.SubProject.HasAreas && RegistrationRules.Instance.Area)
                {
                    currentAreas.Clear();
                    currentAreas = new ObservableCollection<INamed>(Areas.Where(x => x.SubProjectId == currentItem.SubProject.Id));
                    OnPropertyChanged("CurrentAreas");
                    currentItem.ShowArea = true;
                }
            }

            OnPropertyChanged("CurrentSubprojects");
        }

        /// <summary>
        /// Builds a new unsaved WorkhourItem for the given date, or today when no date is given. It
        /// starts from 08:00–16:00 with no break and 8 hours, and SetTime adjusts these from
        /// settings and from entries already on that day.
        /// </summary>
        private void CreateNew(out WorkhourItem item, DateTime? date = null, HoursRegistrationType regType = HoursRegistrationType.Hours)
        {
            var dateInner = (date == null) ? DateTime.Today : date.Value;
            var from = new TimeSpan(8, 0, 0);
            var to = new TimeSpan(16, 0, 0);
            var breakStart = new TimeSpan(0);
            var breakLength = new TimeSpan(0);
            var totalForDay = 8d;
            var dayOfWeek = dateInner.DayOfWeek;
            WorkhourItem newInner = null;
            var suggested = SetTime(dateInner, ref from, ref to, ref breakStart, ref breakLength, ref totalForDay, ref dayOfWeek);
            var mac = TimeSpan.Zero;
            var breakTotal = TimeSpan.Zero;
            // Fills the mac and breakTotal values for the day from SuggestionCache.
            SuggestionCache.Instance.GetSuggestionForDay(ref dayOfWeek, ref mac, ref breakTotal);
            newInner = new WorkhourItem()
            {
                Id = 0,
                RegType = regType,
                Date = dateInner,
                TimeFrom = from
            };
            // TimeTo is set only when the start time is earlier than breakTotal; otherwise the
            // item keeps its own default TimeTo.
            if (from < breakTotal)
            {
                newInner.TimeTo = to;
            }
            // The suggested break length is kept only when SetTime reported that a break should be
            // suggested.
            newInner.BreakLength = suggested ? breakLength : TimeSpan.Zero;
            item = newInner;
        }

        // Setting some default values to break time baced on workhourItem and TimeSettings
        private bool SetTime(DateTime dateInner, ref TimeSpan start, ref TimeSpan end, ref TimeSpan breakTime, ref TimeSpan breakLength, ref double totalForDay, ref DayOfWeek dayOfWeek)
        {
            // Setting some default values baced on TimeSettings
            SuggestionCache.Instance.GetTimeSpanForDay(ref dayOfWeek, ref start, ref end, ref totalForDay);
            // The method returns true when no matching day is found in weeks, because randomBreak
            // is only changed inside the selectedDay branch.
            Day selectedDay = null;
            var yesterday = dateInner.AddDays(-1);
            Day yesterdayDay = null;
            var randomBreak = true;
            TimeSpan? othersCurrentEnd = null;

            if (weeks.Count > 0)
            {
                // The loop stops at the start of the iteration after the selected day is found. As
                // a result, yesterday is found only in weeks scanned up to and including the one
                // that holds the selected day.
                for (var i = 0; i < this.weeks.Count; i++)
                {
                    if (selectedDay != null)
                    {
                        break;
                    }

                    var wrkInner = weeks[i];

                    if (wrkInner.FirstDay <= dateInner && wrkInner.LastDay >= dateInner)
                    {
                        for (var j = 0; j < wrkInner.Count; j++)
                        {
                            var day = wrkInner[j] as Day;
                            if (day.Date.Equals(dateInner))
                            {
                                selectedDay = day;
                                break;
                            }
                        }
                    }

                    if (wrkInner.FirstDay <= yesterday && wrkInner.LastDay >= yesterday)
                    {
                        foreach (var item in wrkInner)
                        {
                            if (item is Day day)
                            {
                                if (day.Date.Equals(yesterday))
                                {
                                    yesterdayDay = day;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // A non-empty entry from yesterday whose TimeFrom is later than its TimeTo crossed
            // midnight, and its end is passed on as othersCurrentEnd; the last such entry wins.
            // For example, a 22:00–06:00 entry yields 06:00.
            if (yesterdayDay != null && yesterdayDay.Items.Count > 0)
            {
                foreach (var item in yesterdayDay.Items)
                {
                    if (item is WorkhourItem wrk && !wrk.IsEmpty)
                    {
                        if (wrk.TimeFrom > wrk.TimeTo)
                        {
                            othersCurrentEnd = wrk.TimeTo;
                        }
                    }
                }
            }

            // Setting some default values to break time baced on TimeSettings
            SuggestionCache.Instance.GetTimeSpanForBreak(ref dayOfWeek, ref breakTime, ref breakLength);
            // All adjustments based on existing entries need the day to be present in weeks.
            if (selectedDay != null)
            {
                selectedDay.SuggestStartEndTime(ref start, ref end, othersCurrentEnd);

                // A break is suggested only when the UseBreak rule is on and the settings give a
                // positive length. Any non-empty entry on the day that already has a break turns
                // the suggestion off.
                if (RegistrationRules.Instance.UseBreak && breakLength > TimeSpan.Zero)
                {
                    randomBreak = true;
                    // Break alredy registered on this day - Dont set randome break.
                    if (selectedDay.Count > 0)
                    {
                        for (var i = 0; i < selectedDay.Count; i++)
                        {
                            if (!selectedDay[i].IsEmpty && ((WorkhourItem)selectedDay[i]).BreakLength != TimeSpan.Zero)
                            {
                                randomBreak = false;
                                break;
                            }
                        }
                    }

                    // Validate break. It can make break settings invalid.
                    if (!IsValidateBreak(start, end, breakTime, breakLength))
                    {
                        // A break that does not fit the shift is zeroed, so callers also see a
                        // zero breakLength through the ref.
                        breakLength = TimeSpan.Zero;
                        randomBreak = false;
                    }
                }
                else
                {
                    randomBreak = false;
                }
            }

            return randomBreak;
        }

        /// <summary>
        /// Accepts a break in three cases: it lies fully inside the shift; the shift starts after
        /// the break start by at most 119 minutes and ends after the break; or the shift crosses
        /// midnight (TimeFrom &gt; TimeTo) and starts no later than the break. startTimePlusBreak
        /// is TimeFrom minus breakStart, so it is positive only when the shift starts after the
        /// break start.
        /// </summary>
        public bool IsValidateBreak(TimeSpan TimeFrom, TimeSpan TimeTo, TimeSpan breakStart, TimeSpan breakLength)
        {
            TimeSpan startTimePlusBreak = TimeFrom - breakStart;;
            if (TimeFrom <= breakStart && TimeTo >= breakStart + breakLength)
            {
                // example: 08:00 - 17:00, break 12:30 for 30 min
                return true;
            }
            else if (startTimePlusBreak > TimeSpan.Zero && startTimePlusBreak <= TimeSpan.FromMinutes(119) && TimeTo >= breakStart + breakLength)
            {
                // For example, from 12:45 with a break at 12:30 for 30 min and an end of 17:00
                // gives a difference of 15 min, which is within 119 minutes, and 17:00 is at or
                // after 13:00.
                return true;
            }
            else if (TimeFrom > TimeTo && TimeFrom <= breakStart && startTimePlusBreak + breakLength < TimeFrom - TimeTo)
            {
                // If TimeFrom is more than TimeTo we can say that the shift is crossing midnight.
                return true;
            }
            else
            {
                return false;
            }
        }

        // Gets TimeSetting For Vacation, Care and other Absence
        public void GetFromToTimeForAbsence(DateTime dateInner, ref TimeSpan from, ref TimeSpan to, ref TimeSpan breakLength)
        {
            // Resets all three outputs to the 08:00–16:00, no-break defaults before SetTime
            // adjusts them.
            from = new TimeSpan(8, 0, 0);
            to = new TimeSpan(16, 0, 0);
            var breakStart = new TimeSpan(0);
            breakLength = new TimeSpan(0);
            var totalForDay = 8d;
            var dayOfWeek = dateInner.DayOfWeek;
            // SetTime's suggestion flag is discarded; only the adjusted times and the break
            // length, which may be zeroed, reach the caller.
            SetTime(dateInner, ref from, ref to, ref breakStart, ref breakLength, ref totalForDay, ref dayOfWeek);
        }

        #region Machine Methods
        /// <summary>
        /// Adds one suggested machine row, only for an Hours entry with no machines yet; an
        /// impersonated user gets nothing. An explicit id overrides LastUsedMachineId, and no row
        /// is added if the id is not in Machines. The category is always taken from the first entry
        /// of MachineCategories.
        /// </summary>
        public void SuggestMachine(int? id = null)
        {
            #region Machine
            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            if (currentItem.Machines.Count == 0 && currentItem.RegType == HoursRegistrationType.Hours)
            {
                var machineId = Settings.Instance.LastUsedMachineId;
                if (id != null)
                    machineId = id.Value;

                var selectedMachine = Machines.FirstOrDefault(x => x.Id == machineId);
                if (selectedMachine != null)
                {
                    // The driving time is TimeTo minus TimeFrom minus the break. A negative
                    // result, or zero with a non-midnight TimeTo, gets 24 hours added. For
                    // example, 22:00–06:00 with a 30 min break gives -16:30, which becomes 7:30.
                    var driveTime = (currentItem.TimeTo - currentItem.TimeFrom).Subtract(currentItem.BreakLength);
                    // driveTime is negative (for hours that starts before and end after midnight.
                    // TimeInput.TimeTo is '00:00:00 (0tid) if you register hours from and to midnight.
                    if (driveTime < TimeSpan.Zero ||
                        driveTime == TimeSpan.Zero && currentItem.TimeTo != TimeSpan.Zero)
                        driveTime += TimeSpan.FromHours(24);

                    // Reset default machine '-' to blank
                    if (selectedMachine.Id == int.MinValue)
                        driveTime = TimeSpan.Zero;

                    var mac = new Machine
                    {
                        DrivingTime = driveTime > TimeSpan.Zero ? driveTime : TimeSpan.Zero,
                        Id = selectedMachine.Id,
                        Name = selectedMachine.Name,
                        CategoryId = MachineCategories[0].Id,
                        CategoryName = MachineCategories[0].Name,
                        Unsaved = true
                    };
                    // After the add, the indices are renumbered and the new row becomes
                    // CurrentMachine.
                    currentItem.Machines.Add(mac);
                    currentItem.UpdateMachineIndices();
                    CurrentMachine = mac;
                }
            }
            #endregion
        }

        /// <summary>
        /// Adds another machine row when currentItem allows it. An impersonated user skips the
        /// saved-id lookup and gets the first machine. The driving time comes from TimeSum, with 24
        /// hours added when it is negative.
        /// </summary>
        public void AppendMachine(int? id = null)
        {
            if (currentItem.AllowAddMachine)
            {
                Machine mac = null;

                var machineId = Settings.Instance.LastUsedMachineId;
                if (id != null)
                    machineId = id.Value;

                INamed selectedMach = null;
                // The machine category index is reset to the first category for each appended row.
                machineCatIndex = 0;
                if (!Settings.Instance.IsImpersonated)
                {
                    selectedMach = Machines.FirstOrDefault(x => x.Id == machineId);
                }

                if (selectedMach == null)
                    selectedMach = Machines.Count > 0 ? Machines.First() : null;

                if (selectedMach != null)
                {
                    // Gets the Hours length form time inputs after subtracting break hours
                    var driveTime = currentItem.TimeSum;
                    if (driveTime < TimeSpan.Zero) // sum is negative when someone clocked in before and out after midnight, then add 24 hours
                        driveTime += TimeSpan.FromHours(24);

                    // Reset default machine '-' to blank
                    if (selectedMach.Id == int.MinValue)
                        driveTime = TimeSpan.Zero;

                    var isFirstEntry = currentItem.Machines != null && currentItem.Machines.Count == 0;
                    
                    // An explicit id always gets the full driving time. Otherwise only the first
                    // row gets the time, so appending to an item that already has one machine adds
                    // a row with zero time.
                    mac = new Machine
                    {
                        DrivingTime = (id != null) ? driveTime : driveTime > TimeSpan.Zero && isFirstEntry ? driveTime : TimeSpan.Zero, // One machine one time.
                        Id = selectedMach.Id,
                        Name = selectedMach.Name,
                        CategoryId = MachineCategories[0].Id,
                        CategoryName = MachineCategories[0].Name,
                        Unsaved = true
                    };

                    currentItem.Machines.Add(mac);
                    currentItem.UpdateMachineIndices();
                    CurrentMachine = mac;
                    // The machine count changed, so both the item's AllowAddMachine and the view
                    // model's AddAnotherMachineHour are raised again.
                    currentItem.RaisePropertyChanged("AllowAddMachine");
                    OnPropertyChanged("AddAnotherMachineHour");
                }
            }
        }

        /// <summary>
        /// Removes the machine row at the index, throwing IndexOutOfRangeException when the index
        /// is outside currentItem.Machines. It then renumbers the remaining rows and raises the
        /// same notifications as AppendMachine.
        /// </summary>
        public void RemoveMachine(int index)
        {
            if (index < 0 || index >= currentItem.Machines.Count)
            {
                throw new IndexOutOfRangeException("index is out of range for CurrentItem.Machines");
            }
            currentItem.Machines.RemoveAt(index);
            currentItem.UpdateMachineIndices();
            currentItem.RaisePropertyChanged("AllowAddMachine");
            OnPropertyChanged("AddAnotherMachineHour");
        }
        #endregion
        #endregion
    }
}
