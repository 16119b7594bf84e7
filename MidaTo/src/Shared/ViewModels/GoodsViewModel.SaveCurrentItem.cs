/*
 * Holds the editing workflow for the goods registration being edited, which is one consumption,
 * production or transportation item kept in currentItem. CreateNewAsync and CancelCurrentItemAsync
 * start or drop that item, and the image and commodity helpers change its lists and compare them
 * against their backups. SaveCurrentItemAsync validates and stores the item through DataManager,
 * uploads its images and signature for the returned ids, refreshes the matching list and records
 * last-used choices in Settings. After a full success it starts the next item. Many results use
 * MultipleChoices to ask the caller for confirmation before anything is thrown away.
 */
namespace MidaTo.Shared.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using Internals;
    using Models;
    using Models.DTO;
    using Models.Goods;
    using Models.Goods.Consumption;
    using Models.Machines;
    using Models.Projects;
    using Models.Results;
    using Models.Results.Goods;
    using Models.Transportation;

    /// <summary>
    /// View model for Goods
    /// </summary>
    public partial class GoodsViewModel : PushListenerViewModel
    {
        #region Methods

        /// <summary>
        /// Prepares machines collection for mode
        /// </summary>
        private void PrepareMachinesCollectionForMode()
        {
            // A machine with Id -1 serves as a "none" entry. It is inserted at index 0 only in the
            // two production modes and removed in every other mode, so calling this again in the
            // same mode changes nothing.
            Machine noneMachine = Machines.FirstOrDefault(x => x.Id == -1);

            if (mode == GoodsMode.EditProductionMode || mode == GoodsMode.ProductionMode)
            {
                if (noneMachine == null)
                {
                    Machines.Insert(0, new Machine
                    {
                        Id = -1,
                        Name = StringService.None,
                        IsTrailer = false,
                        IsTemporary = false,
                        Category = new MachineCategory
                        {
                            Id = -1,
                            Name = StringService.All
                        }
                    });
                }
            }
            else
            {
                if (noneMachine != null)
                {
                    int noneMachineIndex = Machines.IndexOf(noneMachine);

                    // IndexOf could come back as -1 if the lookup and the list disagree, so
                    // removal happens only for a real position.
                    if (noneMachineIndex >= 0)
                    {
                        Machines.RemoveAt(noneMachineIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets images for goods by type
        /// </summary>
        /// <param name="type">images for this type will be fetched</param>
        public async Task<ImagesResult> GetImagesAsync(int type, int id)
        {
            // Passes type and id straight to DataManager and returns its result unchanged.
            return await DataManager.GetImages(type, id);
        }

        /// <summary>
        /// Creates new item over async call
        /// </summary>
        /// <param name="mode">Goods mode</param>
        /// <param name="orderId">if value is not -1 order will be binded</param>
        /// <returns>Base result object</returns>
        public async Task<BaseResult> CreateNewAsync(GoodsMode mode, int orderId = -1, ProjectParam projParam = null, bool clearTransportation = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // Maps each add and edit mode to its concrete registration type. Any other mode
            // returns NotAcceptable at once and leaves the current item untouched.
            Type t = null;
            switch (mode)
            {
                case GoodsMode.ConsumptionMode:
                case GoodsMode.EditConsumptionMode:
                    t = typeof(GoodsConsumption);
                    break;
                case GoodsMode.ProductionMode:
                case GoodsMode.EditProductionMode:
                    t = typeof(GoodsProduction);
                    break;
                case GoodsMode.TransportationMode:
                case GoodsMode.EditTransportationMode:
                    t = typeof(GoodsTransportation);
                    break;
                default:
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Error = "ololo";
                    result.Title = "ololo";
                    return result;
            }

            // Id 0 marks the item as new; the save and cancel code below treat only an Id above
            // zero as an existing registration. The date starts at today with no time part.
            var newItem = Activator.CreateInstance(t) as GoodsItemBase;
            newItem.Id = 0;
            newItem.Date = DateTime.Today;

            // The optional order, project and transportation arguments are passed on unchanged to
            // SetCurrentItemAsync.
            await SetCurrentItemAsync(item: newItem, orderId: orderId, projParam: projParam, clearTransportation: clearTransportation);
            return result;
        }

        /// <summary>
        /// Resets obsolete item for current mode and commits changes to storage
        /// </summary>
        /// <param name="preserveRegistration">Preserves registration inside storage</param>
        /// <param name="force">Discards unsaved changes and deletes unsaved images</param>
        /// <returns>Base result object</returns>
        public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // With no current item there is nothing to cancel, so the call counts as a success.
            if (currentItem == null)
            {
                return result;
            }

            if (!force)
            {
                // Without force, any unsaved change (the parameterless Equals reports false) stops
                // the cancel and returns MultipleChoices. The caller can then ask the user and
                // call again with force.
                if (!currentItem.Equals())
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;
                    return result;
                }
            }
            else
            {
                // delete unsaved images
                foreach (ImageMetaData md in currentItem.Images)
                {
                    // A forced cancel deletes the files of images that were never uploaded (Local)
                    // or failed to upload. Web and Offline images keep their files.
                    if (md.Status == ImageStatus.Local || md.Status == ImageStatus.Fail)
                    {
                        MediaService.DeleteImageFile(md.LocalUrl);
                    }
                }
            }

            if (currentItem != null && currentItem is GoodsTransportation)
            {
                // A transportation registration drives a one-minute timer and time settings; these
                // are cleared so no timer or stale time carries over to the next item.
                TimeWatch.Instance.Remove(TimeWatchInterval.One, OneMinuteIntervalGUID);
                Settings.Instance.TransportationTime = DateTime.MinValue;
                Settings.Instance.TimeDialogRecoilMinutes = 0;
            }

            if (preserveRegistration)
            {
                // An existing registration is brought back to its backup copy. A new one is
                // replaced by a blank item of the same mode. Either way the screen stays in
                // registration mode.
                if (currentItem.Id > 0)
                {
                    await SetCurrentItemAsync(item: backup, orderId: -1);
                }
                else
                {
                    await CreateNewAsync(mode: mode, orderId: -1);
                }
            }
            else
            {
                CurrentItem = null;
            }

            CollectionContext = GoodsRegistrationCollectionContext.None;

            return result;
        }

        /// <summary>
        /// Appends image that has been taken by device to CurrentItem.Images
        /// </summary>
        public void AppendImage(ImageMetaData md)
        {
            // Images can be added only to an existing registration object, so a missing item is
            // reported as an exception rather than ignored.
            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            // New device images start as Local, which marks them for upload by UploadImagesAsync
            // and lets RemoveImage and a forced cancel delete them.
            md.Status = ImageStatus.Local;

            // Inserting at Count appends to the end of the list.
            currentItem.Images.Insert(currentItem.Images.Count, md);
        }

        /// <summary>
        /// Removes image from CurrentItem.Images
        /// </summary>
        public void RemoveImage(int index)
        {
            // Out-of-range indexes are ignored. Only Local or Fail images can be removed; images
            // already on the server stay in the list.
            if (index >= 0 && index < currentItem.Images.Count)
            {
                ImageMetaData md = currentItem.Images[index];

                if (md.Status == ImageStatus.Fail || md.Status == ImageStatus.Local)
                {
                    currentItem.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Resets images list
        /// </summary>
        /// <param name="force">Force reset all image list but web images.</param>
        /// <returns>BaseResult object</returns>
        public BaseResult ResetImages(bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // With both lists empty there can be no difference to warn about.
            if (currentItem.Images.Count == 0 && currentItem.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            // force puts the backed-up image list back, discarding additions and restoring
            // removals.
            if (force)
            {
                currentItem.RestoreImagesBackup();
            }
            else
            {
                // Compares both directions with ImageMetaDataComparer, so added and removed images
                // both count. For example, Images {A, B} against backup {A} leaves {B} in the
                // first check, and Images {A} against backup {A, B} leaves {B} in the second;
                // either case returns MultipleChoices.
                if (currentItem.Images.Except(currentItem.ImagesBackup, new ImageMetaDataComparer()).Count() > 0)
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
                else
                {
                    if (currentItem.ImagesBackup.Except(currentItem.Images, new ImageMetaDataComparer()).Count() > 0)
                    {
                        result.StatusCode = HttpStatusCode.MultipleChoices;
                        result.Title = StringService.AlertInformation;
                        result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Saves images
        /// </summary>
        public void SaveImages()
        {
            // Commits the current state as tracked and copies the image list into its backup, so a
            // following ResetImages sees no difference.
            bool unchanged = currentItem.Equals();
            currentItem.Track(ref unchanged);
            currentItem.BackupImages();
        }

        /// <summary>
        /// Saves current goods registration item
        /// </summary>
        /// <returns>SaveGoodsRegistrationResult object</returns>
        public async Task<SaveGoodsRegistrationResult> SaveCurrentItemAsync()
        {
            // Loading stays true for the whole save, and each early return below sets it back to
            // false.
            Loading = true;
            Type childType = this.currentItem.GetType();

            SaveGoodsRegistrationResult result = new SaveGoodsRegistrationResult();
            result.StatusCode = HttpStatusCode.OK;

            if (mode == GoodsMode.ProductionMode)
            {
                GoodsProduction gp = this.currentItem as GoodsProduction;
                // When a production holds more than one commodity and is not forced, a filled
                // duration or fuel consumption is rejected if the matching field is shown. Error53
                // is checked first because it covers both fields set together. Error51 covers
                // duration alone and Error52 fuel alone, each only reached when the earlier check
                // did not apply.
                if (!gp.Force && currentItem.Commodity != null && currentItem.Commodity.Count > 1)
                {
                    if (RegistrationRules.Instance.ShowProductionTime)
                    {
                        if (gp.Duration != null)
                        {
                            if (RegistrationRules.Instance.ShowProductionFuelConsumption)
                            {
                                if (gp.FuelConsumption != null)
                                {
                                    Loading = false;
                                    return new SaveGoodsRegistrationResult
                                    {
                                        Title = StringService.Error,
                                        Error = GoodsValidationError.Error53.Error,
                                        StatusCode = HttpStatusCode.PreconditionFailed,
                                        Id = GoodsValidationError.Error53.Code,
                                        Message = GoodsValidationError.Error53.Error
                                    };
                                }
                            }
                        }
                    }
                    if (RegistrationRules.Instance.ShowProductionTime)
                    {
                        if (gp.Duration != null)
                        {
                            Loading = false;
                            return new SaveGoodsRegistrationResult
                            {
                                Title = StringService.Error,
                                Error = GoodsValidationError.Error51.Error,
                                StatusCode = HttpStatusCode.PreconditionFailed,
                                Id = GoodsValidationError.Error51.Code,
                                Message = GoodsValidationError.Error51.Error
                            };
                        }
                    }

                    if (RegistrationRules.Instance.ShowProductionFuelConsumption)
                    {
                        if (gp.FuelConsumption != null)
                        {
                            Loading = false;
                            return new SaveGoodsRegistrationResult
                            {
                                Title = StringService.Error,
                                Error = GoodsValidationError.Error52.Error,
                                StatusCode = HttpStatusCode.PreconditionFailed,
                                Id = GoodsValidationError.Error52.Code,
                                Message = GoodsValidationError.Error52.Error
                            };
                        }
                    }
                }
            }

            ValidationResult vr = null;

            // The commodity being edited is stored into the item before the rules run, so
            // validation sees the latest values. Validate receives both the result and the item by
            // ref.
            SaveCommodity();

            RegistrationRules.Instance.Validate(ref vr, ref this.currentItem);
            if ((vr != null) && !vr.Valid)
            {
                result.Title = StringService.Error;
                result.Error = vr.Error;
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Id = vr.Code;
                result.Message = vr.Error;
                Loading = false;
                return result;
            }

            // Taken before saving, because the save and the reset that follows can change the
            // item. It picks the "updated" or "saved" message and decides how the item is reset
            // afterwards.
            var exisiting = currentItem.Id > 0;

            SaveGoodsRegistrationResult modelResult = await DataManager.SaveGoodsRegistrationAsync(currentItem);
            if (modelResult.StatusCode == HttpStatusCode.OK)
            {
                List<BaseResult> imageResults = new List<BaseResult>();
                SignatureResult signatureResult = new SignatureResult();

                // The save can return several ids, and each pending image is uploaded once per id;
                // the same id list is passed as both arguments.
                if (modelResult.Items.Count > 0)
                {
                    imageResults = await UploadImagesAsync(
                        modelResult.Items.Select(x => x.Id).ToArray(),
                        modelResult.Items.Select(x => x.Id).ToArray());
                }

                if (modelResult.Items.Count > 0)
                {
                    // The signature is sent when the item is not yet signed, or whenever the app
                    // is Offline or Overdue, and only if a ready signature exists with readable
                    // bytes. Its local file is deleted after a successful upload only while Online
                    // or Syncing.
                    if (!currentItem.IsSigned || AppState == ApplicationState.Offline || AppState == ApplicationState.Overdue)
                    {
                        if (currentItem.Signature != null && currentItem.Signature.IsReady == true)
                        {
                            byte[] sigContent = await ViewModelBase.MediaService.GetBytesAsync(currentItem.Signature.Url, null);

                            if (sigContent != null)
                            {
                                signatureResult = await ViewModelBase.DataManager.UploadSignatureAsync(
                                    sigContent,
                                    PictureType.FromGoodsMode(currentItem.Mode),
                                    modelResult.Items.Select(x => x.Id).ToArray(),
                                    currentItem.Id,
                                    currentItem.Signature.Name,
                                    currentItem.Signature.Email,
                                    currentItem.Signature.Url);

                                if (signatureResult.StatusCode == HttpStatusCode.OK)
                                {
                                    if (AppState == ApplicationState.Online || AppState == ApplicationState.Syncing)
                                    {
                                        ViewModelBase.MediaService.DeleteImageFile(currentItem.Signature.Url);
                                    }
                                }
                            }
                        }
                    }
                }

                // Forces a reload of the matching list. Consumption counts one added entry per
                // commodity line, and the other modes count one. Edit modes are not listed, so no
                // list is refreshed for them.
                switch (currentItem.Mode)
                {
                    case GoodsMode.TransportationMode:
                        await GetTransportationsAsync(force: true, overrideCount: 0, addedCount: 1);
                        break;
                    case GoodsMode.ProductionMode:
                        await GetProductionsAsync(force: true, overrideCount: 0, addedCount: 1);
                        break;
                    case GoodsMode.ConsumptionMode:
                        await GetConsumptionsAsync(force: true, overrideCount: 0, addedCount: currentItem.Commodity.Count);
                        break;
                }

                // Stores the last-used project, machine and product choices per mode, using 0 for
                // anything not set, so the next registration can start from them. Impersonated
                // sessions are skipped. The category comes from currentGoodsCategory, not from the
                // saved item.
                if (!Settings.Instance.IsImpersonated)
                {
                    int projectId = currentItem.Project == null ? 0 : currentItem.Project.Id;
                    int subProjectId = currentItem.SubProject == null ? 0 : currentItem.SubProject.Id;
                    int machineId = 0;
                    int productId = currentItem.Product == null ? 0 : currentItem.Product.Id;
                    int categoryId = 0;

                    switch (currentItem.Mode)
                    {
                        case GoodsMode.TransportationMode:
                            Settings.Instance.LastTransportationProjectId = projectId;
                            Settings.Instance.LastTransportationSubProjectId = subProjectId;

                            GoodsTransportation t = this.currentItem as GoodsTransportation;

                            machineId = t.Vehicle == null ? 0 : t.Vehicle.Id;
                            Settings.Instance.LastTransportationMachineId = machineId;

                            int trailerId = t.Trailer == null ? 0 : t.Trailer.Id;
                            Settings.Instance.LastTransportationTrailerId = trailerId;

                            Settings.Instance.LastTransportationProductId = productId;

                            categoryId = this.currentGoodsCategory == null ? 0 : this.currentGoodsCategory.Id;
                            Settings.Instance.LastTransportationProductCategoryId = categoryId;

                            Settings.Instance.LastTransportationComment = t.Comment;
                            break;
                        case GoodsMode.ProductionMode:
                            Settings.Instance.LastProductionProjectId = projectId;
                            Settings.Instance.LastProductionSubProjectId = subProjectId;

                            GoodsProduction p = this.currentItem as GoodsProduction;
                            machineId = p.Machine == null ? 0 : p.Machine.Id;
                            Settings.Instance.LastProductionMachineId = machineId;
                            Settings.Instance.LastProductionProductId = productId;
                            break;
                        case GoodsMode.ConsumptionMode:
                            Settings.Instance.LastConsumptionProjectId = projectId;
                            Settings.Instance.LastConsumptionSubProjectId = subProjectId;
                            break;
                    }

                    Settings.Instance.FlushIndices();
                }

                // A single failed image upload, or a signature status that is neither OK nor zero,
                // turns the result into PartialContent. That status also skips the item reset
                // below, so the item stays on screen.
                bool imageStatus = imageResults.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK) != null;
                bool signatureStatus = signatureResult.StatusCode != HttpStatusCode.OK && signatureResult.StatusCode != 0;

                result.StatusCode = (!imageStatus && !signatureStatus)
                    ? HttpStatusCode.OK
                    : HttpStatusCode.PartialContent;

                result.Title = StringService.AlertInformation;

                // The success text depends on mode and on whether the registration existed. Upload
                // problems add one combined warning suffix after a comma.
                string message = string.Empty;
                switch (currentItem.Mode)
                {
                    case GoodsMode.ConsumptionMode:
                        message = exisiting ? StringService.ConsumptionUpdated : StringService.ConsumptionSaved;
                        break;
                    case GoodsMode.ProductionMode:
                        message = exisiting ? StringService.ProductionUpdated : StringService.ProductionSaved;
                        break;
                    case GoodsMode.TransportationMode:
                        message = exisiting ? StringService.TransportationUpdated : StringService.TransportationSaved;
                        break;
                }

                if (imageStatus || signatureStatus)
                {
                    string warningMessage = string.Empty;

                    if (imageStatus && !signatureStatus)
                    {
                        warningMessage = StringService.HoweverErrorsWithImagesOccured;
                    }
                    else if (!imageStatus && signatureStatus)
                    {
                        warningMessage = StringService.HoweverErrorsWithSignatureOccured;
                    }
                    else
                    {
                        warningMessage = StringService.HoweverErrorsWithImagesAndSignatureOccured;
                    }

                    message += ", " + warningMessage;
                }

                // Listeners are told about the save with null sender and arguments, and this
                // happens for partial saves as well.
                ItemSaved?.Invoke(null, null);

                result.Message = message;
                result.Error = message;
            }
            else
            {
                // A failed save copies the server's status and texts into the result, and no
                // upload, refresh or reset happens.
                result.StatusCode = modelResult.StatusCode;
                result.Title = modelResult.Title;
                result.Error = modelResult.Error;
                result.Id = modelResult.Id;
                result.Message = modelResult.Message;
            }

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The follow-up options are rebuilt only after a fully successful save.
                // Transportation offers work-hour registration and close when the company has
                // work-hour options. The ProjectParam it passes on uses -1 for a missing project
                // or subproject, not the 0 stored in Settings above.
                subsequentOptions.Clear();

                if (Settings.Instance.UserObject.Company.Options.Workhours != null && (currentItem.Mode == GoodsMode.TransportationMode || currentItem.Mode == GoodsMode.EditTransportationMode))
                {
                    subsequentOptions.Add(SubsequentNavigationOption.RegisterWorkhour);
                    subsequentOptions.Add(SubsequentNavigationOption.Close);

                    GoodsTransportation registration = currentItem as GoodsTransportation;

                    result.ProjectParam = new ProjectParam()
                    {
                        ProjectId = currentItem.Project == null ? -1 : currentItem.Project.Id,
                        SubProjectId = currentItem.SubProject == null ? -1 : currentItem.SubProject.Id,
                        Date = currentItem.Date,
                        Type = registration.Type
                    };
                }

                OnPropertyChanged("SubsequentOptions");
                result.SubsequentOptionsCount = subsequentOptions.Count;

                // An existing registration is cancelled with force and preserveRegistration, which
                // reloads it from backup. A new one is followed by a blank item of the same mode,
                // and a new transportation is first cloned into previousTransportation.
                if (exisiting)
                {
                    await this.CancelCurrentItemAsync(preserveRegistration: true, force: true);
                }
                else
                {
                    GoodsTransportation backupTransportation = this.currentItem as GoodsTransportation;
                    if (backupTransportation != null)
                    {
                        previousTransportation = backupTransportation.Clone() as GoodsTransportation;
                    }
                    else
                    {
                        previousTransportation = null;
                    }

                    await this.CreateNewAsync(mode: this.mode);
                }
            }

            this.Loading = false;
            return result;
        }

        /// <summary>
        /// Uploads images
        /// </summary>
        private async Task<List<BaseResult>> UploadImagesAsync(int[] ids, int[] primaryIds)
        {
            // Each id slot starts as OK, so an id that gets no upload does not count as a failure.
            // Only the results of real uploads are added to the returned list.
            ImagesResult[] upRes = new ImagesResult[ids.Length];
            for (int i = 0; i < primaryIds.Length; i++)
            {
                upRes[i] = new ImagesResult { StatusCode = HttpStatusCode.OK };
            }

            List<BaseResult> results = new List<BaseResult>();

            // The number of images still waiting for upload, meaning anything not Web or Offline.
            // It is used below to decide when a local file may be deleted.
            int referenceCount = currentItem.Images.Where(x => !(x.Status == ImageStatus.Web || x.Status == ImageStatus.Offline)).Count();

            if (imageUploadDictionary != null)
            {
                imageUploadDictionary.Clear();
            }
            else
            {
                imageUploadDictionary = new Dictionary<string, List<ImageMetaData>>();
            }

            // Images are grouped by LocalUrl, and each image is added once per id. Bytes are read
            // from Url; if none can be read, the image gets an empty group entry and is neither
            // uploaded nor changed.
            for (int i = 0; i < currentItem.Images.Count; i++)
            {
                List<ImageMetaData> target = null;
                ImageMetaData imd = currentItem.Images[i];

                imageUploadDictionary.TryGetValue(imd.LocalUrl, out target);

                if (target == null)
                {
                    target = new List<ImageMetaData>();
                    imageUploadDictionary.Add(imd.LocalUrl, target);
                }

                string p = imd.Url;

                byte[] content = await ViewModelBase.MediaService.GetBytesAsync(p, null);

                if (content != null)
                {
                    // Images already uploaded (Web or Offline) are recorded in their group but not
                    // sent again.
                    bool skip = (imd.Status == ImageStatus.Web || imd.Status == ImageStatus.Offline);

                    for (int j = 0; j < primaryIds.Length; j++)
                    {
                        target.Add(imd);
                        if (!skip)
                        {
                            ImageDTO pd = new ImageDTO(
                                    PictureType.FromGoodsMode(currentItem.Mode),
                                    primaryIds[j],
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
                                    imd.DateTimeStr);

                            ImagesResult res = await ViewModelBase.DataManager.UploadImageAsync(content, new[] { primaryIds[j] }, pd);
                            upRes[j] = res;

                            if (upRes[j].StatusCode == HttpStatusCode.OK)
                            {
                                // A successful upload marks the image Web when Online or Syncing
                                // and Offline otherwise. The returned URL has surrounding double
                                // quotes stripped; for example "\"abc\"" becomes abc. A failed
                                // upload marks the image Fail so it can be retried or removed.
                                imd.Status = AppState == ApplicationState.Syncing || AppState == ApplicationState.Online
                                    ? ImageStatus.Web
                                    : ImageStatus.Offline;

                                imd.Url = upRes[j].Urls[0].StartsWith(@"""")
                                    ? upRes[j].Urls[0].Substring(1, upRes[j].Urls[0].Length - 2)
                                    : upRes[j].Urls[0];
                            }
                            else
                            {
                                imd.Status = ImageStatus.Fail;
                            }

                            results.Add(upRes[j]);
                        }
                    }

                    target = null;
                }
            }

            // Only while Online, a local file is deleted when its group holds as many Web entries
            // (other than the "web" marker) as there were pending images. For example, with one id
            // and one pending image uploaded successfully, the count is 1, which equals 1, so the
            // file is deleted.
            if (AppState == ApplicationState.Online)
            {
                foreach (KeyValuePair<string, List<ImageMetaData>> kvp in imageUploadDictionary)
                {
                    var count = kvp.Value.Where(x => x.Status == ImageStatus.Web && !x.LocalUrl.Equals("web")).Count();

                    if (count == referenceCount)
                    {
                        ViewModelBase.MediaService.DeleteImageFile(kvp.Key);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Appends new commodity item to CurrentItem.Commodity
        /// </summary>
        public void AppendGoodsItem()
        {
            if (currentItem != null)
            {
                // New lines are added only to new (Id 0) consumption or production items. The
                // category copies the last line's category when that category is found in
                // GoodsCategories; otherwise it falls back to GoodsCategories[0], so that list
                // must not be empty.
                if (currentItem.Mode != GoodsMode.TransportationMode)
                {
                    if (currentItem.Id == 0)
                    {
                        GoodsCategory goodsCategory = null;
                        if (currentItem.Commodity != null)
                        {
                            if (currentItem.Commodity.Count > 0)
                            {
                                goodsCategory = GoodsCategories.FirstOrDefault(x => x.Id == currentItem.Commodity.Last().Category.Id);
                            }
                        }

                        var item = new GoodsItem()
                        {
                            Id = 0,
                            Category = goodsCategory == null ? GoodsCategories[0] : goodsCategory,
                            Unsaved = true
                        };

                        currentItem.Commodity.Add(item);
                        currentItem.UpdateCommodityIndices();
                        // Making the new line current comes before the single-product shortcut,
                        // which copies the only product's id, name and category into
                        // currentCommodity.
                        CurrentCommodityIndex = currentItem.Commodity.Count - 1;

                        currentGoodsCategory = item.Category;

                        if (Products.Count == 1)
                        {
                            GoodsItem product = Products[0];
                            currentCommodity.Id = product.Id;
                            currentCommodity.Name = product.Name;
                            currentCommodity.Category = product.Category;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes commodity item from CurrentItem.Commodity
        /// </summary>
        /// <param name="index">index of the commodity item</param>
        public void RemoveGoodsItem(int index)
        {
            // Transportation items have no commodity lines, so the call does nothing for them. An
            // invalid index on other items throws.
            if (currentItem == null || currentItem.Mode == GoodsMode.TransportationMode)
            {
                return;
            }

            if (index < 0 || index >= currentItem.Commodity.Count)
            {
                throw new IndexOutOfRangeException("index is out of range for CurrentItem.Commodity");
            }

            currentItem.Commodity.RemoveAt(index);
            // The last remaining line becomes current, or -1 when the list is empty. Line indices
            // are renumbered and AddAnotherMachineHour is re-announced because it may depend on
            // the line count.
            CurrentCommodityIndex = currentItem.Commodity.Count - 1;
            currentItem.UpdateCommodityIndices();
            OnPropertyChanged("AddAnotherMachineHour");
        }

        /// <summary>
        /// Resets commodity list
        /// </summary>
        /// <param name="force">Removes unsaved commodity items and restores the backup</param>
        /// <returns>BaseResult object</returns>
        public BaseResult ResetCommodity(bool force = false)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            // Commodity lists exist only for consumption and production, so transportation gets
            // NotAcceptable.
            if (currentItem.Mode == GoodsMode.TransportationMode)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Error = "Only consumption and production supports operation over Commodity collection";
                result.Title = StringService.Error;
                return result;
            }

            if (currentItem.Commodity.Count == 0 && currentItem.CommodityBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                // Removes unsaved lines and then restores the backup. Stepping i back after
                // RemoveAt makes sure the line that moved into slot i is checked too.
                for (int i = 0; i < currentItem.Commodity.Count; i++)
                {
                    if (currentItem.Commodity[i].Unsaved)
                    {
                        currentItem.Commodity.RemoveAt(i);
                        i--;
                    }
                }

                currentItem.RestoreGoodsBackup();
            }
            else
            {
                // A single untouched line (Amount still double.MinValue and Name null) on an item
                // with an empty backup is discarded without asking, since nothing would be lost.
                if (currentItem.CommodityBackup.Count == 0 && currentItem.Commodity.Count == 1 && currentCommodity.Amount == double.MinValue && currentCommodity.Name == null)
                {
                    currentItem.Commodity.RemoveAt(0);
                    currentItem.RestoreGoodsBackup();
                    result.StatusCode = HttpStatusCode.OK;
                    return result;
                }

                // Any difference from the backup, or any line still marked Unsaved, returns
                // MultipleChoices so the caller can confirm and retry with force.
                if (!currentItem.EqualsComodity())
                {
                    result.StatusCode = HttpStatusCode.MultipleChoices;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedCommodityChangesWillBeLost;
                    return result;
                }

                for (int i = 0; i < currentItem.Commodity.Count; i++)
                {
                    if (currentItem.Commodity[i].Unsaved)
                    {
                        result.StatusCode = HttpStatusCode.MultipleChoices;
                        result.Title = StringService.AlertInformation;
                        result.Error = StringService.UnsavedCommodityChangesWillBeLost;
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Searches for goods by barcode and applies the match to CurrentCommodity
        /// </summary>
        /// <param name="barcode">barcode to search for</param>
        /// <returns>true if goods were found</returns>
        public async Task<bool> SearchForGoodWithBarcodeAsync(string barcode)
        {
            bool goodsFound = false;

            int result = await DataManager.SearchForGoodsWithBarcodeAsync(barcode);
            // DataManager returns -1 when no goods match the barcode.
            if (result == -1)
            {
                return false;
            }

            // The id must also exist in the loaded products; otherwise the method reports false
            // and leaves CurrentCommodity unchanged.
            GoodsItem goodsItem = products.FirstOrDefault(p => p.Id == result);
            if (goodsItem != null)
            {
                goodsFound = true;
                CurrentCommodity.Id = goodsItem.Id;
                CurrentCommodity.Name = goodsItem.Name;
                CurrentCommodity.Unit = goodsItem.Unit;
                CurrentCommodity.Category = goodsItem.Category;
                CurrentCommodity.Source = 601;
            }

            return goodsFound;
        }
        #endregion
    }
}
