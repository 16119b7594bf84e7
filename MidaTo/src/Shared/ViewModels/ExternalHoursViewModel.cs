/*
 * Coordinates a single shared view model for attesting external hours: it keeps a filter (project
 * or order plus subproject), loads projects, orders, subprojects and external approvers, holds the
 * overview list of hour items, and tracks which of them are selected in the current attestation.
 * Lists are rebuilt lazily from the shared cache, and clearing a list is how other methods ask for
 * a rebuild on the next read. A generic picker works through CollectionContext,
 * ContextAwareSearchTerm and ContextAwareSelectedIndex: setting the context snapshots a source
 * list, the search term filters it, and choosing an index writes the pick into the filter or
 * approver. GetInitializeAsync must run before the selection, info text and attestation methods,
 * because it creates the current attestation item. Push notifications clear the cached lists on
 * the shared synchronization context and rebuild the picker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.ExternalHours;
using MidaTo.Shared.Models.Results.Projects;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Singleton; the constructor is private and the only instance comes from Instance.
    /// </summary>
    public class ExternalHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Created lazily by Instance under syncRoot, using the double-checked pattern so the lock
        /// is taken only while the instance is still null.
        /// </summary>
        private static ExternalHoursViewModel instance;
        private static object syncRoot = new object();
        /// <summary>
        /// Cache sync stamps seen at the last rebuild of projects and current subprojects; a stamp
        /// that differs from the cache's marks the local list as stale.
        /// </summary>
        private DateTime syncTimeProjects;
        private DateTime syncTimeSubProjects;

        private ExternalHourFilter filter;
        private ExternalApprover currentApprover;
        private ObservableCollection<ExternalApprover> approvers;
        /// <summary>
        /// Static, and refilled by PrepareCountries with a copy of the cached countries; the picker
        /// and approver country matching both read it.
        /// </summary>
        private static List<CountryCodeItem> countries;

        private ObservableCollection<ProjectBase> projects;
        private ObservableCollection<ProjectBase> orders;
        private ObservableCollection<SubProject> subProjects;
        /// <summary>
        /// Subproject choices for the filter's project, including the leading sentinel entries;
        /// emptying it makes the CurrentSubprojects getter rebuild it.
        /// </summary>
        private ObservableCollection<SubProject> currentSubprojects;

        private ObservableList<WHItem> overviewList;
        private string contextAwareSearchTerm;
        /// <summary>
        /// Last search term accepted by the setter, compared without regard to case to ignore
        /// repeated sets.
        /// </summary>
        private string lastContextAwareSearchTerm;
        private ExternalHoursCollectionContext collectionContext;
        private ObservableCollection<INamed> contextAwareCollection;
        /// <summary>
        /// Index into the filtered picker view; -1 means nothing is chosen.
        /// </summary>
        private int contextAwareSelectedIndex = -1;

        /// <summary>
        /// Attestation being prepared: selected registrations, summary and approver. It stays null
        /// until GetInitializeAsync runs.
        /// </summary>
        private ExternalHoursAttestation currentItem;

        public static ExternalHoursViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ExternalHoursViewModel();
                    }
                }

				// Each read of Instance, not only the first, assigns this view model as the
				// Settings TopListener.
				Settings.Instance.TopListener = ExternalHoursViewModel.instance;
                return instance;
            }
        }

        /// <summary>
        /// Reset builds empty collections and a fresh filter, and subscribes to route push
        /// notifications.
        /// </summary>
        private ExternalHoursViewModel()
            : base()
        {
            this.Reset();
        }

        public ExternalHourFilter Filter
        {
            get { return this.filter; }
        }

        public ExternalApprover CurrentApprover
        {
            get { return this.currentApprover; }
            private set
            {
                this.currentApprover = value;
            }
        }

        /// <summary>
        /// Forces a reload of the approvers for the filter's project, so filter.Project must
        /// already be set.
        /// </summary>
        public async Task<BaseResult> PrepareApproversAsync()
        {
            return await this.GetApproversAsync(true);
        }

        /// <summary>
        /// Replaces the current approver with a blank one for entry into the create form.
        /// </summary>
        public void BeginApprover()
        {
            this.CurrentApprover = new ExternalApprover();
        }

        public ObservableCollection<ExternalApprover> Approvers
        {
            get
            {
                return this.approvers;
            }
        }

        /// <summary>
        /// The position indexes the approvers list, and the project id comes from the filter. On OK
        /// the list is reloaded, so earlier positions may refer to other approvers afterwards.
        /// </summary>
        public async Task<BaseResult> RemoveApproverAsync(int position)
        {
            var result = await dManager.RemoveApproverAsync(this.approvers[position].Id, this.filter.Project.Id);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                await this.GetApproversAsync(true);
            }

            return result;
        }

        /// <summary>
        /// The current approver becomes the result of Clone on the list entry, not the entry that
        /// the list holds.
        /// </summary>
        public void SetCurrentApprover(int position)
        {
            var approver = this.approvers[position];
            this.CurrentApprover = (ExternalApprover)approver.Clone();
        }

        /// <summary>
        /// Rebuilds the cached project list when it is empty or the cache sync stamp has moved. A
        /// DepartmentId above 1 keeps projects flagged ShowInRegistrations; otherwise it keeps
        /// active, unfinished ones. Every read returns a new collection, so changes made to the
        /// result do not reach the fields.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                if (this.projects == null || this.projects.Count == 0 || this.syncTimeProjects != ViewModelBase.cache.SyncTimeProject)
                {
                    IEnumerable<Project> projList = null;

                    if(RegistrationRules.Instance.DepartmentId > 1)
                    {
                        projList = ViewModelBase.cache.Projects.Where(x => x.ShowInRegistrations);
                    }
                    else
                    {
                        projList = ViewModelBase.cache.Projects.Where(x => x.IsActive && !x.IsDone);
                    }

                    this.projects = new ObservableCollection<ProjectBase>(projList);
                    this.syncTimeProjects = ViewModelBase.cache.SyncTimeProject;
                }

                // Projects come first and orders after them, so a picker lists orders, whose names
                // carry the "* " prefix, at the end.
                List<ProjectBase> tmpList = new List<ProjectBase>();
                tmpList.AddRange(this.projects);
                tmpList.AddRange(this.orders);
                return new ObservableCollection<ProjectBase>(tmpList);
            }
        }

        /// <summary>
        /// int.MinValue is the deselect-all sentinel of ChangeItemSelection; the attestation item
        /// is then cleared as well.
        /// </summary>
        public void ClearSelection()
        {
            this.ChangeItemSelection(int.MinValue);
            this.currentItem.Clear();
        }

        public ObservableCollection<SubProject> SubProjects
        {
            get
            {
                return this.subProjects;
            }
        }

        /// <summary>
        /// Rebuilt in place, on the same instance, when empty or stale. Entries come from the
        /// cached Project whose Id matches the filter's. When that match is an Order, the cast
        /// yields null and the list stays empty. With subprojects present, "All" (Id int.MinValue)
        /// goes first and, if selection is optional, "None" (Id -1) before it. Example: two
        /// subprojects and optional selection gives [None, All, s1, s2]; mandatory selection gives
        /// [All, s1, s2].
        /// </summary>
        public ObservableCollection<SubProject> CurrentSubprojects
        {
            get
            {
                if (this.currentSubprojects == null || this.currentSubprojects.Count == 0 || this.syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
                {
                    if (this.currentSubprojects == null)
                        this.currentSubprojects = new ObservableCollection<SubProject>();
                    else
                        this.currentSubprojects.Clear();

                    if (this.currentItem != null && this.filter.Project != null)
                    {
                        Project curProj = this.Projects.FirstOrDefault(x => x.Id == this.filter.Project.Id) as Project;
                        
                        if (curProj != null)
                        {
                            // Swaps the filter's Id/Name stub for the full cached project, whose
                            // indexer supplies the subprojects below.
                            this.filter.Project = curProj;

                            int rows = curProj.Count;
                            for (int i = 0; i < rows; i++)
                            {
                                this.currentSubprojects.Add(curProj[i]);
                            }

                            if (this.currentSubprojects.Count > 0)
                            {
                                this.currentSubprojects.Insert(0, new SubProject
                                {
                                    Id = System.Int32.MinValue,
                                    Name = StringService.All
                                });

                                if (!RegistrationRules.Instance.MandatorySubProjectSelection)
                                {
                                    this.currentSubprojects.Insert(0,
                                    new SubProject
                                    {
                                        Id = -1,
                                        Name = StringService.None
                                    });
                                }
                            }

                        }
                    }

                    // The stamp is stored even when nothing was added; an empty list is rebuilt on
                    // the next read anyway because its count is 0.
                    this.syncTimeSubProjects = ViewModelBase.cache.SyncTimeSubProject;
                }

                return this.currentSubprojects;
            }

            set
            {
                this.SetProperty(ref this.currentSubprojects, value, "CurrentSubprojects");
            }
        }

        /// <summary>
        /// Needs the approver's country for the dialling prefix; without one it returns
        /// ExpectationFailed with Error4 and sends nothing.
        /// </summary>
        public async Task<VerificationCodeResult> RequestSMSCodeAsync()
        {
            var result = new VerificationCodeResult();

            if (this.currentApprover.Country == null)
            {
                result.StatusCode = HttpStatusCode.ExpectationFailed;
                result.Id = ApproverError.Error4.Code;
                result.Error = ApproverError.Error4.Error;
                return result;
            }

            // Strips every leading "+". Example: prefix "+47" and number "12345678" are sent as
            // "4712345678".
            var mobilePrefix = this.currentApprover.Country.MobilePrefix;
            while (mobilePrefix.StartsWith("+"))
                mobilePrefix = mobilePrefix.Substring(1, mobilePrefix.Length - 1);

            result = await dManager.RequestSMSCodeForNumberAsync(mobilePrefix + this.currentApprover.MobileNumber);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Keeps the verification id on the approver so that it travels with the later
                // save.
                this.currentApprover.VerificationCodeId = result.VerificationCodeId;
            }

            return result;
        }

        /// <summary>
        /// The approver is tied to the filter's project before validation, and the first failing
        /// check is returned as ExpectationFailed with its code. After a successful save the
        /// approvers are reloaded; with useAsCurrentApprover the current approver takes the
        /// server-assigned id, so it can be attached to an attestation.
        /// </summary>
        public async Task<SaveApproverResult> SaveApproverAsync(bool useAsCurrentApprover = false)
        {
            SaveApproverResult result = new SaveApproverResult { StatusCode = HttpStatusCode.OK };

            this.currentApprover.ProjectId = this.filter.Project.Id;

            ValidationResult vR = null;
            this.ValidateApproverInput(out vR);

            if (!vR.Valid)
            {
                result.StatusCode = HttpStatusCode.ExpectationFailed;
                result.Id = vR.Code;
                result.Error = vR.Error;
                return result;
            }

            result = await dManager.SaveExternalApproverAsync(this.currentApprover);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                await this.GetApproversAsync(true);

                if (useAsCurrentApprover)
                {
                    this.currentApprover.Id = result.SavedId;
                }
            }

            return result;
        }

        public async Task<BaseResult> SaveAttestationAsync()
        {
            ExternalApprovalResult result = new ExternalApprovalResult();
            // Attaches the current approver right before sending, so the last approver picked or
            // saved is the one submitted.
            this.currentItem.Approver = this.currentApprover;

            result = await dManager.SaveAttestationAsync(this.currentItem, null);

            return result;
        }

        /// <summary>
        /// Checks stop at the first failure, in this order: name, company, email presence, email
        /// format, prefix, mobile number, verification code. When every check passes, this method
        /// sets no field, so the result keeps the values it was constructed with.
        /// </summary>
        private void ValidateApproverInput(out ValidationResult result)
        {
            result = new ValidationResult();

            if (string.IsNullOrEmpty(this.currentApprover.Name))
            {
                result.Error = ApproverError.Error1.Error;
                result.Code = ApproverError.Error1.Code;
                result.Valid = false;
                return;
            }

            if (string.IsNullOrEmpty(this.currentApprover.Company))
            {
                result.Error = ApproverError.Error2.Error;
                result.Code = ApproverError.Error2.Code;
                result.Valid = false;
                return;
            }

            if (string.IsNullOrEmpty(this.currentApprover.Email))
            {
                result.Error = ApproverError.Error3.Error;
                result.Code = ApproverError.Error3.Code;
                result.Valid = false;
                return;
            }

            ValidationResult vR = null;
            // Validate works on a local copy by ref, so any change it makes to the address does
            // not reach the approver's Email.
            var tmpEmail = this.currentApprover.Email;
            EmailHelper.Validate(ref tmpEmail, ref vR);

            if (!vR.Valid)
            {
                result.Error = ApproverError.Error3_1.Error;
                result.Code = ApproverError.Error3_1.Code;
                result.Valid = false;
                return;
            }

            // A missing prefix reports Error4, the same code that RequestSMSCodeAsync uses for a
            // missing country.
            if (string.IsNullOrEmpty(this.currentApprover.Prefix))
            {
                result.Error = ApproverError.Error4.Error;
                result.Code = ApproverError.Error4.Code;
                result.Valid = false;
                return;
            }

            if (string.IsNullOrEmpty(this.currentApprover.MobileNumber))
            {
                result.Error = ApproverError.Error5.Error;
                result.Code = ApproverError.Error5.Code;
                result.Valid = false;
                return;
            }

            if (string.IsNullOrEmpty(this.currentApprover.VerificationCode))
            {
                result.Error = ApproverError.Error6.Error;
                result.Code = ApproverError.Error6.Code;
                result.Valid = false;
                return;
            }
        }

        public bool AllChecked { get; private set; }

        /// <summary>
        /// int.MaxValue selects all and int.MinValue deselects all; any other value toggles the
        /// item at that position. Each change is mirrored into the attestation's selected
        /// registrations by TakeOrReleaseItem. Example: three items with two selected; toggling the
        /// third selects it and the scan sets AllChecked to true.
        /// </summary>
        public void ChangeItemSelection(int position)
        {
            WHItem item = null;
            bool foundSelected = false;

            if (position == int.MinValue || position == int.MaxValue)
            {
                // True only for the int.MaxValue sentinel, since int.MinValue is negative.
                foundSelected = position > 0;

                for (int i = 0; i < this.overviewList.Count; i++)
                {
                    item = this.overviewList[i];
                    item.IsSelected = foundSelected;
                    this.TakeOrReleaseItem(item, i);
                }

                // On an empty list the sentinels still set AllChecked, to true for int.MaxValue.
                this.AllChecked = position > 0;
            }
            else
            {
                item = this.overviewList[position];
                foundSelected = !item.IsSelected;

                item.IsSelected = foundSelected;
                this.TakeOrReleaseItem(item, position);

                // Recomputed by a full scan after each toggle, which stops at the first unselected
                // item.
                bool allSelected = true;
                for (int i = 0; i < this.overviewList.Count; i++)
                {
                    if (!this.overviewList[i].IsSelected)
                    {
                        allSelected = false;
                        break;
                    }
                }

                this.AllChecked = allSelected;
            }
        }

        /// <summary>
        /// Requires currentItem, filter.Project and the settings user to be present. The subproject
        /// suffix depends on its Id: -1 appends the lowercased all-subprojects text, a positive Id
        /// appends the name, and the int.MinValue "All" entry appends nothing.
        /// </summary>
        public void ComputeInfoText()
        {
            bool isElevated = this.filter.ElevatedUser;
            var cnt = this.currentItem.SelectionCount;
            string projName = this.filter.Project.Name;
            //check if we have filtered on a subproject...

            if (this.filter.SubProject != null)
            {
                if (this.filter.SubProject.Id == -1)
                {
                    projName += string.Format(", ({0})", StringService.AllSubprojects.ToLower());
                }
                else if (this.filter.SubProject.Id > 0)
                {
                    projName += string.Format(", {0}", this.filter.SubProject.Name);
                }
            }

            var username = Settings.Instance.UserObject.User.Name;
            var formatMsg = StringService.ExternalHoursNormalUserMessage;

            // Elevated users get the format with a person count from the summary. Singular or
            // plural forms are chosen with "> 1", so a count of 0 or 1 uses the singular. Example:
            // 3 registrations from 1 person reads Registrations, Employee and Has.
            if(isElevated)
            {
                formatMsg = StringService.ExternalHourselevatedUserMessage;
                var personCount = this.currentItem.Summary.Count;

                this.SummaryInfoText = string.Format(formatMsg, username, cnt, cnt > 1 ? StringService.Registrations : StringService.Registration, personCount, personCount > 1 ? StringService.Employees : StringService.Employee, personCount > 1 ? StringService.Have : StringService.Has, projName, cnt > 1 ? StringService.TheseRegistrationsNeed : StringService.ThisRegistrationNeeds);
            }
            else
            {
                this.SummaryInfoText = string.Format(formatMsg, username, cnt, cnt > 1 ? StringService.Registrations : StringService.Registration, projName, cnt > 1 ? StringService.Needs : StringService.Need);
            }
        }

        /// <summary>
        /// Matches by Id, so a selected item whose Id is already in the selection is not added
        /// twice. A deselected item is removed only if present.
        /// </summary>
        private void TakeOrReleaseItem(WHItem item, int position)
        {
            var foundSelected = item.IsSelected;
            var curId = item.Id;
            WHItem tmpItem = this.currentItem.SelectedWHRegistrations.FirstOrDefault(x => x.Id == curId);

            if (tmpItem != null)
            {
                int index = this.currentItem.SelectedWHRegistrations.IndexOf(tmpItem);
                if (!foundSelected)
                {
                    this.currentItem.SelectedWHRegistrations.RemoveAt(index);
                }
            }
            else
            {
                if (foundSelected)
                {
                    this.currentItem.SelectedWHRegistrations.Add(item);
                }
            }
        }

        public ObservableList<WHItem> OverviewList
        {
            get { return this.overviewList; }
          private set { this.overviewList = value; }
        }

        /// <summary>
        /// Setting a negative value only stores it. Otherwise the index is read against the current
        /// filtered view, and the chosen item is then found by Id in the full source for the
        /// context, because positions differ once a search term filters the list.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get
            {
                return this.contextAwareSelectedIndex;
            }

            set
            {
                this.SetProperty(ref this.contextAwareSelectedIndex, value, "ContextAwareSelectedIndex");

                if (this.contextAwareSelectedIndex < 0)
                    return;

                INamed contextItem = this.ContextAwareCollection[this.contextAwareSelectedIndex];
                ObservableCollection<INamed> collection = null;
                int position = -1;

                // The None context throws here, so an index must only be set while a real context
                // is active.
                switch (this.collectionContext)
                {
                    case ExternalHoursCollectionContext.Projects:
                        collection = new ObservableCollection<INamed>(this.Projects);
                        break;

                    case ExternalHoursCollectionContext.SubProjects:
                        collection = new ObservableCollection<INamed>(this.CurrentSubprojects);
                        break;

                    case ExternalHoursCollectionContext.Approvers:
                        collection = new ObservableCollection<INamed>(this.Approvers);
                        break;

                    case ExternalHoursCollectionContext.Countries:
                        collection = new ObservableCollection<INamed>(countries);
                        break;

                    default:
                        throw new InvalidOperationException("incorrect collection context");
                }

                if (collection != null)
                {
                    var item = collection.FirstOrDefault(x => x.Id == contextItem.Id);
                    if (item != null)
                    {
                        position = collection.IndexOf(item);
                    }
                }

                if (position > -1)
                {
                    switch (this.collectionContext)
                    {
                        // The filter gets a new Project or Order stub carrying only Id and Name.
                        // projChanged becomes true only for a Project with a different Id; picking
                        // an order never triggers subproject reloading. Instead it empties the
                        // subproject choices and hides the subproject field.
                        case ExternalHoursCollectionContext.Projects:
                            ProjectBase curProj = collection[position] as ProjectBase;
                            bool projChanged = false;
                            int curId = -1;

                            if (this.filter.Project != null)
                                curId = this.filter.Project.Id;

                            if (curProj.ProjectType == ProjectBaseType.Project)
                            {
                                this.filter.Project = new Project();

                                if (curProj.Id != curId)
                                    projChanged = true;
                            }
                            else
                            {
                                this.filter.Project = new Order();
                                this.currentSubprojects.Clear();
                                this.filter.ShowSubProject = false;
                            }
                            this.filter.Project.Id = curProj.Id;
                            this.filter.Project.Name = curProj.Name;

                            if (projChanged) //new project
                            {
                                // The argument clears the old subproject before the list is
                                // rebuilt for the new project; the "All" entry, when present, then
                                // becomes the default choice.
                                this.SetCurrentSubProjects(true);

                                if (this.currentSubprojects.Count > 0)
                                {
                                    var item2 = this.currentSubprojects.FirstOrDefault(x => x.Id == int.MinValue);

                                    if (item2 != null)
                                    {
                                        this.filter.SubProject = item2;
                                    }
                                }
                            }

                            break;

                        case ExternalHoursCollectionContext.SubProjects:
                            INamed curItem = collection[position];
                            // Stores a new subproject holding only the Id and Name of the chosen
                            // entry.
                            this.filter.SubProject = new SubProject { Id = curItem.Id, Name = curItem.Name };
                            break;

                        case ExternalHoursCollectionContext.Approvers:
                            // Assigns the list entry itself, not a clone as SetCurrentApprover
                            // does, so edits to the current approver change that entry.
                            this.currentApprover = collection[position] as ExternalApprover;
                            break;

                        case ExternalHoursCollectionContext.Countries:
                            // currentApprover must exist, for example after BeginApprover, or this
                            // throws.
                            this.currentApprover.Country = collection[position] as CountryCodeItem;
                            break;
                    }

                    // Written to the fields directly, so no change notification is raised for the
                    // cleared term or index, and the last-term record is left as it was.
                    this.contextAwareSearchTerm = string.Empty;
                    this.contextAwareSelectedIndex = -1;
                }
            }
        }

        public string ContextAwareSearchTerm
        {
            get { return this.contextAwareSearchTerm; }

            set
            {
                // Comparison ignores case, so changing "abc" to "ABC" is treated as no change and
                // raises nothing.
                if (string.Compare(this.lastContextAwareSearchTerm, value, true) != 0)
                {
                    this.SetProperty(ref this.contextAwareSearchTerm, value, "ContextAwareSearchTerm");
                    this.OnPropertyChanged("ContextAwareCollection");
                    this.lastContextAwareSearchTerm = this.contextAwareSearchTerm;
                }
            }
        }

        public ExternalHoursCollectionContext CollectionContext
        {
            get { return this.collectionContext; }
            // Each assignment, including one with the same value, takes a fresh snapshot of the
            // source list. This is how the refresh and push paths rebuild the picker. None and
            // unknown values give an empty list.
            set
            {
                this.SetProperty(ref this.collectionContext, value, "CollectionContext");

                switch (this.collectionContext)
                {
                    case ExternalHoursCollectionContext.Projects:
                        this.ContextAwareCollection = new ObservableCollection<INamed>(this.Projects);
                        break;

                    case ExternalHoursCollectionContext.SubProjects:
                        this.ContextAwareCollection = new ObservableCollection<INamed>(this.CurrentSubprojects);
                        break;

                    case ExternalHoursCollectionContext.Approvers:
                        this.ContextAwareCollection = new ObservableCollection<INamed>(this.Approvers);
                        break;

                    case ExternalHoursCollectionContext.Countries:
                        this.ContextAwareCollection = new ObservableCollection<INamed>(countries);
                        break;

                    case ExternalHoursCollectionContext.None:
                    default:
                        this.ContextAwareCollection = new ObservableCollection<INamed>();
                        break;
                }
            }
        }

        /// <summary>
        /// With no search term the stored snapshot itself is returned; otherwise each read builds a
        /// new filtered collection. Matching is substring and case-insensitive under Culture's
        /// CompareInfo. Projects also match on Number, so term "12" finds a project numbered
        /// "A-123" whatever its name.
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (string.IsNullOrEmpty(this.contextAwareSearchTerm))
                {
                    return this.contextAwareCollection;
                }

                if (this.collectionContext == ExternalHoursCollectionContext.Projects)
                {
                    return new ObservableCollection<INamed>(this.contextAwareCollection.Where(x => Culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || (x as ProjectBase)?.Number != null && Culture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0));
                }
                else
                {
                    return new ObservableCollection<INamed>(this.contextAwareCollection.Where(x => Culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0));
                }
            }

            set
            {
                this.SetProperty(ref this.contextAwareCollection, value, "ContextAwareCollection");
                // Any new snapshot invalidates the old index, set directly without notification.
                this.contextAwareSelectedIndex = -1;
            }
        }

        public ExternalHoursAttestation CurrentItem
        {
            get { return this.currentItem; }
        }

        public string SummaryInfoText { get; private set; }

        public override void Clear()
        {
            this.Reset();
        }

        /// <summary>
        /// Existing collections are cleared rather than replaced, so views bound to them stay
        /// attached. The current item, current approver and search fields are not touched. Each
        /// call subscribes again to the route push types.
        /// </summary>
        private void Reset()
        {
            this.ResetFilter(true);

            if (countries == null)
            {
                countries = new List<CountryCodeItem>();
            }
            else
            {
                countries.Clear();
            }

            if (this.overviewList == null)
                this.overviewList = new ObservableList<WHItem>();
            else
                this.overviewList.Clear();

            if (this.projects == null)
            {
                this.projects = new ObservableCollection<ProjectBase>();
            }
            else
            {
                this.projects.Clear();
            }

            if (this.orders == null)
            {
                this.orders = new ObservableCollection<ProjectBase>();
            }
            else
            {
                this.orders.Clear();
            }

            if (this.subProjects == null)
            {
                this.subProjects = new ObservableCollection<SubProject>();
            }
            else
            {
                this.subProjects.Clear();
            }

            if (this.currentSubprojects == null)
            {
                this.currentSubprojects = new ObservableCollection<SubProject>();
            }
            else
            {
                this.currentSubprojects.Clear();
            }

            if (this.approvers == null)
            {
                this.approvers = new ObservableCollection<ExternalApprover>();
            }
            else
            {
                this.approvers.Clear();
            }

            ViewModelBase.Broker.Subscribe(this, NotificationType.Push_NewRoute, NotificationType.Push_DeleteRoute);
        }

        /// <summary>
        /// Forcing replaces the filter with a new one. Without force, a false result from
        /// filter.Equals() is reported as MultipleChoices and the filter is kept. In both cases
        /// ElevatedUser is recomputed and SetBackup runs afterwards.
        /// </summary>
        public BaseResult ResetFilter(bool force = false)
        {
            var result = new BaseResult { StatusCode = HttpStatusCode.OK };

            if (force)
            {
                this.filter = new ExternalHourFilter();
            }
            else
            {
                if (!this.filter.Equals())
                    result.StatusCode = HttpStatusCode.MultipleChoices;
            }

            if(Settings.Instance.UserObject != null && Settings.Instance.UserObject.User != null)
            {
                var userRole = Settings.Instance.UserObject.User.Role;
                // Roles 2 to 5 count as elevated. Example: role 3 is elevated; roles 1 and 6 are
                // not.
                this.filter.ElevatedUser = userRole > 1 && userRole < 6;
            }
            
            this.filter.SetBackup(ref filter);

            return result;
        }

        /// <summary>
        /// Only the forced call changes the filter, through Restore. The unforced call just reports
        /// MultipleChoices when filter.Equals() is false.
        /// </summary>
        public BaseResult CancelFilter(bool force = false)
        {
            var result = new BaseResult { StatusCode = HttpStatusCode.OK };

            if (force)
            {
                this.filter.Restore();
            }
            else
            {
                if (!this.filter.Equals())
                    result.StatusCode = HttpStatusCode.MultipleChoices;
            }

            return result;
        }

        public async Task<BaseResult> CancelCurrentApproverAsync(bool force = false, bool preserveCurrent = false)
        {
            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Creates the attestation item and copies the countries before the loads begin. Projects,
        /// all subprojects (projectId -1) and orders then load concurrently. After all three
        /// finish, the first non-OK result in that order is returned.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            if (force)
            {
                this.ResetFilter(force);
            }

            List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();
            this.currentItem = new ExternalHoursAttestation();

            this.PrepareCountries();

            tasks.Add(this.GetProjectsAsync(force));
            tasks.Add(this.GetSubprojectsAsync(-1, force));
            tasks.Add(this.GetOrdersAsync());

            var results = await Task.WhenAll(tasks);

            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                {
                    return results[i];
                }
            }

            tasks.Clear();
            results = null;

            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Replaces the static list with a fresh copy of the cache, so later cache changes do not
        /// appear until this runs again.
        /// </summary>
        private void PrepareCountries()
        {
            countries = new List<CountryCodeItem>(ViewModelBase.cache.Countries);
        }

        /// <summary>
        /// Reading Projects here may already rebuild from the cache. A non-empty list skips the
        /// load unless forced. After a good fetch, the local list is emptied so the next read
        /// rebuilds from the refreshed cache. The change is raised even on failure.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            BaseResult result = new ProjectsResult();

            var doGet = this.Projects.Count > 0 && !force;

            if(doGet)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await ViewModelBase.cache.GetProjectsAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                this.projects.Clear();
            }

            this.OnPropertyChanged("Projects");

            return result;
        }

        /// <summary>
        /// Skips work while subprojects exist and force is false, and sets Loading only around the
        /// actual fetch. A projectId of -1 only empties the local subproject list. A real id
        /// refreshes the current choices when local subprojects exist. The notification raised is
        /// for Projects.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            SubProjectsResult result = new SubProjectsResult();

            if (this.SubProjects != null && this.SubProjects.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            this.Loading = true;
            result = await ViewModelBase.cache.GetSubprojectsAsync(projectId, false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    if (this.SubProjects != null && this.SubProjects.Count > 0)
                    {
                        // Passing !force means a forced refresh keeps the chosen subproject, while
                        // an unforced load clears it the way a project change does.
                        this.SetCurrentSubProjects(!force);
                    }
                }
                else
                {
                    this.subProjects.Clear();
                }
            }

            this.OnPropertyChanged("Projects");

            this.Loading = false;

            return result;
        }

        /// <summary>
        /// Always refetches. Each order's name is prefixed in place, e.g. "Pipe" becomes "* Pipe".
        /// Emptying projects makes the next Projects read rebuild the list, with projects first and
        /// orders after.
        /// </summary>
        public async Task<BaseResult> GetOrdersAsync()
        {
            OrderResult result = new OrderResult();

            result = await ViewModelBase.Cache.GetOrdersAsync(true);

            if(result.StatusCode == HttpStatusCode.OK)
            {
                this.orders.Clear();

                for (int i = 0; i < result.Items.Count; i++)
                {
                    //sorting is done in webservice....
                    Order item = result.Items[i];
                    item.Name = item.Name.Insert(0, "* ");
                    this.orders.Add(item);
                }

                this.projects.Clear();
            }

            return result;
        }

        /// <summary>
        /// Skips the fetch only when approvers exist and force is false. The list is rebuilt in
        /// place for the filter's project, keeping the server order.
        /// </summary>
        private async Task<BaseResult> GetApproversAsync(bool force = false)
        {
            ApproversResult result = new ApproversResult { StatusCode = HttpStatusCode.OK };
            var doGet = this.approvers.Count > 0 && !force;

            if (doGet)
            {
                return result;
            }

            result = await dManager.GetExternalApproversAsync(this.filter.Project.Id);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (this.approvers == null)
                {
                    this.approvers = new ObservableCollection<ExternalApprover>();
                }
                else
                {
                    this.approvers.Clear();
                }

                for (int i = 0; i < result.Items.Count; i++)
                {
                    //sorting is done in webservice....
                    ExternalApprover approver = result.Items[i];

                    // Approvers without a country are matched to the first country whose mobile
                    // prefix, without leading "+", equals the numeric prefix as text, ignoring
                    // case; no match leaves Country null.
                    if (approver.Country == null)
                    {
                        // Example: a PrefixProxy of 47 gives "47", which matches a country whose
                        // MobilePrefix is "+47" or "47".
                        approver.Country = countries.FirstOrDefault(x => string.Compare(x.MobilePrefix?.TrimStart('+'), approver.PrefixProxy.ToString(), StringComparison.OrdinalIgnoreCase) == 0);
                    }

                    this.approvers.Add(approver);
                }
            }

            return result;
        }

        /// <summary>
        /// The selection and AllChecked are reset before the request, so they are lost even if the
        /// request fails. On OK the filter ids are saved to settings, except while impersonated. A
        /// null subproject leaves the stored subproject id unchanged. The overview list is then
        /// replaced in place.
        /// </summary>
        public async Task<BaseResult> GetOverviewAsync()
        {
            OverviewResult result = new OverviewResult { StatusCode = HttpStatusCode.OK };

            this.AllChecked = false;

            this.currentItem.Clear();

            result = await dManager.GetExternalHoursOverviewAsync(this.filter);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (!Settings.Instance.IsImpersonated)
                {
                    Settings.Instance.ExternalHoursFilterProjectId = this.filter.Project.Id;
                    if (this.filter.SubProject != null)
                    {
                        Settings.Instance.ExternalHoursFilterSubProjectId = this.filter.SubProject.Id;
                    }
                }

                this.overviewList.Clear();
                this.overviewList.AddRange(result.Items);
            }

            // Runs whatever the request result, after the filter has been used for the request.
            filter.SetBackup(ref filter);

            return result;
        }

        /// <summary>
        /// Forces a reload of the current context's source. Subprojects need a chosen project,
        /// countries reload nothing, and None throws. The picker snapshot is then rebuilt.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            BaseResult result = new BaseResult();
            Task<BaseResult> task = null;

            switch (this.collectionContext)
            {
                case ExternalHoursCollectionContext.Projects:
                    task = this.GetProjectsAsync(true);
                    break;

                case ExternalHoursCollectionContext.SubProjects:
                    if (this.filter.Project != null)
                    {
                        task = this.GetSubprojectsAsync(this.filter.Project.Id, true);
                    }
                    break;

                case ExternalHoursCollectionContext.Approvers:
                    task = this.GetApproversAsync(true);
                    break;

                case ExternalHoursCollectionContext.Countries:
                    {
                        //future proofing...
                    }
                    break;

                default:
                    throw new InvalidOperationException("Refresh was called with incorrect collection context");
            }

            if (task != null)
            {
                result = await task;
            }
            else
            {
                result.StatusCode = HttpStatusCode.OK;
            }

            // The term field survives the rebuild, so the filtered view applies it to the new
            // data. The write-back through the setter acts only when the term differs from the
            // last accepted one.
            var backup = this.ContextAwareSearchTerm;
            this.CollectionContext = this.collectionContext;
            this.ContextAwareSearchTerm = backup;

            return result;
        }

        /// <summary>
        /// Work is posted to the shared synchronization context. Emptying projects and current
        /// subprojects makes their getters rebuild from the cache on the next read. The subproject
        /// list is replaced with a copy of the cache, and the picker is then rebuilt for the active
        /// context.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            NotificationType dataLoadPush = message.Type;

            ViewModelBase.SynchronizationContext.Post(new SendOrPostCallback(o =>
            {
                this.projects.Clear();
                this.currentSubprojects.Clear();
                this.subProjects.Clear();
                this.subProjects = new ObservableCollection<SubProject>(ViewModelBase.cache.SubProjects);

                //if rebuilding of collection is needed...
                this.RebuildInternal();
                this.CollectionContext = this.collectionContext;

                this.RaisePulseUpdate(ref dataLoadPush);
            }), null);
        }

        /// <summary>
        /// Rebuilds the picker snapshot for the active context and writes the search term back
        /// through its setter.
        /// </summary>
        private void RebuildInternal()
        {
            var backup = this.ContextAwareSearchTerm;
            this.CollectionContext = this.collectionContext;
            this.ContextAwareSearchTerm = backup;
        }

        /// <summary>
        /// Clearing currentSubprojects and then reading CurrentSubprojects forces a rebuild for the
        /// filter's project. A single choice is auto-selected only when selection is mandatory. The
        /// subproject field is shown when the rules allow subprojects and at least one choice
        /// exists.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (projectChanged)
            {
                this.filter.SubProject = null;

            }

            this.currentSubprojects.Clear();

            int subProjCnt = this.CurrentSubprojects.Count;

            if (subProjCnt == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                this.filter.SubProject = this.CurrentSubprojects[0];
            }

            this.filter.ShowSubProject = RegistrationRules.Instance.SubProject && subProjCnt > 0;

            OnPropertyChanged("CurrentSubprojects");
        }

        /// <summary>
        /// Returns false, leaving the filter unchanged, when projId is not positive or matches
        /// nothing in Projects. A match sets a Project or Order stub and clears the subproject. A
        /// positive subProjId then selects the matching choice if there is one. The result stays
        /// true when the subproject is not found. Example: ApplyFilter(12, 0) selects project 12
        /// with no subproject.
        /// </summary>
        public bool ApplyFilter(int projId, int subProjId)
        {
            bool filterApplied = false;

            if(projId > 0)
            {
                ProjectBase curItem = Projects.FirstOrDefault(x => x.Id == projId);

                if(curItem != null)
                {
                    if(curItem.ProjectType == ProjectBaseType.Project)
                    {
                        this.filter.Project = new Project();
                    }
                    else
                    {
                        this.filter.Project = new Order();
                    }

                    this.filter.Project.Id = curItem.Id;
                    this.filter.Project.Name = curItem.Name;
                    this.SetCurrentSubProjects(true);
                    filterApplied = true;

                    if (this.CurrentSubprojects.Count > 0 && subProjId > 0)
                    {
                        SubProject curSubItem = CurrentSubprojects.FirstOrDefault(x => x.Id == subProjId);

                        if (curSubItem != null)
                        {
                            this.filter.SubProject = curSubItem;
                        }
                    }
                }
            }

            return filterApplied;
        }
    }
}
