/*
 * Saves the user's wage or unit addition choices into the current work-hour item, removes
 * placeholder entries from the lookup lists, creates new items, and prepares selection state for a
 * new or existing item. SaveAdditions validates the view's WageAdditions or UnitAdditions before
 * rebuilding currentItem's lists and refreshing backups, then runs change tracking. For a new
 * item, SetIndices fills in last-used values through the Restore*New helpers, which read
 * Settings.Instance and RegistrationRules.Instance. For an existing item, it makes sure each value
 * the item refers to is present in the matching lookup list, adding entries flagged IsTemporary
 * where missing. ClearTemporaryItems removes entries by that flag.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MidaTo.Shared.Models.WorkHours;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Results;
using System.Net;
using System.Linq;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using System;
using Plugin.Connectivity.Abstractions;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Departments;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Returns a result with status OK when the selection was saved, or NotAcceptable with a
        /// title, a message and the missing counts when a selected addition lacks a comment or
        /// quantity. Wage is handled in its own branch, and every other set type goes through the
        /// unit branch.
        /// </summary>
        public BaseResult SaveAdditions()
        {
            // Precondition: additionType must be set before this is called. None is reported by
            // throwing, not through the returned result.
            if (additionType == AdditionType.None)
            {
                throw new System.InvalidOperationException("AdditionType has not been set to one of allowed types");
            }

            // The result starts as OK and is only changed when validation fails. Missing is the
            // single flag that decides between rebuilding and reporting.
            BaseResult res = new BaseResult();
            res.StatusCode = HttpStatusCode.OK;
            bool Missing = false;

            if (additionType == AdditionType.Wage)
            {
                int missingComments = 0;

                //Check that no selected commentable additions miss commentss before removing any
                for (int i = 0; i < WageAdditions.Count; i++)
                {
                    var addition = WageAdditions[i] as Addition;
                    if (addition.IsSelected && addition.IsCommentRequired)
                    {
                        if (string.IsNullOrEmpty(addition.Comment) || string.IsNullOrEmpty(addition.Comment))
                        {
                            Missing = true;
                            missingComments++;
                        }
                    }
                }

                if (Missing == false)
                {
                    // The list is rebuilt from scratch, so an addition that is no longer selected
                    // drops out of currentItem.
                    currentItem.WageAdditions.Clear();

                    for (int i = 0; i < WageAdditions.Count; i++)
                    {
                        var addition = WageAdditions[i] as Addition;
                        if (addition.IsSelected)
                        {
                            // The saved entry is a new object holding only Id, Name, Comment and
                            // IsCommentRequired. It is not the list entry itself.
                            Addition save = new Addition() { Id = addition.Id, Name = addition.Name, Comment = addition.Comment, IsCommentRequired = addition.IsCommentRequired };
                            currentItem.WageAdditions.Add(save);

                            if (addition.Unsaved)
                            {
                                addition.Unsaved = false;
                            }

                            // The backup is taken after Unsaved has been cleared. Only selected
                            // wage entries get a new backup; unselected ones keep their old one.
                            var item = (Addition)addition.Clone();
                            addition.SetBackup(ref item);
                        }
                    }

                    // After the rebuild, currentItem takes its own backup of the new wage list.
                    currentItem.BackupWageAdditions();
                }
                else //if missing, set error info...
                {
                    res.StatusCode = HttpStatusCode.NotAcceptable;
                    res.Title = StringService.AlertInformation;
                    // In this branch Missing is only set together with a comment count increment,
                    // so missingComments is at least 1 here.
                    if (missingComments > 0)
                    {
                        // The plural or singular text is chosen by count. For example, 1 gives
                        // CommentMissing formatted with 1, and 3 gives CommentsMissing formatted
                        // with 3.
                        res.Error = string.Format((missingComments > 1) ? StringService.CommentsMissing : StringService.CommentMissing, missingComments);
                    }
                    else
                    {
                        res.Error = StringService.UnexpectedError;
                    }

                    // Wage additions have no quantity, so the quantity count is reset to 0 and
                    // does not keep a value from an earlier unit save.
                    MissingAdditionsCommentCount = missingComments;
                    MissingAdditionsQuantityCount = 0;
                }
            }
            else //unit additions...
            {
                int missingComments = 0;
                int missingQuantity = 0;

                //Check that no selected commentable additions miss commentss before removing any
                for (int i = 0; i < UnitAdditions.Count; i++)
                {
                    var addition = UnitAdditions[i] as UnitAddition;
                    // Only entries that are both selected and still Unsaved are checked. A
                    // selected entry saved earlier is not validated again.
                    if (addition.IsSelected && addition.Unsaved)
                    {
                        // An amount of 0 or less counts as missing. One entry can add to both
                        // counters if it also lacks a required comment.
                        if (addition.Amount <= 0)
                        {
                            Missing = true;
                            missingQuantity++;
                        }

                        if (addition.IsCommentRequired)
                        {
                            if (string.IsNullOrEmpty(addition.Comment) || string.IsNullOrEmpty(addition.Comment))
                            {
                                Missing = true;
                                missingComments++;
                            }
                        }
                    }
                }

                if (Missing == false)
                {
                    // This runs only when validation passed. The unit list on currentItem is
                    // replaced by copies of the selected entries.
                    currentItem.UnitAdditions.Clear();

                    for (int i = 0; i < UnitAdditions.Count; i++)
                    {
                        var addition = UnitAdditions[i] as UnitAddition;
                        if (addition.IsSelected)
                        {
                            // Unlike the wage copy, this copy also carries Amount and is
                            // explicitly marked saved.
                            UnitAddition save = new UnitAddition() { Id = addition.Id, Name = addition.Name, Comment = addition.Comment, IsCommentRequired = addition.IsCommentRequired, Amount = addition.Amount, Unsaved = false };
                            currentItem.UnitAdditions.Add(save);
                        }
                        else
                        {
                            // Deselected entries lose their comment, so selecting one again starts
                            // with an empty comment.
                            addition.Comment = string.Empty;
                        }

                        // Unlike the wage branch, every unit entry, selected or not, is marked
                        // saved and gets a fresh backup.
                        if (addition.Unsaved)
                        {
                            addition.Unsaved = false;
                        }

                        var item = (UnitAddition)addition.Clone();
                        addition.SetBackup(ref item);
                    }

                    // After the rebuild, currentItem takes its own backup of the new unit list.
                    currentItem.BackupUnitAdditions();
                }
                else //if missing, set error info...
                {
                    res.StatusCode = HttpStatusCode.NotAcceptable;
                    res.Title = StringService.AlertInformation;
                    // A quantity problem takes priority in the message. For example, 2 missing
                    // quantities and 1 missing comment shows QuantitiesMissing with 2, but both
                    // counts are still stored below.
                    if (missingQuantity > 0)
                    {
                        res.Error = string.Format((missingQuantity > 1) ? StringService.QuantitiesMissing : StringService.QuantityMissing, missingQuantity);
                    }
                    else if (missingComments > 0)
                    {
                        res.Error = string.Format((missingComments > 1) ? StringService.CommentsMissing : StringService.CommentMissing, missingComments);
                    }
                    else
                    {
                        res.Error = StringService.UnexpectedError;
                    }

                    // Both counts are exposed so the view can show each kind of missing input.
                    MissingAdditionsCommentCount = missingComments;
                    MissingAdditionsQuantityCount = missingQuantity;
                }
            }

            // Change tracking runs after both the success path and the error path. The result of
            // Equals against the backup is passed by reference to Track, which receives it as the
            // unchanged flag.
            if (currentItem.IsTracking)
            {
                bool unchanged = currentItem.Equals(backup);
                currentItem.Track(ref unchanged);
            }

            // The same result object is returned on both the success path and the failure path.
            return res;
        }

        /// <summary>
        /// Removes every entry flagged IsTemporary from each lookup list, which drops placeholders
        /// that SetIndices added for values missing from the lists. currentDescriptions is emptied
        /// entirely.
        /// </summary>
        void ClearTemporaryItems()
        {
            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // visited yet. Going forwards over [temp A, temp B], removing A at 0 would move B to 0
            // while i moves on to 1, and B would be skipped.
            for (int i = localProjects.Count - 1; i >= 0; i--)
            {
                if (localProjects[i].IsTemporary)
                {
                    localProjects.RemoveAt(i);
                }
            }

            for (int i = areas.Count - 1; i >= 0; i--)
            {
                if (areas[i].IsTemporary)
                {
                    areas.RemoveAt(i);
                }
            }

            // These lists are read through a cast to ITemporary to get the flag, unlike projects
            // and areas, which expose IsTemporary directly.
            for (int i = workDescriptions.Count - 1; i >= 0; i--)
            {
                if ((workDescriptions[i] as ITemporary).IsTemporary)
                {
                    workDescriptions.RemoveAt(i);
                }
            }

            // This collection is cleared in full, not filtered, and it is null-checked where the
            // other lists are not.
            if (currentDescriptions != null)
            {
                currentDescriptions.Clear();
            }

            for (int i = wages.Count - 1; i >= 0; i--)
            {
                if ((wages[i] as ITemporary).IsTemporary)
                {
                    wages.RemoveAt(i);
                }
            }

            for (int i = workHourTypes.Count - 1; i >= 0; i--)
            {
                if ((workHourTypes[i] as ITemporary).IsTemporary)
                {
                    workHourTypes.RemoveAt(i);
                }
            }

            for (int i = allowances.Count - 1; i >= 0; i--)
            {
                if ((allowances[i] as ITemporary).IsTemporary)
                {
                    allowances.RemoveAt(i);
                }
            }

            for (int i = departments.Count - 1; i >= 0; i--)
            {
                if ((departments[i] as ITemporary).IsTemporary)
                {
                    departments.RemoveAt(i);
                }
            }

            for (int i = wageAdditions.Count - 1; i >= 0; i--)
            {
                if ((wageAdditions[i] as ITemporary).IsTemporary)
                {
                    wageAdditions.RemoveAt(i);
                }
            }

            for (int i = unitAdditions.Count - 1; i >= 0; i--)
            {
                if ((unitAdditions[i] as ITemporary).IsTemporary)
                {
                    unitAdditions.RemoveAt(i);
                }
            }

            for (int i = machines.Count - 1; i >= 0; i--)
            {
                if ((machines[i] as ITemporary).IsTemporary)
                {
                    machines.RemoveAt(i);
                }
            }

            for (int i = machineCategories.Count - 1; i >= 0; i--)
            {
                if ((machineCategories[i] as ITemporary).IsTemporary)
                {
                    machineCategories.RemoveAt(i);
                }
            }

            for (int i = areas.Count - 1; i >= 0; i--)
            {
                if (areas[i].IsTemporary)
                {
                    areas.RemoveAt(i);
                }
            }

            for (int i = currentSubprojects.Count - 1; i >= 0; i--)
            {
                if (currentSubprojects[i].IsTemporary)
                {
                    currentSubprojects.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Builds a fresh item with CreateNew for the given date and registration type, then
        /// returns whatever SetCurrentItemAsync produces for it. By default it uses Hours, no date
        /// and orderId -1.
        /// </summary>
        public async Task<WorkhourItemResult> CreateWorkoutItemAsync(HoursRegistrationType regType = HoursRegistrationType.Hours, DateTime? date = null, int orderId = -1, ProjectParam param = null)
        {
            WorkhourItemResult result = new WorkhourItemResult();
            WorkhourItem item;
            CreateNew(out item, date, regType);

            //Use above in order to set values
            return await SetCurrentItemAsync(item, orderId, param);
        }

        /// <summary>
        /// Fills in or repairs the selection state for item. An Id of 0 takes the new-item path,
        /// which restores last-used values. Any other Id takes the update path, which adds
        /// placeholders and chooses CurrentProjectIndex. Both paths finish with
        /// SetNullToUnCheckedValues. A null item throws.
        /// </summary>
        void SetIndices(ref WorkhourItem item, int orderId = -1)
        {
            if (item == null)
            {
                throw new ArgumentNullException("current item is null");
            }

            if (item.Id == 0) //Is new
            {
                // lastUsedId is set back to -1 before each helper, so a value one helper leaves in
                // the reference never reaches the next helper.
                int lastUsedId = -1;
                #region * Get last used info *

                RestoreDepNew(ref lastUsedId); //Department...

                lastUsedId = -1;
                // The project helper also receives item and orderId by reference, and so does the
                // subproject helper that follows.
                RestoreProjNew(ref item, ref orderId, ref lastUsedId); //Project...

                lastUsedId = -1;
                RestoreSubProjeNew(ref item, ref orderId, ref lastUsedId); //Subproject...

                lastUsedId = -1;
                RestoreAreaNew(ref lastUsedId); //Area...

                // The work description category, description, element and comment are only
                // restored for Hours registrations. The wage below is restored for every type.
                if (currentItem.RegType == HoursRegistrationType.Hours)
                {
                    lastUsedId = -1;
                    // The category must come before the element, because
                    // RestoreWorkDescrElementNew reads currentItem.WorkDescriptionCategory, which
                    // this call sets.
                    RestoreWorkDescrCatNew(ref lastUsedId); //Workdescription category...

                    lastUsedId = -1;
                    RestoreWorkDescrNew(ref lastUsedId); //Workdescription...

                    lastUsedId = -1;
                    RestoreWorkDescrElementNew(ref lastUsedId); //Workdescription element...

                    // The saved comment is only copied in when the item shows a comment field and
                    // the restore setting is on.
                    item.IsRestoreComment = Settings.Instance.RestoreLastWorkhourComment;
                    if (item.ShowComment && item.IsRestoreComment)
                    {
                        item.Comment = Settings.Instance.LastWorkhourComment;
                    }
                }

                lastUsedId = -1;
                RestoreWageNew(ref item, ref lastUsedId); //Wage...



                #endregion
            }
            else //Is update
            {
                // An index of -1 means no project selection change. Only a non-negative index is
                // written to CurrentProjectIndex after the project region.
                int index = -1;

                #region * Project... *
                if (currentItem.Project != null)
                {
                    int projId = item.Project.Id;
                    ProjectBase foundProject = Projects.FirstOrDefault(x => x.Id == projId);
                    // Orders are shown with a "* " prefix. For example, "Main" becomes "* Main",
                    // either on the item's own project name or on a temporary Order appended at
                    // the end of the list and selected there.
                    if (item.Project.IsOrder)
                    {
                        if (foundProject != null)
                        {
                            currentItem.Project.Name = currentItem.Project.Name.Insert(0, "* "); //make order name stand out
                            ProjectBase foundOrder = Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id);
                            index = foundOrder == null ? -1 : Projects.IndexOf(foundOrder); //Select order
                        }
                        else
                        {
                            Order order = new Order() { Id = currentItem.Project.Id, Name = currentItem.Project.Name.Insert(0, "* "), IsTemporary = true }; //make order name stand out
                            Projects.Add(order);
                            index = Projects.Count - 1; //Select order
                        }
                    }
                    else
                    {
                        if (foundProject != null)
                        {
                            if (currentItem.SubProject != null)
                            {
                                int spId = currentItem.SubProject.Id;
                                SubProject foundSubProject = subProjects.FirstOrDefault(x => x.Id == spId);

                                // When the subproject is not in subProjects, a temporary one is
                                // created for its parent project. It is not added when the parent
                                // is an order, or when the parent already holds a subproject with
                                // that Id.
                                if (foundSubProject == null)
                                {
                                    for (int ii = 0; ii < Projects.Count; ii++)
                                    {
                                        if (Projects[ii].Id == currentItem.SubProject.ProjectId)
                                        {
                                            foundSubProject = new SubProject() { Id = currentItem.SubProject.Id, ProjectId = currentItem.SubProject.ProjectId, Name = currentItem.SubProject.Name, IsTemporary = true };

                                            if (Projects[ii].IsOrder)
                                            {
                                                break;
                                            }

                                            Project proj = Projects[ii] as Project;
                                            SubProject sp = proj.FirstOrDefault(x => x.Id == foundSubProject.Id);
                                            if (sp != null)
                                            {
                                                break;
                                            }

                                            proj.Add(foundSubProject);
                                            break;
                                        }
                                    }
                                }

                                currentItem.ShowSubProject = true;

                                // Areas for the subproject are copied into currentAreas only when
                                // that list exists and is empty. The change is announced only when
                                // at least one area was added.
                                if (currentItem.SubProject.HasAreas)
                                {
                                    if (currentAreas != null && currentAreas.Count == 0)
                                    {
                                        List<MidaTo.Shared.Models.Areas.Area> addAreas = Areas.Where(x => x.SubProjectId == currentItem.SubProject.Id).ToList();
                                        int addedAreas = addAreas.Count;
                                        currentAreas.Clear();
                                        if (addedAreas > 0)
                                        {
                                            for (int ii = 0; ii < addedAreas; ii++)
                                            {
                                                currentAreas.Add(addAreas[ii]);
                                            }

                                            OnPropertyChanged(nameof(CurrentAreas));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                currentItem.ShowSubProject = false;
                                currentItem.ShowArea = false;
                            }

                            index = Projects.IndexOf(foundProject); //Select proj
                        }
                        else
                        {
                            // The project is not in the list, so a temporary project is built. It
                            // can carry the item's subproject, either as the matching subProjects
                            // entries or as a temporary one.
                            Project project = new Project() { Id = currentItem.Project.Id, Name = currentItem.Project.Name, IsTemporary = true }; //Add unsaved proj

                            if (currentItem.SubProject != null && RegistrationRules.Instance.SubProject)
                            {

                                int spId = currentItem.SubProject.Id;
                                IEnumerable<SubProject> sps = subProjects.Where(x => x.Id == spId);
                                if (sps.Count() == 0)
                                {
                                    project.Add(new SubProject() { Id = spId, ProjectId = project.Id, IsTemporary = true, Name = currentItem.SubProject.Name });
                                }
                                else
                                {
                                    foreach (SubProject sp in sps)
                                    {
                                        project.Add(sp);
                                    }
                                }


                                currentItem.ShowSubProject = true;
                            }

                            Project restoredProject = this.restoredProject;
                            bool addProject = true;

                            // With a department on the item, the placeholder project is added only
                            // if restoredProject exists and either lists that department, lists
                            // none, or the department rule is off. For example, department 5 with
                            // DepartmentsRef {2,3} and the rule on means it is not added, and the
                            // index stays -1.
                            if (currentItem.Department != null)
                            {
                                int depId = currentItem.Department.Id;
                                if (restoredProject == null || (restoredProject.DepartmentsRef.Contains(depId) == false && restoredProject.DepartmentsRef.Count > 0
                                    && RegistrationRules.Instance.WorkhourRegistrationDepartment == true))
                                {
                                    addProject = false;
                                }
                            }

                            if (addProject)
                            {
                                Projects.Add(project); //Add unsaved..
                                index = Projects.Count - 1; //Select proj
                            }

                            if (currentItem.Area != null && RegistrationRules.Instance.Area)
                            {
                                // This looks up an area whose Id equals the item's area Id.
                                // When none is found, a temporary area is added
                                // under the current subproject, or under 0 when there is no
                                // subproject.
                                if (Areas.FirstOrDefault(x => x.Id == currentItem.Area.Id) == null)
                                {
                                    Areas.Add(new Area() { Id = currentItem.Area.Id, SubProjectId = currentItem.SubProject == null ? 0 : currentItem.SubProject.Id, IsTemporary = true, Name = currentItem.Area.Name });
                                }

                                // The ShowArea values set inside this region are overwritten
                                // below, because the block after the project lookup always assigns
                                // ShowArea.
                                currentItem.ShowArea = true;
                            }
                        }
                    }
                }


                if (index > -1)
                {
                    CurrentProjectIndex = index;
                }

                // The area is shown only when there is a subproject and the area rule is on. For a
                // temporary subproject it depends on whether the item has an area; otherwise it
                // depends on the subproject's HasAreas.
                if (currentItem.SubProject != null && RegistrationRules.Instance.Area)
                {
                    if (currentItem.SubProject.IsTemporary)
                    {
                        currentItem.ShowArea = currentItem.Area != null;
                    }
                    else
                    {
                        currentItem.ShowArea = currentItem.SubProject.HasAreas;
                    }
                }
                else
                {
                    currentItem.ShowArea = false;
                }
                #endregion

                #region * Hour type... *

                if (currentItem.Type != null)
                {
                    // A placeholder is added when no entry has this Id, or when the entry found is
                    // not a WorkHourType. The same pattern is used for descriptions, allowances,
                    // departments and wages below.
                    if (!(WorkHourTypes.FirstOrDefault(x => x.Id == currentItem.Type.Id) is WorkHourType))
                    {
                        WorkHourTypes.Add(new WorkHourType() { Id = currentItem.Type.Id, Name = currentItem.Type.Name, IsTemporary = true });
                    }
                }
                #endregion

                #region * Work description... *

                if (currentItem.WorkDescription != null)
                {
                    if (!(WorkDescriptions.FirstOrDefault(x => x.Id == currentItem.WorkDescription.Id) is WorkDescription))
                    {
                        WorkDescriptions.Add(new WorkDescription() { Id = currentItem.WorkDescription.Id, Name = currentItem.WorkDescription.Name, IsTemporary = true, ProjectId = currentItem.WorkDescription.ProjectId });
                    }
                }
                #endregion

                #region * Allowance... *

                if (currentItem.Allowance != null)
                {
                    if (!(Allowances.FirstOrDefault(x => x.Id == currentItem.Allowance.Id) is Allowance))
                    {
                        Allowances.Add(new Allowance() { Id = currentItem.Allowance.Id, Name = currentItem.Allowance.Name, IsTemporary = true });
                    }

                    // The allowance comment is shown only when the allowance requires a comment
                    // and the allowance itself is shown.
                    currentItem.ShowAllowanceComment = currentItem.Allowance.IsCommentRequired && currentItem.ShowAllowance;
                }
                #endregion

                #region * Department... *

                if (currentItem.Department != null)
                {
                    if (!(Departments.FirstOrDefault(x => x.Id == currentItem.Department.Id) is Department))
                    {
                        Departments.Add(new Department() { Id = currentItem.Department.Id, Name = currentItem.Department.Name, IsTemporary = true });
                    }
                }
                else
                {
                    // An item without a department gets the last used one from Settings, or else
                    // the first in the list. This is skipped when impersonated or when the list is
                    // empty.
                    if (Settings.Instance.IsImpersonated == false && Departments.Count > 0)
                    {
                        INamed value = Departments.FirstOrDefault(x => x.Id == Settings.Instance.LastDepartmentId);
                        if (value == null)
                        {
                            value = Departments.ElementAt(0);
                        }

                        if (value != null)
                        {
                            // If the chosen entry is not a Department, the cast yields null and
                            // the item ends up with no department.
                            currentItem.Department = value as Department;
                        }
                    }
                }
                #endregion

                #region * Wage... *

                if (currentItem.Wage != null)
                {
                    if (!(Wages.FirstOrDefault(x => x.Id == currentItem.Wage.Id) is MidaTo.Shared.Models.Wage.Output))
                    {
                        // The placeholder wage takes IsAbsence from the item, not from the wage.
                        Wages.Add(new MidaTo.Shared.Models.Wage.Output() { Id = currentItem.Wage.Id, Name = currentItem.Wage.Name, IsAbsence = currentItem.IsAbsence, IsTemporary = true });
                    }

                    // The wage comment field stays visible when a comment is required or when one
                    // is already present.
                    currentItem.ShowWageComment = currentItem.Wage.IsCommentRequired || !string.IsNullOrEmpty(currentItem.Wage.Comment); //Restore comment
                }
                #endregion
            }

            SetNullToUnCheckedValues();
        }

        /// <summary>
        /// Sets currentItem's category to the one saved in Settings, or else to the first category,
        /// or to null when the list is empty or the category rule is off. The lastUsedId argument
        /// is replaced by the setting before use, and nothing is written back through it.
        /// </summary>
        void RestoreWorkDescrCatNew(ref int lastUsedId)
        {
            if (RegistrationRules.Instance.WorkDescriptionCategory == false)
            {
                currentItem.WorkDescriptionCategory = null;
                return;
            }

            int index = -1;

            int lastId = lastUsedId;
            WorkDescriptionCategory cat = null;
            lastId = Settings.Instance.LastWorkDescriptionCategoryId;
            cat = WorkDescriptionCategories.FirstOrDefault(x => x.Id == lastId);

            if (cat == null)
            {
                // Both branches give index 0 for any non-empty list. For example, with 3
                // categories and no match for the saved Id, the first category is chosen.
                if (WorkDescriptionCategories.Count == 1)
                {
                    index = 0;
                }
                else
                {
                    index = WorkDescriptionCategories.Count > 0 ? 0 : -1;
                }

                cat = index >= 0 ? WorkDescriptionCategories[index] : null;
            }


            currentItem.WorkDescriptionCategory = cat;

            if (cat != null)
            {
                // categoryWages is rebuilt only when a category was found. With no category it
                // keeps its previous contents.
                categoryWages = new ObservableCollection<INamed>(cat.Wages);
            }
        }

        /// <summary>
        /// Sets currentItem.Element from the current category's elements. It leaves Element
        /// unchanged when the category rule is off or the user is impersonated, and clears it when
        /// there is no category or the category has no elements.
        /// </summary>
        void RestoreWorkDescrElementNew(ref int lastUsedId)
        {
            if (RegistrationRules.Instance.WorkDescriptionCategory == false)
            {
                return;
            }

            if (Settings.Instance.IsImpersonated)
            {
                return;
            }

            if (currentItem.WorkDescriptionCategory == null || currentItem.WorkDescriptionCategory.Elements == null || currentItem.WorkDescriptionCategory.Elements.Count == 0)
            {
                currentItem.Element = null;
                return;
            }

            int lastId = lastUsedId;
            int index;
            INamed vl = null;
            lastId = Settings.Instance.LastWorkDescriptionCategoryElementId;
            vl = currentItem.WorkDescriptionCategory.Elements.FirstOrDefault(x => x.Id == lastId);

            // The earlier check guarantees at least one element, so index is always 0 here and the
            // fallback is the first element.
            index = currentItem.WorkDescriptionCategory.Elements.Count > 0 ? 0 : -1;
            if (vl == null)
            {
                vl = index >= 0 ? currentItem.WorkDescriptionCategory.Elements[index] : null;
            }

            // If the entry found is not an Element, the cast yields null and the element is
            // cleared.
            currentItem.Element = vl as Element;
        }
    }
}
