/*
 * Holds the state for editing one observation or improvement-suggestion registration, plus a paged
 * overview list of existing ones, in a lazily created process-wide singleton. A picker screen sets
 * CollectionContext, which fills ContextAwareCollection from projects plus orders, the current
 * project's subprojects, or the fixed types. It then sets ContextAwareSelectedIndex, which copies
 * the chosen entry onto CurrentItem. GetInitializeAsync loads projects, subprojects and orders
 * through the cache; SetCurrentItemAsync or CreateNewAsync then clones an item and records the
 * backup that cancelling and the image methods compare against. SaveCurrentItemAsync validates,
 * uploads local images, saves or attaches documents and reloads the overview, while settings and
 * cache push notifications rebuild the picker collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.IAS;
using MidaTo.Shared.Models.Results.Projects;

namespace MidaTo.Shared.ViewModels
{
    public class IASViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Created once under syncRoot by the Instance getter and never replaced afterwards.
        /// </summary>
        private static IASViewModel instance = null;
        private static object syncRoot = new object();
        /// <summary>
        /// Cache sync times last copied into projects and currentSubprojects; when the cache's
        /// value differs, the matching getter rebuilds its list.
        /// </summary>
        private DateTime syncTimeProjects;
        private DateTime syncTimeSubProjects;
        /// <summary>
        /// Projects shown to the picker, possibly filtered for new registrations; orders are kept
        /// apart and appended by the Projects getter.
        /// </summary>
        private ObservableCollection<ProjectBase> projects;
        private ObservableCollection<ProjectBase> orders;
        private ObservableCollection<SubProject> subProjects;
        /// <summary>
        /// Subprojects of CurrentItem's project, with an optional "None" entry of Id -1 at index 0.
        /// </summary>
        private ObservableCollection<SubProject> currentSubprojects;
        private ObservationSuggestion currentItem;
        private string contextAwareSearchTerm;
        private ObservableCollection<INamed> contextAwareCollection;
        private IASCollectionContext collectionContext;
        /// <summary>
        /// Index into the collection behind the picker; -1 means nothing is selected.
        /// </summary>
        private int contextAwareSelectedIndex;
        private ObservableList<ObservationSuggestion> overviewList;
        private ObservableCollection<INamed> iasTypes;
        private ObservableCollection<INamed> iasStatuses;
        /// <summary>
        /// Clone of CurrentItem taken when it was set; CancelCurrentItemAsync restores it for
        /// existing registrations.
        /// </summary>
        private ObservationSuggestion backup;

        /// <summary>
        /// Double-checked lock: the outer null test skips locking once the instance exists, and the
        /// inner test stops two threads that both passed the outer test from each creating one.
        /// </summary>
        public static IASViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new IASViewModel();
                        }
                    }
                }

                // Runs on every read, not only the first, so each access makes this view model the
                // settings' TopListener again.
                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        /// <summary>
        /// Only CancelCurrentItemAsync clears this through the setter; SetCurrentItemAsync assigns
        /// the backing field directly.
        /// </summary>
        public ObservationSuggestion CurrentItem
        {
            get => currentItem;
            private set => currentItem = value;
        }

        /// <summary>
        /// Raises no change notification; the term only takes effect the next time
        /// ContextAwareCollection is read.
        /// </summary>
        public string ContextAwareSearchTerm
        {
            get => contextAwareSearchTerm;
            set
            {
                contextAwareSearchTerm = value;
            }
        }

        /// <summary>
        /// Copies the picked entry onto CurrentItem according to collectionContext, so CurrentItem
        /// must be set before a non-negative index is assigned.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get => contextAwareSelectedIndex;
            set
            {
                SetProperty(ref contextAwareSelectedIndex, value);

                if (value > -1)
                {
                    // The index refers to the possibly filtered ContextAwareCollection. Looking
                    // the entry up by Id in the unfiltered field turns it into an index into the
                    // full list. For example, with search "b" the filtered list [B(7)] gives 0,
                    // and the full list [A(3), B(7)] gives 1.
                    var contextItem = ContextAwareCollection[contextAwareSelectedIndex];
                    ObservableCollection<INamed> collection = null;
                    int index = -1;

                    collection = contextAwareCollection;

                    if (collection != null)
                    {
                        var found = collection.FirstOrDefault(x => x.Id == contextItem.Id);

                        if (found != null)
                        {
                            index = collection.IndexOf(found);
                        }
                    }

                    if (index > -1)
                    {
                        switch (collectionContext)
                        {
                            case IASCollectionContext.Projects:

                                // Projects returns projects followed by orders in the same order
                                // the context collection was built from, so the unfiltered index
                                // lines up with it.
                                var item = Projects[index];
                                var before = -1;

                                // -1 stands for "no previous project" and is compared with the new
                                // Id below.
                                if (currentItem.Project != null)
                                {
                                    before = currentItem.Project.Id;
                                }

                                // Only Id and Name are copied into a fresh Project or Order, so
                                // CurrentItem does not share the list's instance.
                                if (item.ProjectType == ProjectBaseType.Project)
                                {
                                    CurrentItem.Project = new Project();
                                }
                                else
                                {
                                    CurrentItem.Project = new Order();
                                }

                                CurrentItem.Project.Id = item.Id;
                                CurrentItem.Project.Name = item.Name;

                                // When the project changes, the subproject list is emptied so
                                // CurrentSubprojects rebuilds for the new project on its next
                                // read. The chosen subproject is dropped only if a project had
                                // been chosen before.
                                if (before != currentItem.Project.Id)
                                {
                                    if (before > -1)
                                    {
                                        currentItem.SubProject = null;
                                    }

                                    currentSubprojects.Clear();
                                }

                                break;
                            case IASCollectionContext.SubProjects:

                                var subItem = CurrentSubprojects[index];

                                // Id -1 is the "None" placeholder inserted by CurrentSubprojects;
                                // choosing it clears the subproject.
                                if (subItem.Id == -1)
                                {
                                    subItem = null;
                                }

                                // Cloned so later edits to CurrentItem do not change the entry in
                                // the subproject list.
                                currentItem.SubProject = subItem?.Clone() as SubProject;

                                break;

                            case IASCollectionContext.Type:

                                var type = iasTypes[index];
                                // iasTypes holds only IASType entries built by PrepareTypes, so
                                // the cast does not yield null.
                                currentItem.IASType = (type as IASType).Clone() as IASType;

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns OK when the item is dropped or reset, and Ambiguous with a warning when unsaved
        /// changes exist and force is false, so the caller can ask the user and call again with
        /// force set.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
        {
            var result = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };

            if (currentItem == null)
            {
                // With no item being edited there is nothing to cancel, and the result is still
                // OK.
                return result;
            }

            if (!force)
            {
                // Equals() with no argument decides whether the item still matches its saved
                // state; a false result blocks the cancel.
                if (!currentItem.Equals())
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;

                    return result;
                }
            }
            else
            {
                // When forcing, image files that were never uploaded (Local) or whose upload
                // failed are deleted, since the discarded item is the only thing referencing them.
                foreach (var item in currentItem.Images)
                {
                    if (item.MetaStatus == MetaDataStatus.Local || item.MetaStatus == MetaDataStatus.Fail)
                    {
                        MediaService.DeleteImageFile(item.LocalUrl);
                    }
                }
            }

            // Keeping the registration open resets it instead of closing it: an already saved item
            // (Id > 0) goes back to its backup, and a new one is replaced by a blank item.
            if (preserveRegistration)
            {
                if (currentItem.Id > 0)
                {
                    await SetCurrentItemAsync(backup);
                }
                else
                {
                    await CreateNewAsync();
                }
            }
            else
            {
                CurrentItem = null;
            }

            // Setting the context to None also clears the picker selection and the search term.
            CollectionContext = IASCollectionContext.None;

            return result;
        }

        /// <summary>
        /// Throws when no item is being edited. The image is marked Local so RemoveImage and a
        /// forced cancel treat it as not yet on the server.
        /// </summary>
        public void AppendImage(IMetaData md)
        {
            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            md.MetaStatus = MetaDataStatus.Local;
            // Inserting at Count appends the image at the end of the list.
            currentItem.Images.Insert(currentItem.Images.Count, md);

            // The result of comparing images with the local baseline is passed to Track, which
            // records the item's changed state.
            var equals = currentItem.EqualsImagesLocal();

            currentItem.Track(ref equals);
        }

        /// <summary>
        /// Indexes outside the list are ignored. Only Local or Fail images are removed; an image
        /// already on the server stays without any error.
        /// </summary>
        public void RemoveImage(int index)
        {
            if (index >= 0 && index < currentItem.Images.Count)
            {
                var md = currentItem.Images[index];

                if (md.MetaStatus == MetaDataStatus.Fail || md.MetaStatus == MetaDataStatus.Local)
                {
                    currentItem.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Reports OK when the images match their backup, in either direction under
        /// MetaDataComparer. Otherwise it reports Ambiguous with an "unsaved changes will be lost"
        /// message; with force it restores the backup instead.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            var result = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };

            // With no images and no backup there is nothing to compare or restore.
            if (currentItem.Images.Count == 0 && currentItem.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;

                return result;
            }

            if (force)
            {
                currentItem.RestoreImagesBackup();
            }
            else
            {
                // Images added since the backup: Images minus ImagesBackup.
                var exceptCount = currentItem.Images.Except(currentItem.ImagesBackup, new MetaDataComparer()).Count();

                if (exceptCount > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;

                    return result;
                }

                // Images removed since the backup: ImagesBackup minus Images. Both directions are
                // checked because a pure removal leaves the first difference empty.
                exceptCount = currentItem.ImagesBackup.Except(currentItem.Images, new MetaDataComparer()).Count();

                if (exceptCount > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;

                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the current image list the new baseline for ResetImages.
        /// </summary>
        public void SaveImages()
        {
            currentItem.BackupImages();
        }

        /// <summary>
        /// Uploads every ImageMetaData whose Status is Local, one after another. Each success turns
        /// that image into a server image (Unassigned, server Url). Any image still Local or Fail
        /// afterwards makes the overall result InternalServerError.
        /// </summary>
        private async Task<ImageResult> UploadImagesAsync()
        {
            // The backup is taken before uploading, so the baseline holds the images as they were
            // before their URLs and statuses are rewritten.
            currentItem.BackupImages();

            var result = new ImageResult
            {
                StatusCode = HttpStatusCode.OK
            };

            var iResult = new ImageResult();
            iResult.StatusCode = HttpStatusCode.OK;

            for (int i = 0; i < currentItem.Images.Count; i++)
            {
                if (currentItem.Images[i] is ImageMetaData imd && 
                    imd.Status != ImageStatus.Web &&
                    imd.Status == ImageStatus.Local)
                {
                    // When no bytes are returned the image is skipped and stays Local, so the
                    // count after the loop reports it as a failure.
                    byte[] bytes = await MediaService.GetBytesAsync(imd.Url);

                    if (bytes != null)
                    {
                        ImageDTO md = new ImageDTO(
                            26,
                            null,
                            null,
                            null,
                            null,
                            imd.Latitude,
                            imd.Longitude,
                            imd.Altitude,
                            imd.Accuracy,
                            imd.Url,
                            string.Empty,
                            null,
                            imd.RoadReference,
                            imd.DateTimeStr
                            );

                        iResult = await dManager.UploadImageAsync(bytes, md);

                        if (iResult.StatusCode == HttpStatusCode.OK)
                        {
                            // The local file is deleted only while online; offline, the file on
                            // the device is kept.
                            if (!IsOffline)
                            {
                                var localUrl = imd.Url;

                                MediaService.DeleteImageFile(localUrl);
                            }

                            imd.Status = ImageStatus.Unassigned;
                            imd.MetaStatus = MetaDataStatus.Unassigned;
                            // From here on the image refers to the server URL, which
                            // SaveImagesAsync sends to attach it.
                            imd.Url = iResult.Url;
                        }
                        else
                        {
                            // The loop goes on after a failed upload; the result keeps the most
                            // recent failure.
                            result = iResult;
                        }
                    }
                }
            }

            var failCount = currentItem.Images.Count(md => md is ImageMetaData imd && (imd.Status == ImageStatus.Local || imd.Status == ImageStatus.Fail));

            if (failCount > 0)
            {
                result.StatusCode = HttpStatusCode.InternalServerError;
            }

            return result;
        }

        /// <summary>
        /// Attaches already uploaded but unattached images (MetaStatus Unassigned) to the saved
        /// registration by URL. With none to attach, the result is OK with no server call.
        /// </summary>
        public async Task<IASSaveResult> SaveImagesAsync()
        {
            var result = new IASSaveResult
            {
                StatusCode = HttpStatusCode.OK
            };

            List<string> urls = currentItem.Images.Where(t => t.MetaStatus == MetaDataStatus.Unassigned)
                .Select(imd => imd.Url)
                .ToList();

            if (urls.Count > 0)
            {
                var addDocumentsResult = await dManager.AddIASDocuments(currentItem.Id, urls, currentItem);

                if (addDocumentsResult.StatusCode == HttpStatusCode.OK)
                {
                    // On success the overview reloads from the start, with one item more than the
                    // loaded pages round up to, through addedCount.
                    await GetIASOverviewAsync(true, 0, 1);
                }
                else
                {
                    // Counts images that are still not attached (Local, Fail or Unassigned) to
                    // build the retry message. The wording is singular for one image and plural
                    // otherwise.
                    var count = currentItem.Images.Count(md => md is ImageMetaData imd && (imd.Status == ImageStatus.Local || imd.Status == ImageStatus.Fail || imd.MetaStatus == MetaDataStatus.Unassigned));

                    if (count > 0)
                    {
                        result.StatusCode = HttpStatusCode.PartialContent;

                        string image = count == 1 ? StringService.Image : StringService.Images;
                        var message = string.Format(StringService.ImagesFailedToUploadRetry, count, image.ToLower());

                        result.Title = StringService.Error;
                        result.Error = message;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Setting the context, even to the same value, rebuilds the picker. It clears the
        /// selection and the search term, copies the source list for the new context and reselects
        /// the entry whose Id matches CurrentItem. With None the previous collection is left as is.
        /// </summary>
        public IASCollectionContext CollectionContext
        {
            get => collectionContext;

            set
            {
                INamed selectedItem = null;

                collectionContext = value;

                // The field is cleared with a notification before ContextAwareSearchTerm is
                // emptied, so no listener keeps an index into the old collection.
                contextAwareSelectedIndex = -1;
                OnPropertyChanged("ContextAwareSelectedIndex");
                ContextAwareSearchTerm = string.Empty;

                switch (collectionContext)
                {
                    case IASCollectionContext.Projects:
                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);
                        // -1 is used when there is no item or no project, and it matches nothing
                        // except the "None" subproject placeholder.
                        selectedItem = Projects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Project == null ? -1 : currentItem.Project.Id));
                        break;

                    case IASCollectionContext.SubProjects:
                        ContextAwareCollection = new ObservableCollection<INamed>(CurrentSubprojects);
                        selectedItem = CurrentSubprojects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.SubProject == null ? -1 : currentItem.SubProject.Id));
                        break;

                    case IASCollectionContext.Type:
                        ContextAwareCollection = new ObservableCollection<INamed>(iasTypes);
                        selectedItem = iasTypes.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.IASType == null ? -1 : currentItem.IASType.Id));
                        break;
                }

                // Asks for an optimized generation-1 collection; in Optimized mode the runtime may
                // decide not to collect at all.
                GC.Collect(1, GCCollectionMode.Optimized);

                // With no match, for example under context None or with no value chosen yet, the
                // selection stays at -1.
                if (contextAwareCollection == null || selectedItem == null)
                {
                    contextAwareSelectedIndex = -1;
                }
                else
                {
                    contextAwareSelectedIndex = contextAwareCollection.IndexOf(selectedItem);
                }

                OnPropertyChanged("ContextAwareSelectedIndex");
            }
        }

        /// <summary>
        /// Rebuilds the project list when it is empty or the cache has synced since the last build.
        /// A new registration (Id 0) sees only projects shown in registrations when the department
        /// id is above 1, or else only active unfinished ones. An existing registration sees all
        /// cached projects so its saved project can be found.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                if (projects == null || projects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
                {
                    IEnumerable<Project> collection = null;

                    if (currentItem != null && currentItem.Id == 0)
                    {
                        if (RegistrationRules.Instance.DepartmentId > 1)
                        {
                            collection = cache.Projects.Where(x => x.ShowInRegistrations);
                        }
                        else
                        {
                            collection = cache.Projects.Where(x => x.IsActive && !x.IsDone);
                        }
                    }
                    else
                    {
                        collection = cache.Projects;
                    }

                    projects = new ObservableCollection<ProjectBase>(collection);
                    syncTimeProjects = cache.SyncTimeProject;
                }

                // Each read returns a new collection of projects followed by orders; changing it
                // does not change the stored lists.
                var result = new List<ProjectBase>();

                result.AddRange(projects);
                result.AddRange(orders);

                return new ObservableCollection<ProjectBase>(result);
            }
        }
        public ObservableCollection<SubProject> SubProjects => subProjects;

        /// <summary>
        /// Rebuilds when null, empty or stale by cache sync time. It looks up CurrentItem's project
        /// in Projects as a Project, so an order gives no subprojects, and lists that project's
        /// subprojects.
        /// </summary>
        public ObservableCollection<SubProject> CurrentSubprojects
        {
            get
            {
                if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    if (currentSubprojects == null)
                    {
                        currentSubprojects = new ObservableCollection<SubProject>();
                    }
                    else
                    {
                        currentSubprojects.Clear();
                    }

                    if (currentItem != null && currentItem.Project != null && SubProjects != null)
                    {
                        var project = Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) as Project;

                        if (project != null)
                        {
                            // CurrentItem's project is replaced by the full cached instance, the
                            // one the subprojects are read from by index.
                            currentItem.Project = project;
                            var count = project.Count;

                            for (int i = 0; i < count; i++)
                            {
                                currentSubprojects.Add(project[i]);
                            }

                            // A saved subproject missing from the project's list is still added,
                            // marked IsTemporary, so an existing registration can show its current
                            // choice.
                            if (currentItem.SubProject != null && currentItem.SubProject.Id > -1)
                            {
                                var found = currentSubprojects.FirstOrDefault(w => w.Id == currentItem.SubProject.Id);

                                if (found == null)
                                {
                                    var sub = currentItem.SubProject;
                                    sub.IsTemporary = true;
                                    currentSubprojects.Add(sub);
                                }
                            }
                        }
                    }

                    // When a subproject is optional, a "None" entry (Id -1) is put first unless
                    // one is there already; an empty list gets no placeholder.
                    if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
                    {
                        var none = currentSubprojects.FirstOrDefault(x => x.Id == -1);

                        if (currentSubprojects[0].Id != -1)
                        {
                            currentSubprojects.Insert(0, new SubProject
                            {
                                Id = -1,
                                Name = StringService.None
                            });
                        }
                    }

                    syncTimeSubProjects = cache.SyncTimeSubProject;
                }

                return currentSubprojects;
            }

            // Assigned through SetProperty, so listeners are notified when the list instance
            // changes.
            set => SetProperty(ref currentSubprojects, value);
        }

        public ObservableList<ObservationSuggestion> OverviewList => overviewList;
        /// <summary>
        /// True once a page request returned fewer items than asked for; a forced reload resets it.
        /// </summary>
        public bool OverwiewBottomReached { get; private set; }
        /// <summary>
        /// With no search term the stored collection itself is returned. Otherwise a new list keeps
        /// entries whose name contains the term, compared case-insensitively under the invariant
        /// culture, plus entries with LogicAttributeIsSelected; "pro" matches both "Project A" and
        /// "* PRO order".
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return contextAwareCollection;
                }
                else
                {
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected).ToList());
                }
            }

            private set => contextAwareCollection = value;
        }

        /// <summary>
        /// Private, so the singleton can only be reached through Instance.
        /// </summary>
        private IASViewModel()
        {
            Reset();
        }

        /// <summary>
        /// Collections that already exist are cleared in place, so references handed out earlier
        /// stay the same objects. Subscribes to settings-changed and cache notifications, which
        /// arrive through HandleLocalPush.
        /// </summary>
        private void Reset()
        {
            if (overviewList == null)
            {
                overviewList = new ObservableList<ObservationSuggestion>();
            }
            else
            {
                overviewList.Clear();
            }

            if (contextAwareCollection == null)
            {
                contextAwareCollection = new ObservableCollection<INamed>();
            }
            else
            {
                contextAwareCollection.Clear();
            }

            if (projects == null)
            {
                projects = new ObservableCollection<ProjectBase>();
            }
            else
            {
                projects.Clear();
            }

            if (subProjects == null)
            {
                subProjects = new ObservableCollection<SubProject>();
            }
            else
            {
                subProjects.Clear();
            }

            if (currentSubprojects == null)
            {
                currentSubprojects = new ObservableCollection<SubProject>();
            }
            else
            {
                currentSubprojects.Clear();
            }

            if (orders == null)
            {
                orders = new ObservableCollection<ProjectBase>();
            }
            else
            {
                orders.Clear();
            }

            collectionContext = IASCollectionContext.None;
            Broker.Subscribe(this, NotificationType.SettingsChanged, NotificationType.Cache);
        }

        /// <summary>
        /// Starts the project, subproject and order loads together and returns the first non-OK
        /// result in that order, or OK. Types and statuses are built only when force is set, so
        /// PrepareItem and the Type context need at least one forced call first.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            if (force)
            {
                Reset();
            }

            var result = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };

            var tasks = new List<Task<BaseResult>>
            {
                // Projects
                GetProjectsAsync(force),

                // SubProjects
                GetSubprojectsAsync(-1, force),

                // Orders
                GetOrdersAsync()
            };

            if (force)
            {
                // Types
                PrepareTypes();

                // Statuses
                PrepareStatuses();
            }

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

            return new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <summary>
        /// Ids 1 and 2 are the integer values PrepareItem matches against an item's TypeProxy.
        /// </summary>
        private void PrepareTypes()
        {
            iasTypes = new ObservableCollection<INamed>();

            iasTypes.Add(new IASType
            {
                Type = IASEType.Observation,
                Id = 1,
                Name = StringService.PositiveObservation
            });

            iasTypes.Add(new IASType
            {
                Type = IASEType.Improvement,
                Id = 2,
                Name = StringService.ImprovementSuggestion
            });
        }

        /// <summary>
        /// Ids 1 to 3 are the integer values PrepareItem matches against an item's StatusProxy.
        /// </summary>
        private void PrepareStatuses()
        {
            iasStatuses = new ObservableCollection<INamed>();

            iasStatuses.Add(new IASStatus
            {
                Status = IASEStatus.Submitted,
                Id = 1,
                Name = StringService.Submitted
            });

            iasStatuses.Add(new IASStatus
            {
                Status = IASEStatus.InProcess,
                Id = 2,
                Name = StringService.InProcess
            });

            iasStatuses.Add(new IASStatus
            {
                Status = IASEStatus.Closed,
                Id = 3,
                Name = StringService.Closed
            });
        }

        /// <summary>
        /// Skips the cache when Projects already has entries, orders included, unless forced. On
        /// success it empties projects so the next read of Projects rebuilds from the refreshed
        /// cache.
        /// </summary>
        private async Task<BaseResult> GetProjectsAsync(bool force)
        {
            BaseResult result = new ProjectsResult();

            if (Projects.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;

                return result;
            }

            result = await cache.GetProjectsAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                projects.Clear();
            }

            OnPropertyChanged("Projects");

            return result;
        }

        /// <summary>
        /// projectId -1 loads subprojects for all projects. The Loading flag is set around the
        /// cache call and cleared even when the call does not return OK.
        /// </summary>
        private async Task<BaseResult> GetSubprojectsAsync(int projectId, bool force)
        {
            var result = new SubProjectsResult();

            if (SubProjects != null && SubProjects.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;

                return result;
            }

            Loading = true;

            // false is passed to the cache here, as in GetProjectsAsync; only GetOrdersAsync
            // passes true.
            result = await cache.GetSubprojectsAsync(projectId, false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    var subItems = result.SubProjects;

                    if (SubProjects != null && SubProjects.Count > 0)
                    {
                        currentSubprojects.Clear();

                        var count = CurrentSubprojects.Count;
                    }
                }
                else
                {
                    subProjects.Clear();
                }
            }

            // "Projects" is the property announced, so listeners re-read the project list.
            OnPropertyChanged("Projects");
            Loading = false;

            return result;
        }

        /// <summary>
        /// Asks the cache for orders with true on every call and, on success, replaces the stored
        /// orders.
        /// </summary>
        private async Task<BaseResult> GetOrdersAsync()
        {
            var result = new OrderResult();

            result = await Cache.GetOrdersAsync(true);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                orders.Clear();

                for (int i = 0; i < result.Items.Count; i++)
                {
                    var order = result.Items[i];

                    // Due to handling only one context aware collection it's necessary to prefix the name of the order
                    order.Name = order.Name.Insert(0, "* ");

                    orders.Add(order);
                }

                // Must clear projects to "fool" the context aware activity to call Projects
                // otherwise we get an exception of item already existing in collection
                projects.Clear();
            }

            return result;
        }

        /// <summary>
        /// Reloads the source only for the Projects and SubProjects contexts, then rebuilds the
        /// picker. The search term is saved first and put back because the CollectionContext setter
        /// clears it.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            Task<BaseResult> task = null;
            bool refresh = true;

            switch (collectionContext)
            {
                case IASCollectionContext.Projects:

                    task = GetProjectsAsync(true);

                    break;

                case IASCollectionContext.SubProjects:

                    int id = -1;

                    // The subprojects of CurrentItem's project are reloaded, or all of them when
                    // no project is chosen; CurrentItem must be set here.
                    id = currentItem.Project == null ? -1 : currentItem.Project.Id;

                    task = GetSubprojectsAsync(id, true);

                    break;
            }

            var result = new BaseResult()
            {
                StatusCode = HttpStatusCode.OK
            };

            if (refresh && task != null)
            {
                result = await task;
            }

            var contextAwareSearchTerm = ContextAwareSearchTerm;

            // Assigning the current value back triggers the setter's rebuild and reselection.
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = contextAwareSearchTerm;

            return result;
        }

        /// <summary>
        /// Starts a blank registration; Id 0 sends SetCurrentItemAsync down the new-item path.
        /// </summary>
        public async Task<BaseResult> CreateNewAsync()
        {
            var item = new ObservationSuggestion();

            return await SetCurrentItemAsync(item);
        }

        /// <summary>
        /// Clones the given item so edits do not reach the caller's object, such as an overview
        /// entry. It sets up project and subproject, then takes the backup that Equals,
        /// CancelCurrentItemAsync and ResetImages compare with. The result is always OK.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(ObservationSuggestion item)
        {
            var result = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };

            currentItem = item.Clone() as ObservationSuggestion;
            // Emptying projects makes the next read of Projects apply the filter for new or
            // existing items to this item.
            projects.Clear();

            if (currentItem.Id == 0)
            {
                // Registration rules fill in defaults before the backup is taken, so these
                // defaults do not count as unsaved changes.
                RegistrationRules.Instance.ObeyToRules(ref currentItem);
                currentItem.OwnerId = Settings.Instance.UserId;

                // Implies that user is NOT impersonated and ready for registration

                if (!Settings.Instance.IsImpersonated)
                {
                    RestoreIndices();
                }
            }
            else
            {
                PrepareProjectAndSubproject();
            }

            // The backup is cloned after all defaults and selections are applied, so it is the
            // baseline a cancel returns to.
            backup = currentItem.Clone() as ObservationSuggestion;
            currentItem.SetBackup(ref backup);

            currentItem.BackupImages();

            return result;
        }

        /// <summary>
        /// Reselects the project and subproject used at the last successful save, going through the
        /// same CollectionContext and ContextAwareSelectedIndex path as the picker. The context is
        /// left on the last one used.
        /// </summary>
        private void RestoreIndices()
        {
            int projectId = Settings.Instance.IAS_LastProjectId;

            var p = Projects.FirstOrDefault(x => x.Id == projectId);
            bool subProjectIsRequired = false;

            if (p != null)
            {
                CollectionContext = IASCollectionContext.Projects;
                // The setter has just cleared the search term, so the index into Projects equals
                // the index in ContextAwareCollection.
                var index = Projects.IndexOf(p);

                ContextAwareSelectedIndex = index;

                // A subproject is restored only for a real project with at least one subproject
                // entry; orders have none.
                subProjectIsRequired = CurrentItem.Project.ProjectType == ProjectBaseType.Project && CurrentSubprojects.Count > 0;
            }

            if (subProjectIsRequired)
            {
                int subProjectId = Settings.Instance.IAS_LastSubProjectId;
                var sp = CurrentSubprojects.FirstOrDefault(x => x.Id == subProjectId);

                if (sp != null)
                {
                    CollectionContext = IASCollectionContext.SubProjects;
                    var index = CurrentSubprojects.IndexOf(sp);

                    ContextAwareSelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// For an existing registration it builds Project or Order from the matching list entry. If
        /// the project is no longer listed, it falls back to a Project made from the stored id and
        /// name so the saved value still shows. The subproject is handled the same way.
        /// </summary>
        private void PrepareProjectAndSubproject()
        {
            int id = currentItem.ProjectId;
            var p = Projects.FirstOrDefault(x => x.Id == id);

            if (p != null)
            {
                if (p.ProjectType == ProjectBaseType.Project)
                {
                    currentItem.Project = new Project();
                }
                else if (p.ProjectType == ProjectBaseType.Order)
                {
                    currentItem.Project = new Order();
                }

                if (currentItem.Project != null)
                {
                    currentItem.Project.Name = p.Name;
                    currentItem.Project.Id = p.Id;
                }

                id = -1;
            }
            else
            {
                currentItem.Project = new Project()
                {
                    Id = currentItem.ProjectId,
                    Name = currentItem.ProjectName
                };
            }

            // The subproject is copied into a new object, so CurrentItem never shares an instance
            // with CurrentSubprojects.
            if (currentItem.SubProjectId.HasValue)
            {
                id = currentItem.SubProjectId.Value;
                var s = CurrentSubprojects.FirstOrDefault(x => x.Id == id);

                if (s == null)
                {
                    s = new SubProject()
                    {
                        Name = currentItem.SubProjectName,
                        Id = currentItem.SubProjectId.Value
                    };
                }
                
                currentItem.SubProject = new SubProject()
                {
                    Id = s.Id,
                    Name = s.Name
                };

                // Shown according to the registration rules, and only when the item has a
                // subproject.
                currentItem.ShowSubProject = RegistrationRules.Instance.SubProject;
            }
        }

        /// <summary>
        /// Turns the item's raw status and type into the shared IASStatus and IASType entries by
        /// integer Id. A value with no match leaves the property null, and the lists must have been
        /// built by a forced GetInitializeAsync.
        /// </summary>
        private void PrepareItem(ref ObservationSuggestion item)
        {
            int status = (int)item.StatusProxy;
            int type = (int)item.TypeProxy;

            item.Status = iasStatuses.FirstOrDefault(x => x.Id == status) as IASStatus;
            item.IASType = iasTypes.FirstOrDefault(x => x.Id == type) as IASType;
        }

        /// <summary>
        /// By default it appends the next page, skipping what is loaded and asking for PageSize
        /// items. With force it reloads from 0 enough items to cover what was loaded, rounded up to
        /// whole pages. overrideCount replaces the amount and addedCount is added on top.
        /// </summary>
        public async Task<BaseResult> GetIASOverviewAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var result = new IASOverviewResult
            {
                StatusCode = HttpStatusCode.OK
            };

            var amount = cache.PageSize;
            int skip = overviewList.Count;

            if (force)
            {
                skip = 0;
                amount = overviewList.Count > cache.PageSize ? overviewList.Count : cache.PageSize;

                // Rounding up to a page multiple: with page size 20 and 45 loaded, the amount is
                // 45, the remainder 5, so 60 are requested.
                var remainder = amount % cache.PageSize;

                if (remainder != 0)
                {
                    amount += cache.PageSize - remainder;
                }

                OverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            result = await dManager.GetIASOverviewAsync(skip, amount);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The list is cleared only after a successful response, so a failed refresh keeps
                // the old entries.
                if (force)
                {
                    overviewList.Clear();
                }

                for (int i = 0; i < result.Items.Count; i++)
                {
                    var item = result.Items[i];

                    PrepareItem(ref item);
                    overviewList.Add(item);
                }

                // A short page means the server has nothing more past this point.
                OverwiewBottomReached = result.Items.Count < amount;
            }

            return result;
        }

        /// <summary>
        /// Validates first and returns NotAcceptable with the rule's code. Next it uploads local
        /// images and stops with that status if any stay unsent. A new item is saved, and its
        /// project and subproject are remembered; an existing item has its uploaded images
        /// attached. The overview is reloaded whatever the save returned.
        /// </summary>
        public async Task<IASSaveResult> SaveCurrentItemAsync()
        {
            var result = new IASSaveResult();

            ValidationResult v = new ValidationResult();

            RegistrationRules.Instance.Validate(ref v, ref currentItem);

            if (!v.Valid)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Warning;
                result.Error = v.Error;
                result.Result = v.Code;

                return result;
            }

            var imageResult = await UploadImagesAsync();

            if (imageResult.StatusCode != HttpStatusCode.OK)
            {
                result.StatusCode = imageResult.StatusCode;
                // Only the status and error of the image upload are passed on; the title is not
                // set here.
                result.Error = imageResult.Error;

                return result;
            }

            if (currentItem.Id == 0)
            {
                result = await dManager.SaveIASAsync(currentItem);

                if (result.StatusCode == HttpStatusCode.OK && !Settings.Instance.IsImpersonated)
                {
                    // These ids are what RestoreIndices preselects for the next new registration;
                    // 0 is stored when no subproject was chosen.
                    Settings.Instance.IAS_LastProjectId = currentItem.Project.Id;
                    Settings.Instance.IAS_LastSubProjectId = currentItem.SubProject != null ? currentItem.SubProject.Id : 0;

                    Settings.Instance.FlushIndices();
                }
            }
            else
            {
                result = await SaveImagesAsync();
            }

            // Called without a count, so the reload covers the loaded pages rounded up to whole
            // pages.
            await GetIASOverviewAsync(true);

            return result;
        }

        #region Push

        /// <summary>
        /// Posts the rebuild to the synchronization context rather than running it on the thread
        /// that delivered the push; the notification type is read first so the posted callback uses
        /// it.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            NotificationType type = message.Type;

            SynchronizationContext.Post(new SendOrPostCallback(o =>
            {
                RebuildInternal();
                RaisePulseUpdate(ref type);
            }), null);
        }

        #endregion Push

        /// <summary>
        /// isMultiChoice is not used; the result is the rebuilt collection, filtered by the current
        /// search term.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            RebuildInternal();

            return ContextAwareCollection;
        }

        /// <summary>
        /// Same rebuild as at the end of RefreshContextAwareCollectionAsync, but without reloading
        /// from the cache: the setter runs again and the search term it cleared is put back.
        /// </summary>
        private void RebuildInternal()
        {
            var contextAwareSearchTerm = ContextAwareSearchTerm;

            CollectionContext = collectionContext;
            ContextAwareSearchTerm = contextAwareSearchTerm;
        }
    }
}
