/*
 * Replays registrations that were stored while offline against the server, then switches the app
 * back to online mode once nothing is left over. A sync starts with GetInitializeAsync, which
 * loads the pending items and sets the counters. StartSyncing then first retries earlier failed
 * file uploads with RetryFilesUploadAsync. It then saves each pending item through a per-type save
 * method and uploads the images, signatures and e-mail requests that the save returns as
 * artifacts. A failed file upload is recorded as a StatusDTO marker so a later
 * RetryFilesUploadAsync can find it again. Progress and the final outcome are reported through the
 * OnSyncProgress and OnSyncStatus events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Internals;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Projects;
using Plugin.Connectivity;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Single shared instance that holds the state of the current sync run: the pending items, the
    /// progress counters, the retry mode and the collected results.
    /// </summary>
    public class SyncViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Lazily created singleton; the double null check around the lock ensures that only one
        /// instance is ever assigned.
        /// </summary>
        private static SyncViewModel instance = null;
        /// <summary>
        /// Guards StartSyncing against running again while a run is in progress; it is cleared on
        /// every exit path, including the finally block.
        /// </summary>
        private bool isSyncing = false;
        /// <summary>
        /// Number of pending items counted by GetInitializeAsync; in retry mode it stays fixed so
        /// progress keeps counting against the original total.
        /// </summary>
        private int totalItems = 0;
        /// <summary>
        /// One-based count of completed items, raised by SaveOfflineItemAsync and reported in
        /// OnSyncProgress.
        /// </summary>
        private int currentItemIndex = 0;
        /// <summary>
        /// Both registration tables merged into one list; StartSyncing walks it in this order,
        /// plain registrations first and form registrations second.
        /// </summary>
        private List<RegistrationItemDTOBase> offlineRegisteredItems;
        private static object _lock = new object();
        protected bool goOnlineLoading = false;
        /// <summary>
        /// When set, the next StartSyncing reloads only the items that are still stored instead of
        /// reusing the list from GetInitializeAsync; the flag resets itself after one use.
        /// </summary>
        private bool retryOnFail = false;
        /// <summary>
        /// Per-step results of one run; the first entry always comes from RetryFilesUploadAsync and
        /// the rest come from one item each.
        /// </summary>
        private List<AggregateResult> syncResultItems;
        /// <summary>
        /// True while RetryFilesUploadAsync runs; the upload helpers read it so that a failure
        /// during a retry does not write a second marker or a duplicate DTO.
        /// </summary>
        private volatile bool retryInProgress = false;

        public static SyncViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new SyncViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Bindable loading flag that is set around the switch to online mode; writes through this
        /// property raise PropertyChanged, while writes to the field directly do not.
        /// </summary>
        public virtual bool GoOnlineLoading
        {
            get => goOnlineLoading;
            set
            {
                goOnlineLoading = value;
                OnPropertyChanged(nameof(GoOnlineLoading));
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain the object.
        /// </summary>
        private SyncViewModel()
        {
        }

        /// <summary>
        /// Loads every pending registration from local storage and resets the counters;
        /// StartSyncing relies on the list and total built here, so this must run first. It always
        /// returns OK.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            goOnlineLoading = false;

            BaseResult result = new BaseResult()
            {
                StatusCode = HttpStatusCode.OK
            };
            offlineRegisteredItems = new List<RegistrationItemDTOBase>();
            offlineRegisteredItems.AddRange(DBService.GetAllRegistrationItems());
            offlineRegisteredItems.AddRange(DBService.GetAllFormsRegistrationItems());
            // Fixed here for the whole run, so a later retry can work out its position as the
            // total minus the items still remaining.
            totalItems = offlineRegisteredItems.Count;
            currentItemIndex = 0;
            return result;
        }

        /// <summary>
        /// OnSyncStatus fires with InProgress true when a run starts and with InProgress false and
        /// the outcome at each normal exit; OnSyncProgress fires once for each item that is fully
        /// handled.
        /// </summary>
        public event Action<SyncStatusEvent> OnSyncStatus;
        public event Action<SyncProgressEvent> OnSyncProgress;

        public bool IsSyncing => isSyncing;

        public int TotalItems => totalItems;

        public int CurrentItemIndex => currentItemIndex;

        public bool RetryOnFail { get => retryOnFail; set => retryOnFail = value; }

        /// <summary>
        /// Runs one full sync pass: file retries, then the items, then classification of the
        /// results, a connectivity check and finally either going online or asking the user to
        /// retry.
        /// </summary>
        public async Task<BaseResult> StartSyncing()
        {
            // A second call during a run returns OK at once without raising any event.
            if (isSyncing) return new BaseResult() { StatusCode = HttpStatusCode.OK };

            Console.WriteLine($"---------------StartSyncing  retry={retryOnFail}  -----------------");
            DBService.GetAllImages();
            syncResultItems = new List<AggregateResult>();
            OnSyncStatus?.Invoke(new SyncStatusEvent()
            {
                InProgress = true
            });
            isSyncing = true;
            try
            {
            // Failed file uploads from earlier runs are retried first, so their markers are gone
            // or updated before new items are saved.
            syncResultItems.Add(await RetryFilesUploadAsync());
            if (retryOnFail)
            {
                // Items that succeeded before were deleted from storage, so reloading gives only
                // what is left. Example: with a total of 5 and 2 items still stored, the index
                // becomes 3 and progress continues from 4 of 5.
                offlineRegisteredItems.Clear();
                offlineRegisteredItems.AddRange(DBService.GetAllRegistrationItems());
                offlineRegisteredItems.AddRange(DBService.GetAllFormsRegistrationItems());
                currentItemIndex = totalItems - offlineRegisteredItems.Count;
                retryOnFail = false;
            }
            else
            {
                currentItemIndex = 0;
            }

            // The check uses the total from GetInitializeAsync, so in retry mode the loop still
            // runs even when that total is positive and only a few items remain.
            if (totalItems > 0)
            {
                for (int i = 0; i < offlineRegisteredItems.Count; i++)
                {
                    RegistrationItemDTOBase item = offlineRegisteredItems[i];
                    syncResultItems.Add(await SaveOfflineItemAsync(item));
                }
            }

            // A GatewayTimeout from any item save ends the run at once, with that item's result;
            // no connectivity check follows and the app does not go online.
            AggregateResult authFail = syncResultItems.FirstOrDefault(baseResult =>
                baseResult.ModelResult is not null && baseResult.ModelResult.StatusCode == HttpStatusCode.GatewayTimeout);

            bool syncLeftOver = false;
            if (authFail == null)
            {
                AggregateResult modelResultFail = syncResultItems.FirstOrDefault(aggrResult =>
                    aggrResult.ModelResult is not null && aggrResult.ModelResult.StatusCode != HttpStatusCode.OK);
                // A run counts as having leftovers if any save returned a non-OK model result, any
                // file upload failed, or an aggregate's own status code is not OK.
                AggregateResult failedImages = syncResultItems.FirstOrDefault(imgRes => imgRes.Results.Any(x => x.StatusCode != HttpStatusCode.OK));
                AggregateResult failedSignature = syncResultItems.FirstOrDefault(signres => signres.StatusCode != HttpStatusCode.OK);
                syncLeftOver = modelResultFail != null || failedImages != null || failedSignature != null;
            }
            else
            {
                syncLeftOver = true;
                BaseResult toCarryOn = authFail;
                isSyncing = false;
                OnSyncStatus?.Invoke(new SyncStatusEvent()
                {
                    InProgress = false,
                    result = authFail
                });
                return toCarryOn;
            }

            // The connectivity check runs even when every step succeeded, so a lost connection at
            // this point is reported as GatewayTimeout instead of switching the app online.
            if (!await NetMon.CheckInternetWithPulse())
            {
                BaseResult toCarryOn = new BaseResult()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Error = StringService.Error,
                    Title = StringService.NoInternet
                };
                isSyncing = false;
                OnSyncStatus?.Invoke(new SyncStatusEvent()
                {
                    InProgress = false,
                    result = toCarryOn
                });
                return toCarryOn;
            }

            BaseResult result = new BaseResult();
            // Only when nothing is left over are the collections refilled from the server,
            // leftover local data deleted and the application state set to Online; the returned
            // result is the one from that state change.
            if (!syncLeftOver)
            {
                offlineRegisteredItems.Clear();
                GoOnlineLoading = true;
                isSyncing = false;

                await CollectionCache.Instance.PrefillCollectionsAsync(force: true);
                result.StatusCode = HttpStatusCode.OK;
                DBService.DeleteLeftOvers();
                result = await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Online);
            }
            else
            {
                // MultipleChoices, together with the retry message, tells the caller that some
                // data is still stored locally and another sync is needed.
                result.StatusCode = HttpStatusCode.MultipleChoices;
                result.Title = StringService.AlertInformation;
                result.Error = StringService.SyncErrorsRetrySync;
            }

            GoOnlineLoading = false;
            isSyncing = false;
            OnSyncStatus?.Invoke(new SyncStatusEvent()
            {
                InProgress = false,
                result = result
            });
            return result;
            }
            finally
            {
                // Also resets the flag if an await above throws, so a later call is not blocked;
                // no OnSyncStatus event is raised in that case.
                isSyncing = false;
            }
        }

        /// <summary>
        /// Retries each file upload recorded as a failure marker. Every image and signature is
        /// uploaded on its own, and a marker is removed only when all of its uploads succeed. The
        /// ModelResult is always OK, so only the Results list can show a failure.
        /// </summary>
        public async Task<AggregateResult> RetryFilesUploadAsync()
        {
            // Tells the upload helpers not to record new markers, because the marker being retried
            // here already exists.
            retryInProgress = true;
            AggregateResult result = new AggregateResult()
            {
                ModelResult = new BaseResult() { StatusCode = HttpStatusCode.OK },
            };

            IEnumerable<StatusDTO> fails = DBService.GetFails();
            int failNum = fails.Count();
            DBService.GetAllImages();
            List<ImageDTO> images = null;
            List<SignatureDTO> signatures = null;
            bool imgStatusOK = true;
            bool signStatusOK = true;
            var imgResults = new List<BaseResult>();
            var signResults = new List<BaseResult>();
            for (int i = 0; i < failNum; i++)
            {
                images = null;
                signatures = null;
                imgResults.Clear();
                signResults.Clear();
                imgStatusOK = true;
                signStatusOK = true;
                StatusDTO failItem = fails.ElementAt(i);
                // A ParentId of -1 means the marker has no local parent, so no files are looked
                // up; both status flags stay true and such a marker is deleted.
                if (failItem.ParentId > -1)
                {
                    // A ChildId above -1 narrows the lookup to one form control's images;
                    // otherwise every image of the parent with the marker's picture type is
                    // retried.
                    if (failItem.ChildId > -1)
                    {
                        images = DBService
                            .GetImagesByPrimaryAndSecondaryId(failItem.ParentId, failItem.ChildId, failItem.Status);
                    }
                    else
                    {
                        images = DBService.GetImagesByPrimaryId(failItem.ParentId, failItem.Status);
                    }

                    // Signatures are found by parent only, whatever the marker's type is.
                    signatures = DBService.GetSignatureByPrimaryId(failItem.ParentId);
                }

                if (images != null && images.Count > 0)
                {
                    Console.WriteLine($"----------------{images.Count} Images For Item with Id {failItem.OnlineId}-----------------");
                    List<ImageDTO> imageForRetry = new List<ImageDTO>();
                    // A one-element list is reused for each image, so every upload call sends a
                    // single file and a failure affects only that file.
                    for (int j = 0; j < images.Count; j++)
                    {
                        imageForRetry.Clear();
                        imageForRetry.Add(images[j]);
                        var retryResults = await UploadOfflineImagesAsync(images[j].PictureType,
                            new int[] {failItem.OnlineId}, imageForRetry);
                        imgResults.AddRange(retryResults);
                    }

                    imgStatusOK = !imgResults.Any(x => x.StatusCode != HttpStatusCode.OK);
                }

                if (signatures != null && signatures.Count > 0)
                {
                    List<SignatureDTO> signsForRetry = new List<SignatureDTO>();
                    for (int j = 0; j < signatures.Count; j++)
                    {
                        signsForRetry.Clear();
                        signsForRetry.Add(signatures[j]);
                        var retryResults = await UploadOfflineSignaturesAsync(signatures[j].PictureType,
                            new int[] {failItem.OnlineId}, signsForRetry);
                        signResults.AddRange(retryResults);
                    }

                    signStatusOK = !signResults.Any(x => x.StatusCode != HttpStatusCode.OK);
                }

                // The marker is kept if any upload failed, so the next run retries its files
                // again.
                if (signStatusOK & imgStatusOK)
                {
                    DBService.DeleteStatusDTOById(failItem.Id);
                }

                // Results of every marker are collected in one aggregate; StartSyncing treats a
                // single non-OK entry as leftover data.
                if (imgResults.Count > 0)
                {
                    result.Results.AddRange(imgResults);
                }

                if (signResults.Count > 0)
                {
                    result.Results.AddRange(signResults);
                }
            }

            retryInProgress = false;
            return result;
        }

        /// <summary>
        /// Discards the local leftovers and forces the app online without syncing them. Unlike
        /// StartSyncing, it changes the application state before it refills the collections, and it
        /// reports OK whatever the state change returned.
        /// </summary>
        public async Task<BaseResult> DeleteLeftoversAsync()
        {
            BaseResult result = new BaseResult() { StatusCode = HttpStatusCode.OK };

            DBService.DeleteLeftOvers();

            GoOnlineLoading = true;
            isSyncing = false;
            result = await MainViewModel.Instance.ChangeApplicationStatus(ApplicationState.Online);

            await CollectionCache.Instance.PrefillCollectionsAsync(force: true);
            result.StatusCode = HttpStatusCode.OK;
            GoOnlineLoading = false;
            OnSyncStatus?.Invoke(new SyncStatusEvent()
            {
                InProgress = false,
                result = result
            });
            return result;
        }

        /// <summary>
        /// Saves one pending item by its type, then stores it in the server's terms: it writes
        /// markers, deletes the local record, uploads the files and sends the e-mail. An item is
        /// deleted and counted only when its save returned OK with at least one artifact. A
        /// descriptor matched by no case leaves the empty result from the constructor in place.
        /// </summary>
        private async Task<AggregateResult> SaveOfflineItemAsync(RegistrationItemDTOBase item)
        {
            Console.WriteLine($"---------------Start Save Offline Item by Type {item.TypeDescriptor} Index {currentItemIndex} -----------------");
            AggregateResult aggregateResult = new AggregateResult();
            switch (item.TypeDescriptor)
            {
                case RegistrationItemTypeDescriptor.MachineForm:
                case RegistrationItemTypeDescriptor.ProjectForm:
                case RegistrationItemTypeDescriptor.MachineTemporaryForm:
                case RegistrationItemTypeDescriptor.ProjectTemporaryForm:
                    aggregateResult =
                        await this.SaveFormAsync(item);
                    break;

                case RegistrationItemTypeDescriptor.GoodsTransportation:
                case RegistrationItemTypeDescriptor.GoodsProduction:
                case RegistrationItemTypeDescriptor.GoodsConsumption:
                    aggregateResult =
                        await this.SaveGoodItemAsync(item);
                    break;

                case RegistrationItemTypeDescriptor.ImageSubmission:
                    aggregateResult =
                        await this.SaveImageAsync(item);
                    break;
                
                case RegistrationItemTypeDescriptor.DeviationReport:
                    aggregateResult =
                        await this.SaveDeviationReportAsync(item);
                    break;
            }

            // An item whose save failed, or returned no artifacts, stays in local storage and does
            // not advance the progress counter.
            if (aggregateResult.ModelResult is not null && aggregateResult.ModelResult.StatusCode == HttpStatusCode.OK 
                                                        && aggregateResult.Artifacts != null
                                                        && aggregateResult.Artifacts.Count > 0)
            {
                for (int i = 0; i < aggregateResult.Artifacts.Count; i++)
                {
                    // A marker is written for each file artifact before the local record is
                    // deleted, so a later RetryFilesUploadAsync can find the files by this
                    // registration's Id even if the uploads below fail. E-mail artifacts have no
                    // files and get no marker.
                    if (aggregateResult.Artifacts[i] is not ArtifactEmail)
                        DBService.SaveStatusDTO(new StatusDTO()
                        {
                            ParentId = item.Id,
                            ChildId = aggregateResult.Artifacts[i].DefinitionId,
                            OnlineId = aggregateResult.Artifacts[i].OnlineId,
                            Status = aggregateResult.Artifacts[i].Type
                        });
                }

                // Form registrations and other registrations are kept in separate tables, so the
                // matching delete is chosen by the item's runtime type.
                if (item is FormRegistrationItemDTO) DBService.DeleteFormRegistrationItem(item.Id);
                else DBService.DeleteRegistrationItem(item.Id);

                // Results are rebuilt here from the file uploads alone; StartSyncing inspects this
                // list for failed uploads.
                aggregateResult.Results = new List<BaseResult>();
                ArtifactEmail artEml = null;
                for (int i = 0; i < aggregateResult.Artifacts.Count; i++)
                {
                    // A DefinitionId above -1 marks files that belong to a single form control;
                    // the helpers then store the DTO again on failure, because those DTOs were
                    // built in memory by SaveFormAsync.
                    if (aggregateResult.Artifacts[i] is ArtifactImage artImg)
                    {
                        aggregateResult.Results.AddRange(
                            await UploadOfflineImagesAsync(aggregateResult.Artifacts[i].Type,
                                new[] {aggregateResult.Artifacts[i].OnlineId}, artImg.ImageDTOs, aggregateResult.Artifacts[i].DefinitionId > -1));
                    }

                    if (aggregateResult.Artifacts[i] is ArtifactSing artSgn)
                    {
                        aggregateResult.Results.AddRange(
                            await UploadOfflineSignaturesAsync(aggregateResult.Artifacts[i].Type,
                                new[] {aggregateResult.Artifacts[i].OnlineId}, artSgn.SignatureDTOs, aggregateResult.Artifacts[i].DefinitionId > -1));
                    }

                    if (aggregateResult.Artifacts[i] is ArtifactEmail artEmlTmp)
                    {
                        artEml = artEmlTmp;
                    }
                }

                // The mail is requested once, after all uploads; if several e-mail artifacts
                // exist, only the last one is used.
                if (artEml != null)
                {
                    await dManager.FormSendMailAsync(artEml.Id, artEml.EmailToProjectManager, artEml.EmailToEmployer);
                }

                // When there are no file results, All returns true and the markers are removed. The
                // markers above are found by their ParentId, which is the registration Id.
                if (aggregateResult.Results.All(x => x.StatusCode == HttpStatusCode.OK))
                {
                    foreach (StatusDTO marker in DBService.GetFails().Where(x => x.ParentId == item.Id).ToList())
                        DBService.DeleteStatusDTOById(marker.Id);
                }

                // Counts only items that reached this point, so the counter stays one-based: after
                // the first saved item, CurrentItem is 1.
                currentItemIndex++;
                this.OnSyncProgress?.Invoke(new SyncProgressEvent()
                {
                    TotalItems = totalItems,
                    CurrentItem = currentItemIndex
                });
            }

            return aggregateResult;
        }

        /// <summary>
        /// Turns an image-only registration into one image artifact; nothing is sent to the server
        /// here, and the upload happens later in SaveOfflineItemAsync.
        /// </summary>
        private async Task<AggregateResult> SaveImageAsync(RegistrationItemDTOBase regItem)
        {
            AggregateResult aggregateResult = new AggregateResult()
            {
                ModelResult = new BaseResult() { StatusCode = HttpStatusCode.OK },
            };

            List<ImageDTO> imgs = new List<ImageDTO>();
            imgs.AddRange(DBService.GetImagesByPrimaryId(regItem.Id, PictureType.Project));
            imgs.AddRange(DBService.GetImagesByPrimaryId(regItem.Id, PictureType.SubProject));
            if (imgs.Count == 0)
            {
                return aggregateResult;
            }

            // The target id is the sub-project when the first image has one and the project
            // otherwise. Example: ProjectId 12 and SubProjectId 40 give OnlineId 40 with type
            // SubProject, and ProjectId 12 alone gives 12 with type Project.
            int projectId = imgs.FirstOrDefault().ProjectId ?? 0;
            if (imgs.FirstOrDefault().SubProjectId.HasValue)
            {
                projectId = imgs.FirstOrDefault().SubProjectId.Value;
            }


            // Every image is flagged as offline before it is handed to the upload.
            foreach (var img in imgs)
            {
                img.Offline = true;
            }

            // All images share the id and type taken from the first image, even if later images
            // point at another project.
            aggregateResult.Artifacts = new List<Artifact>()
            {
                new ArtifactImage()
                {
                    OnlineId = projectId,
                    ImageDTOs = imgs,
                    Type = imgs.FirstOrDefault().SubProjectId.HasValue
                        ? PictureType.SubProject
                        : PictureType.Project,
                }
            };

            return aggregateResult;
        }

        /// <summary>
        /// Rebuilds a stored form, resolves its list controls against freshly loaded lookup data,
        /// and saves a clone on the server. On success it returns artifacts for the form's own
        /// images and signatures, for per-control images and signatures, and for the optional
        /// e-mail.
        /// </summary>
        private async Task<AggregateResult> SaveFormAsync(RegistrationItemDTOBase regItem)
        {
            Form item = JsonConvert.DeserializeObject<Form>(regItem.Json);
            // The projects, subprojects, machines and permissions loaded here are read back from
            // FormsViewModel in the loop below.
            await FormsViewModel.Instance.GetProjectsAsync(false);
            await FormsViewModel.Instance.GetSubprojectsAsync(-1, false);
            await FormsViewModel.Instance.GetMachinesAsync(false);
            await FormsViewModel.Instance.GetUserPermissionsAsync(false);
            // The form template is taken from the local definition store by the form's DefFormId
            // before the form is made current and initialized.
            item.FormTemplate = DBService.GetFormDefinitionById(item.DefFormId);
            await FormsViewModel.Instance.SetCurrentItemAsync(item);
            item.Initialize();
            //check for projects lists and set proper data
            for (int i = 0; i < item.Elements.Count; i++)
            {
                // A project-list control keeps only ids, so the project object is rebuilt from the
                // loaded projects; an id of 0 or less leaves the control unchanged.
                if (item.Elements[i].ControlType == FormControlType.ProjectsList)
                {
                    var projectsList = item.Elements[i] as ProjectsListFormControl;
                    if (projectsList != null && projectsList.ProjectId > 0)
                    {
                        var project = FormsViewModel.Instance.Projects.FirstOrDefault(x => x.Id == projectsList.ProjectId);
                        bool hasSubs = false;
                        if (project != null)
                        {
                            FormsViewModel.Instance.CurrentControl = projectsList;
                            FormsViewModel.Instance.SetCurrentControlSubProjects(changed: true);
                            // A Project is copied along with its subprojects, and HasSubProjects
                            // records whether any were copied; any other match is treated as an
                            // Order with no subprojects.
                            if (project is Project p)
                            {
                                projectsList.Project = new Project();
                                hasSubs = true;
                                var tmpProj = (project as Project);
                                int subprojcount = 0;
                                for (int k = 0; k < tmpProj.Count; k++)
                                {
                                    var sp = tmpProj[k];
                                    (projectsList.Project as Project).Add(sp);
                                    subprojcount++;
                                }

                                projectsList.Project.HasSubProjects = subprojcount > 0;
                            }
                            else
                            {
                                projectsList.Project = new Order();
                            }
                        }

                        // Only Id and Name are copied onto the new object, not the whole loaded
                        // project.
                        if (project != null)
                        {
                            projectsList.Project.Id = project.Id;
                            projectsList.Project.Name = project.Name;
                        }
                        // The subproject is resolved from CurrentControlSubProjects, which was
                        // refreshed above for this control; it is resolved only when the project
                        // had subprojects.
                        if (hasSubs && projectsList.SubProjectId > 0)
                        {
                            var subp =
                                FormsViewModel.Instance.CurrentControlSubProjects.FirstOrDefault(x =>
                                    x.Id == projectsList.SubProjectId);
                            if (subp != null)
                            {
                                projectsList.SubProject = new SubProject() {Id = subp.Id, Name = subp.Name};
                            }
                        }
                    }
                }

                if (item.Elements[i].ControlType == FormControlType.MachinesList)
                {
                    var machinesList = item.Elements[i] as MachinesListFormsControl;
                    if (machinesList != null && machinesList.MachineId > 0)
                    {
                        var machine =
                            FormsViewModel.Instance.Machines.FirstOrDefault(x => x.Id == machinesList.MachineId);
                        if (machine != null)
                        {
                            FormsViewModel.Instance.CurrentControl = machinesList;
                            machinesList.Machine = new Machine() {Id = machine.Id, Name = machine.Name};
                        }
                    }
                }

                // The selected ids are matched against each permission's AlternativeId, and a
                // clone of each match is added to the control's items and saved.
                if (item.Elements[i].ControlType == FormControlType.EmployeeList)
                {
                    var employeeList = item.Elements[i] as EmployeeListFormControl;
                    var selectedpermissions =
                        FormsViewModel.Instance.UserPermissions.Where(x => employeeList.SelectedIds.Contains(x.AlternativeId));
                    for (int j = 0; j < selectedpermissions.Count(); j++)
                    {
                        var perm = selectedpermissions.ElementAt(j);
                        employeeList.Items.Add((UserPermission)(perm as UserPermission).Clone());
                        employeeList.Save();
                    }
                }
            }

            // The server receives a clone flagged as offline; its Elements are also the source for
            // the per-control artifacts below.
            Form cloned = (Form)item.Clone();
            cloned.Offline = true;
            SaveFormResult images = await dManager.SaveFormAsync(cloned);
            AggregateResult aggregateResult = new AggregateResult()
            {
                ModelResult = images
            };
            // The first returned form gives the online id for form-level files, and its
            // ElementsData maps each control to the online id that its own files go to.
            if (images.StatusCode == HttpStatusCode.OK && images.Result.Count > 0)
            {
                aggregateResult.Artifacts = new List<Artifact>();
                aggregateResult.Artifacts.Add(new ArtifactImage()
                {
                    OnlineId = images.Result.FirstOrDefault().Id,
                    ImageDTOs = DBService.GetImagesByPrimaryId(regItem.Id, PictureType.Form),
                    Type = PictureType.Form
                });

                // A control that has no entry in ElementsData produces no artifact, so its images
                // and signature are not uploaded.
                foreach (var control in cloned.Elements)
                {
                    var itemId = images.Result[0].ElementsData.FirstOrDefault(x => x.FormControlId == control.Id);
                    if (itemId != null)
                    {
                        int id = itemId.Id;
                        // Control images have no stored DTOs, so new ones are built from the
                        // control's images and given the registration's creation time.
                        if (control.Images.Count > 0)
                        {
                            List<ImageDTO> imgs = new List<ImageDTO>();
                            foreach (var img in control.Images)
                            {
                                ImageDTO d = new ImageDTO(control.PictureType, regItem.Id, control.Id,
                                    null, null, img.Latitude,
                                    img.Longitude, img.Altitude, img.Accuracy,
                                    img.Url, string.Empty, null, img.RoadReference, img.DateTimeStr);
                                d.CreationTime = regItem.CreationTime;
                                imgs.Add(d);
                            }
                             

                            aggregateResult.Artifacts.Add(new ArtifactImage()
                            {
                                Type = control.PictureType,
                                OnlineId = id,
                                ImageDTOs = imgs,
                                DefinitionId = control.Id
                            });
                        }

                        // Only a filled signature control produces a signature artifact.
                        if (control.ControlType == FormControlType.Signature)
                        {
                            SignatureFormControl s = control as SignatureFormControl;
                            if (s != null && s.IsFilled)
                            {
                                aggregateResult.Artifacts.Add(new ArtifactSing()
                                {
                                    Type = control.PictureType,
                                    OnlineId = id,
                                    SignatureDTOs = new List<SignatureDTO>()
                                    {
                                        new SignatureDTO(control.PictureType, control.Id, s.Name, null, s.Url)
                                    },
                                    DefinitionId = control.Id
                                });
                            }
                        }
                    }
                }

                // Form-level signatures stored for this registration are uploaded against the
                // form's online id.
                var sgns = DBService.GetSignatureByPrimaryId(regItem.Id, PictureType.Form);
                if (sgns is not null && sgns.Count > 0)
                {
                    aggregateResult.Artifacts.Add(new ArtifactSing()
                    {
                        OnlineId = images.Result.FirstOrDefault().Id,
                        SignatureDTOs = sgns,
                        Type = PictureType.Form
                    });
                }

                // The e-mail artifact is only carried along; SaveOfflineItemAsync sends it after
                // the uploads and writes no marker for it.
                if (cloned.SendEmail)
                {
                    aggregateResult.Artifacts.Add(new ArtifactEmail()
                    {
                        Id = images.Result.FirstOrDefault().Id,
                        EmailToEmployer = cloned.CopyToEmployer,
                        EmailToProjectManager = cloned.CopyToProjectManager
                    });
                }
            }

            return aggregateResult;
        }

        /// <summary>
        /// Saves a stored goods registration of one of three modes and returns its images and
        /// signatures as artifacts, keyed to the first returned item's online id.
        /// </summary>
        private async Task<AggregateResult> SaveGoodItemAsync(RegistrationItemDTOBase regItem)
        {
            GoodsItemBase item = null;
            // SaveOfflineItemAsync sends only the three goods descriptors here, so item is always
            // assigned before it is used.
            switch (regItem.TypeDescriptor)
            {
                case RegistrationItemTypeDescriptor.GoodsConsumption:
                    item = JsonConvert.DeserializeObject<GoodsConsumption>(regItem.Json);
                    // Consumption and production restore Commodity from its backup copy;
                    // transportation does not.
                    item.Commodity = item.CommodityBackup;
                    break;
                case RegistrationItemTypeDescriptor.GoodsProduction:
                    item = JsonConvert.DeserializeObject<GoodsProduction>(regItem.Json);
                    item.Commodity = item.CommodityBackup;
                    break;
                case RegistrationItemTypeDescriptor.GoodsTransportation:
                    item = JsonConvert.DeserializeObject<GoodsTransportation>(regItem.Json);
                    break;
            }

            item.Id = 0;
            SaveGoodsRegistrationResult images = await dManager.SaveGoodsRegistrationAsync(item);

            AggregateResult aggregateResult = new AggregateResult()
            {
                ModelResult = images
            };
            // The picture type is derived from the goods mode, and that same type is used to look
            // up the stored images and signatures.
            if (images.StatusCode == HttpStatusCode.OK && images.Items != null && images.Items.Count > 0)
            {
                aggregateResult.Artifacts = new List<Artifact>()
                {
                    new ArtifactImage()
                    {
                        OnlineId = images.Items.FirstOrDefault().Id,
                        ImageDTOs = DBService.GetImagesByPrimaryId(regItem.Id, PictureType.FromGoodsMode(item.Mode)),
                        Type = PictureType.FromGoodsMode(item.Mode)
                    },
                };

                var sgns = DBService.GetSignatureByPrimaryId(regItem.Id, PictureType.FromGoodsMode(item.Mode));
                if (sgns is not null && sgns.Count > 0)
                {
                    aggregateResult.Artifacts.Add(new ArtifactSing()
                    {
                        OnlineId = images.Items.FirstOrDefault().Id,
                        SignatureDTOs = sgns,
                        Type = PictureType.FromGoodsMode(item.Mode)
                    });
                }
            }

            return aggregateResult;
        }

        /// <summary>
        /// Saves a stored deviation report and returns its images as a single artifact; signatures
        /// are not gathered for this type.
        /// </summary>
        public async Task<AggregateResult> SaveDeviationReportAsync(RegistrationItemDTOBase regItem)
        {
            SaveDeviationResult images = new SaveDeviationResult();
            var item = JsonConvert.DeserializeObject<DeviationReport>(regItem.Json);
            item.Offline = true;
            // The report is sent with the local creation time as its offline date.
            item.OfflineDate = regItem.CreationTime;
            images = await dManager.SaveDeviationReportAsync(item);

            AggregateResult aggregateResult = new AggregateResult()
            {
                ModelResult = images
            };
            if (images.StatusCode == HttpStatusCode.OK && images.Items != null && images.Items.Count > 0)
            {
                aggregateResult.Artifacts = new List<Artifact>()
                {
                    new ArtifactImage()
                    {
                        OnlineId = images.Items.FirstOrDefault().Id,
                        ImageDTOs = DBService.GetImagesByPrimaryId(regItem.Id, PictureType.Deviation),
                        Type = PictureType.Deviation
                    },
                };
            }

            return aggregateResult;
        }

        /// <summary>
        /// Uploads images one at a time and returns one result per image it could read. On success
        /// it deletes the DTO and, when no other DTO uses the same file, the file itself. On
        /// failure outside a retry it records a marker.
        /// </summary>
        private async Task<List<BaseResult>> UploadOfflineImagesAsync(int type, int[] ids,
            IList<ImageDTO> images, bool controlImages = false)
        {
            ImagesResult result = new ImagesResult() {StatusCode = HttpStatusCode.OK};

            List<BaseResult> results = new List<BaseResult>();
            for (int i = 0; i < images.Count; i++)
            {
                ImageDTO imd = images[i];
                // An image whose bytes cannot be read is skipped and adds no result, so it does
                // not count as a failure.
                byte[] img = await MediaService.GetBytesAsync(imd.Url);
                if (img is not null)
                {
                    result = await dManager.UploadImageAsync(img, ids, imd);
                    results.Add(result);
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        Console.WriteLine($"----------------ImageUploaded Item Id-----------------" + ids[0]);
                        // Several DTOs can share one file path, so the file is deleted only after
                        // its last reference is gone.
                        DBService.DeleteImagesById(imd.Id);
                        if (DBService.GetImageCountByUrl(imd.Url) == 0)
                        {
                            MediaService.DeleteImageFile(imd.Url);
                        }
                    }
                    else
                    {
                        // During RetryFilesUploadAsync the existing marker already covers this
                        // file, so nothing new is written.
                        if (!retryInProgress)
                        {
                            // Control images were built in memory by SaveFormAsync, so they are
                            // stored here so that the retry can find them by parent and child id.
                            if (controlImages)
                            {
                                DBService.SaveImageDTO(imd);
                            }

                            StatusDTO stat = new StatusDTO();
                            // Missing reference ids become -1, which RetryFilesUploadAsync reads
                            // as no parent or no child. The marker keeps the first target id and
                            // the picture type passed in.
                            stat.ParentId = imd.PrimaryRefDtoId.HasValue ? imd.PrimaryRefDtoId.Value : -1;
                            stat.ChildId = imd.SecondaryRefDtoId.HasValue ? imd.SecondaryRefDtoId.Value : -1;
                            stat.OnlineId = ids[0];
                            stat.Status = type;
                            DBService.SaveStatusDTO(stat);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Signature counterpart of UploadOfflineImagesAsync, with the same one-at-a-time upload,
        /// file cleanup and failure marker rules.
        /// </summary>
        private async Task<List<BaseResult>> UploadOfflineSignaturesAsync(int type, int[] ids,
            IList<SignatureDTO> signatures, bool controlSign = false)
        {
            SignatureResult result = new SignatureResult() {StatusCode = HttpStatusCode.OK};

            List<BaseResult> results = new List<BaseResult>();
            for (int i = 0; i < signatures.Count; i++)
            {
                SignatureDTO sgn = signatures[i];
                byte[] img = await MediaService.GetBytesAsync(sgn.Url);
                // A signature whose bytes cannot be read is skipped and adds no result.
                if (img != null)
                {
                    result = await dManager.UploadSignatureAsync(img, sgn.PictureType, ids,
                        sgn.Id, sgn.Name, sgn.Email, sgn.Url);
                    results.Add(result);
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        DBService.DeleteSignatureDTOById(sgn.Id);
                        if (DBService.GetSignatureCountByUrl(sgn.Url) == 0)
                        {
                            MediaService.DeleteImageFile(sgn.Url);
                        }
                    }
                    else
                    {
                        if (!retryInProgress)
                        {
                            // Control signatures exist only in memory, so they are stored here
                            // before the marker is written.
                            if (controlSign)
                            {
                                DBService.SaveSignatureDTO(sgn);
                            }

                            StatusDTO stat = new StatusDTO();
                            stat.ParentId = sgn.PrimaryRefDtoId.HasValue ? sgn.PrimaryRefDtoId.Value : -1;
                            // Signature markers have no child id, and their type is always
                            // Signature; RetryFilesUploadAsync looks signatures up by parent
                            // alone.
                            stat.ChildId = -1;
                            stat.OnlineId = ids[0];
                            stat.Status = PictureType.Signature;
                            DBService.SaveStatusDTO(stat);
                        }
                    }
                }
            }

            return results;
        }
    }
}
